/*
 * Drives the save/load slot panel: each Toggle child is a slot, labelled "Empty Slot" or "Saved
 * File n" depending on whether its game-state file exists. m_loadEnabled decides which action
 * button is visible. Saving stores VNManager and VNUIManager snapshots in the player and then
 * writes the slot; loading restores the slot, flags the player so VNManager.Start restores the
 * scene, and opens the VN scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ObriTro;

public class VNSaveLoadHandler : MonoBehaviour
{
	public GameObject m_loadButton;
	public GameObject m_saveButton;
	public GameObject m_closeButton;

	//true = load, false = save
	public bool m_loadEnabled;

	// Use this for initialization
	void Start ()
	{
		//if load option is enabled, hide write functions and vice versa
		if (m_loadEnabled) {
			m_loadButton.SetActive (true);
			m_saveButton.SetActive (false);
		} else {
			m_loadButton.SetActive (false);
			m_saveButton.SetActive (true);
		}

		StartCoroutine (CheckForSaveFiles ());
	}

	// Update is called once per frame
	void Update ()
	{
		
	}

	void Awake(){

	}

	IEnumerator CheckForSaveFiles(){
		yield return new WaitForSeconds (0.01f);
		Toggle[] RadioButtons = gameObject.GetComponentsInChildren<Toggle> ();

		for (int i = 0; i < RadioButtons.Length; i++) {
			string path = LocalPath.GameStatePath;
			string filePath = path + ObriTroUtilities.GameStateFileName () + i;
			// Existence is checked by toggle position; e.g. the third toggle checks
			// GameStateFileName() + "2".
			if (!ObriTroUtilities.CheckForExists (path,ObriTroUtilities.GameStateFileName () + i)) {
				//change button text to empty slot
				RadioButtons[i].GetComponentInChildren<Text> ().text = "Empty Slot";
				
			} else {
				// The label shows the QuestionButton id, which LoadGame and SaveGame use as the
				// slot number.
				int id = RadioButtons [i].GetComponent<QuestionButton> ().id;
				RadioButtons[i].GetComponentInChildren<Text> ().text = "Saved File " + id;
			}
		}
		
	}

	public void ClosePanel(){
		Destroy (gameObject);
	}

	/// <summary>
	/// Every toggled slot whose file exists is loaded; isLoadGame is set before the scene switch so
	/// VNManager.Start sees it.
	/// </summary>
	public void LoadGame(){
			Toggle[] RadioButtons = gameObject.GetComponentsInChildren<Toggle> ();
			foreach (Toggle button in RadioButtons) {
				if (button.isOn) {
					int id = button.GetComponent<QuestionButton> ().id;
					string path = LocalPath.GameStatePath;
					string filePath = path + ObriTroUtilities.GameStateFileName () + id;
					if (ObriTroUtilities.CheckForExists (path,ObriTroUtilities.GameStateFileName () + id)) {
						GameLoader.Instance.LoadGame(id);
						GameUtility.GetGamePlayer().isLoadGame = true;
						Service.Get<SceneService>().VNSceneScreen(true);
					}
				}
		}
	}

	public void SaveGame(){
			Toggle[] RadioButtons = gameObject.GetComponentsInChildren<Toggle> ();
			foreach (Toggle button in RadioButtons) {
				if (button.isOn) {
					int id = button.GetComponent<QuestionButton> ().id;
					button.GetComponentInChildren<Text> ().text = "Saved File " + id;
					// The scene's state goes into the player, which the slot's file holds; VNUIManager.UILoad reads it back.
					GameUtility.GetGamePlayer().SaveExtraInfo("VN", "manager", FindObjectOfType<VNManager>().ToDict());
					GameUtility.GetGamePlayer().SaveExtraInfo("VN", "ui", FindObjectOfType<VNUIManager>().ToDict());
					// Both snapshots are stored before saveData writes slot id.
					GameUtility.GetGameStateManager().saveData(id);
				}
			}
	}
}
