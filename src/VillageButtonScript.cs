/*
 * On click, calls LoadRangeDiaryData(1, 7) on the SqlText service, reads ret[7] as a string
 * dictionary, and logs its subject; m_id and m_mainScript are not read.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using ObriTro;

public class VillageButtonScript : MonoBehaviour {

	[SerializeField]private int m_id;
	[SerializeField]private VillageMainScript m_mainScript;

	void Start () {
	
	}
	
	void Update () {
	
	}

	public void OnClick() {
		var ret = Service.Get<SqlText>().LoadRangeDiaryData(1, 7);
		Dictionary<string, string> dict = ret[7];
		Debug.Log(dict["subject"]);
	}
}
