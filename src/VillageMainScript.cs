/*
 * Links each building to a fixed forum fid by array position. Init enables and whitens the
 * buildings whose fid appears in the player's forum data, and a click starts a fade and forwards
 * that fid to ForumListHandler. When the fade finishes, this object is hidden.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class VillageMainScript : MonoBehaviour {

/// <summary>
/// Position j here must match m_buildings[j] and the index a building passes to BuildingClicked.
/// </summary>
int[] m_fids = new int[] {2,39,45,49,55,72,61,57,60};

	Dictionary<Image,int> m_buildingDict;
	public GameObject[] m_buildings;
	[SerializeField]private ForumListHandler m_fourmHandler;
	
	// Use this for initialization
	public void Init () {
		m_buildingDict = new Dictionary<Image,int> ();
		GetFIDs ();
	}
	private void GetFIDs()
	{
		for (int i = 0; i < GameUtility.GetGamePlayer().forum_data.Count; i ++) {
			for(int j = 0; j < m_fids.Length;j++){
				if(m_fids[j] == GameUtility.GetGamePlayer().forum_data[i].fid){
					m_buildings[j].GetComponent<Image>().color = Color.white;
					m_buildings[j].GetComponent<Button>().interactable = true;
				}

			}

		}
	}

	// Update is called once per frame
	void Update () {
	
	}

	public void BuildingClicked(int index)
	{
		GetComponent<TweenFade> ().enabled = true;
		m_fourmHandler.GetForumButton (m_fids[index]);
	}
	public void OnFinishFade()
	{
		gameObject.SetActive (false);

	}
}
