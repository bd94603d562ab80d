/*
 * Builds a two-column form, one side describing the player and the other what they look for. Each
 * column has a pair of toggles and a list of checkboxes cloned from templates. Init fills the
 * headers and starts one coroutine per column, and the right column's coroutine hides this whole
 * object when it ends. onClickSubmit collects the ids of everything switched on in each column and
 * passes the two lists to the match result popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using ObriTro;

public class ToggleList : MonoBehaviour {

	[SerializeField] GameObject m_leftTopText;
	[SerializeField] GameObject m_leftTogglePanel;
	[SerializeField] GameObject m_leftToggle;
	[SerializeField] GameObject m_leftCheckboxPanel;
	[SerializeField] GameObject m_leftCheckbox;

	[SerializeField] GameObject m_rightTopText;
	[SerializeField] GameObject m_rightTogglePanel;
	[SerializeField] GameObject m_rightToggle;
	[SerializeField] GameObject m_rightCheckboxPanel;
	[SerializeField] GameObject m_rightCheckbox;

	[SerializeField] GameObject m_submitButton;

	// Use this for initialization
	public void Init () {
		BuildColumns();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void BuildColumns()
	{
		// Labels are fixed here, and both columns get the same toggle and checkbox labels.
		string tempTopLeft = "我是:";

		List<string> tempLeftToggleList = new List<string>();
		tempLeftToggleList.Add ("男");
		tempLeftToggleList.Add ("女");

		List<string> tempLeftCheckboxList = new List<string>();
		tempLeftCheckboxList.Add("mabait");
		tempLeftCheckboxList.Add("kyota");
		tempLeftCheckboxList.Add("mainit");
		tempLeftCheckboxList.Add ("复选框4");
		tempLeftCheckboxList.Add ("复选框5");
		tempLeftCheckboxList.Add ("复选框6");
		tempLeftCheckboxList.Add ("复选框7");
		tempLeftCheckboxList.Add ("复选框8");
		tempLeftCheckboxList.Add ("复选框9");
		tempLeftCheckboxList.Add ("复选框10");
		tempLeftCheckboxList.Add ("复选框11");


		string tempTopRight = "我想找:";
		List<string> tempRightToggleList = new List<string>();
		tempRightToggleList.Add ("男");
		tempRightToggleList.Add ("女");

		List<string> tempRightCheckboxList = new List<string>();
		tempRightCheckboxList.Add("mabait");
		tempRightCheckboxList.Add("kyota");
		tempRightCheckboxList.Add("mainit");
		tempRightCheckboxList.Add ("复选框4");
		tempRightCheckboxList.Add ("复选框5");
		tempRightCheckboxList.Add ("复选框6");
		tempRightCheckboxList.Add ("复选框7");
		tempRightCheckboxList.Add ("复选框8");
		tempRightCheckboxList.Add ("复选框9");
		tempRightCheckboxList.Add ("复选框10");
		tempRightCheckboxList.Add ("复选框11");

		//top texts
		m_leftTopText.GetComponent<Text>().text = tempTopLeft; 
		m_rightTopText.GetComponent<Text>().text = tempTopRight;

		//create panels
		StartCoroutine(LeftPanelDelay (tempLeftToggleList, tempLeftCheckboxList));
		StartCoroutine(RightPanelDelay (tempRightToggleList, tempRightCheckboxList));
	}

	IEnumerator LeftPanelDelay(List<string> leftToggleValue,List<string> leftCheckboxValue){
		yield return new WaitForSeconds (0);
		int leftIndex = 0;

		//create left side panel
		Vector2 leftToggleLoc = new Vector2(m_leftToggle.transform.position.x, m_leftToggle.transform.position.y);
		
		// Ids run on from toggles to checkboxes. With two toggles leftIndex ends at 1, so the
		// eleven checkboxes get ids 2 to 12. With no toggles it stays 0 and the checkboxes start
		// at 1.
		for(int i=0; i<leftToggleValue.Count; i++)
		{
			GameObject clone = Instantiate(m_leftToggle, leftToggleLoc, Quaternion.identity);
			clone.transform.SetParent(m_leftTogglePanel.transform, false);
			clone.GetComponent<Toggle>().isOn = false;
			TwoColumnHandler handler = clone.GetComponent<TwoColumnHandler>();
			handler.ToggleLabel(leftToggleValue[i]);

			leftIndex = i;
			handler.id = leftIndex;

			// Clone i goes to position i, so child order follows list order, and onClickSubmit
			// collects ids in that order.
			clone.transform.SetSiblingIndex(i);

			// Only the first toggle starts on, so by default the column submits id 0.
			if(i == 0)
			{
				clone.GetComponent<Toggle>().isOn = true;
			}
		}

		m_leftToggle.SetActive(false);

		Vector2 leftCheckboxLoc = new Vector2(m_leftCheckbox.transform.position.x, m_leftCheckbox.transform.position.y);

		for(int i=0; i<leftCheckboxValue.Count; i++)
		{
			GameObject clone = Instantiate(m_leftCheckbox, leftCheckboxLoc, Quaternion.identity);
			clone.transform.SetParent(m_leftCheckboxPanel.transform, false);
			clone.GetComponent<Toggle>().isOn = false;
			TwoColumnHandler handler = clone.GetComponent<TwoColumnHandler>();
			handler.CheckboxLabel(leftCheckboxValue[i]); 

			leftIndex ++;
			handler.id = leftIndex;

			clone.transform.SetSiblingIndex(i);
		}

		m_leftCheckbox.SetActive(false);
	}

	IEnumerator RightPanelDelay(List<string> rightLabelValue,List<string> rightCheckboxValue){
		yield return new WaitForSeconds (0);

		// Uses the same id scheme as the left column, so left and right ids overlap and are told
		// apart only by which list they land in.
		int rightIndex = 0;


		//create right side panel
		Vector2 rightToggleLoc = new Vector2(m_rightToggle.transform.position.x, m_rightToggle.transform.position.y);
		
		for(int i=0; i<rightLabelValue.Count; i++)
		{
			GameObject clone = Instantiate(m_rightToggle, rightToggleLoc, Quaternion.identity);
			clone.transform.SetParent(m_rightTogglePanel.transform, false);
			clone.GetComponent<Toggle>().isOn = false;
			TwoColumnHandler handler = clone.GetComponent<TwoColumnHandler>();
			handler.ToggleLabel(rightLabelValue[i]);

			rightIndex = i;
			handler.id = rightIndex;

			clone.transform.SetSiblingIndex(i);

			if(i == 0)
			{
				clone.GetComponent<Toggle>().isOn = true;
			}
		}
		
		m_rightToggle.SetActive(false);
		
		Vector2 rightCheckboxLoc = new Vector2(m_rightCheckbox.transform.position.x, m_rightCheckbox.transform.position.y);
		
		for(int i=0; i<rightCheckboxValue.Count; i++)
		{
			GameObject clone = Instantiate(m_rightCheckbox, rightCheckboxLoc, Quaternion.identity);
			clone.transform.SetParent(m_rightCheckboxPanel.transform, false);
			clone.GetComponent<Toggle>().isOn = false;
			TwoColumnHandler handler = clone.GetComponent<TwoColumnHandler>();
			handler.CheckboxLabel(rightCheckboxValue[i]); 

			rightIndex ++;
			handler.id = rightIndex;

			clone.transform.SetSiblingIndex(i);
		}
		
		m_rightCheckbox.SetActive(false);

		// Deactivating stops any coroutine on this object that is still waiting.
		this.gameObject.SetActive(false);
	}

	public void onClickSubmit()
	{
		// Logged-out players get a toast and nothing is collected.
		if(!GameUtility.GetGamePlayer().is_logged_in)
		{
			Service.Get<PopupService>().ShowToast("请先登入才能使用此功能!");
			return;
		}

		bool checkAvail;
		List<int> leftList = new List<int>();
		List<int> rightList = new List<int>();

		//left toggle
		foreach (Transform child in m_leftTogglePanel.transform) 
		{
			checkAvail = child.gameObject.GetComponent<TwoColumnHandler>().ToggleStatus();
			if(checkAvail == true)
			{
				leftList.Add(child.gameObject.GetComponent<TwoColumnHandler>().id);
			}
		}

		//left checkbox
		foreach (Transform child in m_leftCheckboxPanel.transform) 
		{
			checkAvail = child.gameObject.GetComponent<TwoColumnHandler>().CheckboxStatus();
			if(checkAvail == true)
			{
				leftList.Add(child.gameObject.GetComponent<TwoColumnHandler>().id);
			}
		}

		//right toggle
		foreach (Transform child in m_rightTogglePanel.transform) 
		{
			checkAvail = child.gameObject.GetComponent<TwoColumnHandler>().ToggleStatus();
			if(checkAvail == true)
			{
				rightList.Add(child.gameObject.GetComponent<TwoColumnHandler>().id);
			}
		}

		//right checkbox
		foreach (Transform child in m_rightCheckboxPanel.transform) 
		{
			checkAvail = child.gameObject.GetComponent<TwoColumnHandler>().CheckboxStatus();
			if(checkAvail == true)
			{
				rightList.Add(child.gameObject.GetComponent<TwoColumnHandler>().id);
			}
		}

		foreach(int a in leftList)
		{
			Debug.Log(a);
		}

		foreach(int b in rightList)
		{
			Debug.Log(b);
		}

		// Either list may be empty when nothing in that column is on, and it is passed as is.
		Service.Get<PopupService>().ShowMatchResult(leftList, rightList);
	}
}
