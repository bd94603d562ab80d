/*
 * Sets the message popup's title and OK button labels from localized tokens once, when it starts.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class loc_messagepopup : MonoBehaviour
{
	[SerializeField] Text m_TitleText;
	[SerializeField] Text m_ButtonText;

	void Start()
	{
		// Localize Text
		m_TitleText.text = ObriTro.Service.Get<LocalizationService>().GetLocalizedText("POPUPMESSAGETITLE_TEXT", null);
		m_ButtonText.text = ObriTro.Service.Get<LocalizationService>().GetLocalizedText("OK_TEXT", null);
	}
}
