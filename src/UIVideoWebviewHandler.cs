using UnityEngine;
using ObriTro;

/// <summary>
/// Video screen helper that opens the url it receives.
/// </summary>
public class UIVideoWebviewHandler : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

	public void ShowWebview(string url)
	{
		Application.OpenURL(url);
	}
}
