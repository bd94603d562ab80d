/*
 * Fills the settings screen's seven serialized labels with texts looked up by fixed keys through
 * LocalizationService, once on Start and again whenever RefreshTexts is called.
 */
using UnityEngine;
using UnityEngine.UI;
using ObriTro;

public class loc_settings : MonoBehaviour {
		[SerializeField]
		private Text TitleText;
		[SerializeField]
		private Text LanguageHeader;
		[SerializeField]
		private Text CreditsHeader;
		[SerializeField]
		private Text EngButton;
		[SerializeField]
		private Text SpnButton;
		[SerializeField]
		private Text PortButton;
		[SerializeField]
		private Text CreditsContent;

		void Start()
		{
				RefreshTexts ();
		}
		
		/// <summary>
		/// Fetches the service anew for every label and overwrites all seven, so each call re-reads
		/// every key and replaces the previous texts. Any Text field left unassigned in the
		/// inspector makes this throw.
		/// </summary>
		public void RefreshTexts(){
				
				TitleText.text 			= Service.Get<LocalizationService> ().GetLocalizedText ("SETTINGS_TITLE", null);
				LanguageHeader.text 	= Service.Get<LocalizationService> ().GetLocalizedText ("SETTINGS_LANGUAGE", null);
				CreditsHeader.text 		= Service.Get<LocalizationService> ().GetLocalizedText ("SETTINGS_CREDITS", null);
				EngButton.text 			= Service.Get<LocalizationService> ().GetLocalizedText ("SETTINGS_LANG_ENG", null);
				SpnButton.text 			= Service.Get<LocalizationService> ().GetLocalizedText ("SETTINGS_LANG_SPN", null);
				PortButton.text 		= Service.Get<LocalizationService> ().GetLocalizedText ("SETTINGS_LANG_PORT", null);
				CreditsContent.text 	= Service.Get<LocalizationService> ().GetLocalizedText ("SETTINGS_CREDITS_BODY", null);
		}
		
}
