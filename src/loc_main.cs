/*
 * Sets the main screen's tab, button, key and season labels from LocalizationService tokens each
 * time the object is enabled. RefreshTexts is public, so other code can reapply the labels through
 * the static localizer field.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class loc_main : MonoBehaviour
{
	public static loc_main localizer;
	[SerializeField] Text titleText;
	[SerializeField] Text nextTabText;
	[SerializeField] Text previousTabText;
	[SerializeField] Text nextButtonText;
	[SerializeField] Text confirmButtonText;
	[SerializeField] Text infinitekeyText;
	[SerializeField] Text nextSeasonText;

	[SerializeField] Image newStoryImage;
	[SerializeField] Image unlockingImage;
	[SerializeField] Image unlockedImage;

	[SerializeField] Image newEntryImage;
	[SerializeField] Image keysButtonImage;


	/// <summary>
	/// OnEnable runs on every activation, not only the first, so re-enabling the object picks up
	/// the current language. localizer then points to the most recently enabled instance.
	/// </summary>
	void OnEnable()
	{
		localizer = this;
		RefreshTexts();
	}

	public void RefreshTexts()
	{
		nextTabText.text = ObriTro.Service.Get<LocalizationService>().GetLocalizedText("NEXT_TEXT", null);
		previousTabText.text = ObriTro.Service.Get<LocalizationService>().GetLocalizedText("PREVIOUS_TEXT", null);
		// The next tab and the next button share the NEXT_TEXT token, so they always show the same
		// text.
		nextButtonText.text = ObriTro.Service.Get<LocalizationService>().GetLocalizedText("NEXT_TEXT", null);
		confirmButtonText.text = ObriTro.Service.Get<LocalizationService>().GetLocalizedText("CONFIRM_TEXT", null);
		infinitekeyText.text = ObriTro.Service.Get<LocalizationService>().GetLocalizedText("INFINITEKEY_TEXT", null);
		nextSeasonText.text = ObriTro.Service.Get<LocalizationService>().GetLocalizedText("NEXTSEASON_TEXT", null);
	}
}
