/*
 * Shows a mission-credit toast. Init sets the icon, title and text. A task then waits two seconds
 * and enables a TweenMove that slides the panel up off screen, and the object is destroyed when
 * the move finishes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI.Extensions;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityExtensions;

public class UIMissionToastScript : MonoBehaviour
{
	[SerializeField] private TweenMove m_Move;
	[SerializeField] private Text m_Text;
	[SerializeField] private Image m_Icon;
	[SerializeField] private Text m_Title;
	[SerializeField] private GameObject m_Image;

	private ObriTro.Task m_WaitTask;

	public void Init (int taskID, string creditDesc)
	{
		Dictionary<int, string> missionDict = new Dictionary<int, string> ();
		missionDict.Add (100, "崭露头脸！");
		missionDict.Add (101, "入乡知俗！");
		missionDict.Add (102, "闯荡社区！");

		m_Move.enabled = false;

		Sprite icon = Resources.Load ("Icons/" + taskID, typeof(Sprite)) as Sprite;

		m_Icon.sprite = icon;
		// Only ids 100, 101 and 102 have titles; any other id throws here.
		m_Title.text = missionDict [taskID];
		m_Text.text = creditDesc;


		// Killing the earlier wait makes a repeated Init restart the two-second delay rather than
		// stack a second one.
		if(m_WaitTask != null)
		{
			m_WaitTask.Kill ();
		}
		m_WaitTask = this.StartTask (waitTillMove ());
	}

	public void OnEndSlideOut(object[] param)
	{
		Destroy (this.gameObject);
	}


	IEnumerator waitTillMove(){
		yield return new WaitForSeconds (2);

		m_Move.enabled = true;

		m_Move.fromPosition = m_Image.gameObject.transform.position;
		// Twice the screen height puts the target well above the visible area.
		float outsideScreen = Screen.height * 2;
		m_Move.toPosition = new Vector2 (m_Image.transform.position.x, outsideScreen);
		m_Move.objSpeed = 0.3f;
		m_Move.finishAction = OnEndSlideOut;

	}
}
