/*
 * Shows a URL as its label and opens it through Application.OpenURL when clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIUrlLinkScript : MonoBehaviour {

	[SerializeField] private Text m_TextScript;
	private string urlLink = string.Empty;

	public void Init(string url){
		urlLink = url;
		m_TextScript.text = url;
	}

	public void OpenUrlLink(){
		Application.OpenURL(urlLink);
	}


}
