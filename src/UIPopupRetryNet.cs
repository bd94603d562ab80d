/*
 * A retry popup whose texts come from Init. Its button plays a sound, closes the top popup, and
 * then runs the stored callback.
 */
using UnityEngine;
using ObriTro;
using UnityEngine.UI;

public class UIPopupRetryNet : MonoBehaviour
	{

		[SerializeField] private Text subjectText;
		[SerializeField] private Text descText;
		[SerializeField] private Text buttonText;

		private BELRENEXAction OnRetry;

		public void Init(string subject,string desc, string button, BELRENEXAction onButtonClick )
		{
			OnRetry = onButtonClick;

			subjectText.text = subject;
			descText.text = desc;
			buttonText.text = button;
		}

		public void RetryButtonClicked()
		{
			Service.Get<SoundService> ().PlayOneShot ("snd_backto");

			//access the popup service
			Service.Get<PopupService>().CloseTopestPopup();

			// With no callback, the button only closes the popup.
			if (OnRetry != null) {
				OnRetry ();
			}
		}
	}
