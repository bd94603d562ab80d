/*
 * Shows a store banner that opens a link and closes through the shared UniversalController
 * transition state.
 */
using UnityEngine;
using UnityEngine.UI;
using ObriTro;

public class UIPromotionalBanner : MonoBehaviour
{
	// this script is for promotional banner only

	[SerializeField] string m_GoogleUrlLink;
	[SerializeField] string m_IOSUrlLink;
	[SerializeField] Image m_PlatformIconImage;
	[SerializeField] Sprite m_GooglePlayIcon;
	[SerializeField] Sprite m_IOSAppStoreIcon;

	private string m_Link;
	
	void Start()
	{	
		// The Google Play link and icon are chosen only when an icon image is assigned; otherwise
		// m_Link is still null when OpenURL runs.
		if(m_PlatformIconImage != null) {
			m_Link = m_GoogleUrlLink;
			m_PlatformIconImage.sprite = m_GooglePlayIcon;
		}
	}

	public void ForceBackHome()
	{
		UniversalController.m_UniversalGameController.m_isTransitioning = false;
		gameObject.SetActive(false);
	}

	public void CloseClicked()
	{
		// The shared m_isTransitioning flag drops clicks while a transition runs. ForceBackHome
		// clears the flag and hides the banner without sound or animation.
		if(!UniversalController.m_UniversalGameController.m_isTransitioning)
		{
			Service.Get<SoundService>().PlayOneShot("snd_backto");
			UniversalController.m_UniversalGameController.BannerAnimationBoolSet(true);
			
			UniversalController.m_UniversalGameController.m_isTransitioning = true;
			UniversalController.m_UniversalGameController.m_StoryListToDo = UniversalController.StoryListToDo.BackHome;
		}
	}

	public void OpenURL()
	{
		Application.OpenURL(m_Link);
	}
}
