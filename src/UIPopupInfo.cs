/*
 * Shows a message text; the OK button closes whichever popup is topmost.
 */
using UnityEngine;
using ObriTro;
using UnityEngine.UI;
 
public class UIPopupInfo : MonoBehaviour
{

	[SerializeField] private Text descText;

	void Start()
	{
	}

	void Update()
	{

	}

	public void Init(string message)
	{
		descText.text = message;
	}

	public void OnOKClicked()
	{
		//access the popup service
		Service.Get<PopupService>().CloseTopestPopup();
	}
}
