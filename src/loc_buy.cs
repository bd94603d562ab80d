/*
 * Fills the buy panel's title, content, description and button labels with localized text once, on
 * Start, and exposes the instance through the static localizer field.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class loc_buy : MonoBehaviour
{
	public static loc_buy localizer;
	[SerializeField] Text titleText;
	[SerializeField] Text contentText;
	[SerializeField] Text descText;
	[SerializeField] Text buttonText;
	[SerializeField] Image unliKeysImage;

	void Start()
	{
		// Each instance that starts overwrites localizer, so it refers to the last one started.
		localizer = this;
		RefreshTexts();
	}

	void RefreshTexts()
	{
		titleText.text = ObriTro.Service.Get<LocalizationService>().GetLocalizedText("BUYKEY_TEXT", null);
		contentText.text = ObriTro.Service.Get<LocalizationService>().GetLocalizedText("CONTENT_TEXT", null);
		descText.text = ObriTro.Service.Get<LocalizationService>().GetLocalizedText("BUYDESC_TEXT", null);
		buttonText.text = ObriTro.Service.Get<LocalizationService>().GetLocalizedText("BUYBUTTON_TEXT", null);
	}
}
