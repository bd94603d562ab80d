/*
 * Builds the profile screen for a season and handles closing it. Init shows the matching mascot
 * and loads the profile image for the current language. CloseProfile starts the closing animation,
 * and ForceCloseProfile restores the footer and claim screen and hides this canvas.
 */
using UnityEngine;
using UnityEngine.UI;
using ObriTro;

public class UIProfileCanvas : MonoBehaviour {

	[SerializeField] private GameObject m_claimCanvas;
	[SerializeField] private UIFooterScript m_footerObject;
	[SerializeField] private GameObject[] m_Mascots;
	[SerializeField] private Image profile;

	// Use this for initialization
	public void Init (int seasonID) {
		foreach (GameObject m in m_Mascots) {
			m.SetActive (false);
		}

		string imageFile = "Profile/";
		// Seasons 1 to 3 each pick a folder and a mascot; season 2, for example, loads
		// Profile/Season2/profile_ followed by the language code. Any other season keeps every
		// mascot hidden and loads Profile/ followed by the code.
		switch(seasonID){
		case 1:
			imageFile += "Season1/profile_";
			m_Mascots [0].SetActive (true);
			break;
		case 2:
			imageFile += "Season2/profile_";
			m_Mascots [1].SetActive (true);
			break;
		case 3:
			imageFile += "Epilogue/profile_";
			m_Mascots [2].SetActive (true);
			break;
		default:
			break;
		}

		profile.overrideSprite = Resources.Load <Sprite> (imageFile + Service.Get <LocalizationService> ().GetCurrentLanguageCode());
	}

	public void CloseProfile()
	{
		if (!UniversalController.m_UniversalGameController.m_isTransitioning) {
			UniversalController.m_UniversalGameController.m_isTransitioning = true;
			UniversalController.m_UniversalGameController.ProfileAnimationBoolSet (true);
			Service.Get<SoundService> ().PlayOneShot ("snd_backto");
		}
    }

	public void ForceCloseProfile()
	{		
		Service.Get<SoundService> ().PlayOneShot ("snd_pageswoosh");
		m_footerObject.ToggleChildImages(true);
		m_claimCanvas.SetActive(true);
		gameObject.SetActive(false);
    }
}
