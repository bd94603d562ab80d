/*
 * Fills a backlog panel with one copy of a template text per entry in the dialogue dictionary of
 * the object named VNManager. ClosePanel lets the player close the panel by destroying it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class VNBacklogText : MonoBehaviour {
	GameObject m_backlogText;

	public GameObject m_closeButton;

	Dictionary<string, string> dialogDict;

	// Use this for initialization
	void Start () {
        m_backlogText = gameObject.transform.GetChild(1).GetChild(0).GetChild(0).gameObject;

		// The fill waits a frame, so Start has already looked up dialogDict when the loop runs.
		StartCoroutine (RButtonDelay());

		GameObject VNManager = GameObject.Find ("VNManager");
		if (VNManager != null) {
			dialogDict = VNManager.GetComponent<VNManager> ().m_dialogDict;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void ClosePanel()
	{
		Destroy(gameObject);
	}

	IEnumerator RButtonDelay()
	{
		yield return new WaitForSeconds(0);
		foreach (KeyValuePair<string, string> item in dialogDict) {
			// Setting the template's text before cloning makes each copy carry that entry's line.
			m_backlogText.GetComponent<Text> ().text =item.Value;
			GameObject tempButton = Instantiate (m_backlogText, new Vector2 (0,0), Quaternion.identity);
            tempButton.transform.SetParent(gameObject.transform.GetChild(1).GetChild(0), false);
		}
        m_backlogText.SetActive(false);

	}
}
