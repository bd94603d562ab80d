/*
 * Each time it is enabled, loads the sprite at "Profile/profile_" plus the current language code
 * from Resources and shows it through overrideSprite. If no such sprite exists, Resources.Load
 * returns null and the Image shows its own sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class loc_profile : MonoBehaviour
{
	[SerializeField] Image profile;

	void OnEnable()
	{
		profile.overrideSprite = Resources.Load<Sprite>("Profile/profile_" + ObriTro.Service.Get<LocalizationService>().GetCurrentLanguageCode());
	}

	void Update()
	{
		
	}
}
