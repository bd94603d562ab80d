using UnityEngine;
using UnityEngine.UI;
using ObriTro;
using JsonFx.Json;

/// <summary>
/// Button handler that only opens the thread search popup.
/// </summary>
public class SearchButtonClicked : MonoBehaviour
{
	// Use this for initialization
	void Start () {
        
	}
	
	// Update is called once per frame
	void Update () {
        
	}

    public void OnClick()
    {
        Service.Get<PopupService>().ShowSearchThread();
    }
}
