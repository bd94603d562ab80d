/*
 * One button in the profile's bottom row. Setters fill its icon from Resources under Icons/ and
 * its labels, and Start attaches a click listener. A click maps the button's sibling index to a
 * panel id: index 0 opens the comments popup for the profile's uid, and index 1 opens the URL
 * popup with false. Other indices do nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using ObriTro;

public class UserProfileBottom : MonoBehaviour 
{
	private enum UserBottomPanel
	{
		FirstBottomPanel,SecondBottomPanel,ThirdBottomPanel,FourthBottomPanel,FifthBottomPanel
	};
	[SerializeField]private GameObject m_iconImage;
	[SerializeField]private GameObject m_rightText;
	[SerializeField]private GameObject m_leftText;
	[SerializeField]private UIUserProfileScript m_profile;
	void Start () 
	{
		GetComponent<Button>().onClick.AddListener(()=>{onClickButton(); });

	}
	
	void Update () 
	{
	
	}

	public void AddIcon(string IconName)
	{
		// If no sprite exists at that path, the as-cast yields null and the Image ends up with no
		// sprite.
		m_iconImage.GetComponent<Image> ().sprite = Resources.Load ("Icons/" + IconName, typeof(Sprite)) as Sprite;
	
	}
	public void LeftText(string label)
	{
		m_leftText.GetComponent<Text> ().text = label;
	
	}
	public void RightText(string label)
	{
		m_rightText.GetComponent<Text> ().text = label;

	}

	private void onClickButton()
	{
		// Moving the button among its siblings changes which action it performs.
		UserBottomPanel panelId = (UserBottomPanel)transform.GetSiblingIndex();
		int uid = m_profile.m_uid;
		switch(panelId)
		{
		case UserBottomPanel.FirstBottomPanel:
			Service.Get<PopupService>().ShowCommentsPopup(uid);
			break;
		case UserBottomPanel.SecondBottomPanel:
			Service.Get<PopupService>().ShowDoURL(uid, false);
			break;
		case UserBottomPanel.ThirdBottomPanel:
			break;
		case UserBottomPanel.FourthBottomPanel:
			break;
		default:
			break;
		}
	}
}
