/*
 * Clones its first child m_numberOfSlot times, gives each clone's QuestionButton its slot id,
 * collects the clones' Toggles, and then hides the template. The cloning runs in a coroutine that
 * first yields, so it does not finish inside Start. GetID indexes the buttons list, so it needs
 * the cloning to be done.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;

public class InstantRButton : MonoBehaviour {

	List<Toggle> buttons; 
	private Vector2 myTrans;
	public int m_numberOfSlot = 5;
	private RectTransform m_parentCanvas;
	private RectTransform m_myRect;
	private int m_lastButtonId;
	private GameObject m_myRadioButton;

	// Use this for initialization
	void Start () {
		m_myRadioButton = this.gameObject.transform.GetChild(0).gameObject;		
		StartCoroutine(RButtonDelay());
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	IEnumerator RButtonDelay (){
		yield return new WaitForSeconds (0f);
		m_lastButtonId = 0;
		buttons = new List<Toggle>(m_numberOfSlot);
		myTrans = new Vector2(transform.position.x,transform.position.y);

		for (int i=0; i<m_numberOfSlot; i++){
			GameObject newElement = Instantiate(m_myRadioButton,new Vector3(myTrans.x, myTrans.y, 0),Quaternion.identity);
			// SetParent appends each clone after the template, so the template stays child 0 and
			// can be hidden below.
			newElement.transform.SetParent(transform, false);
			newElement.GetComponentInChildren<QuestionButton>().id = i;
			buttons.Add(newElement.GetComponent<Toggle>());
		}
		this.gameObject.transform.GetChild (0).gameObject.SetActive (false);
	}
	

	public void GetID(int id){
		Debug.Log (id);
		Debug.Log ("Last " + m_lastButtonId);
		// The id must be below m_numberOfSlot, or the lookup on the next line is out of range.
		m_lastButtonId = id;
		if (buttons [m_lastButtonId].isOn) {
		}
	}

}
