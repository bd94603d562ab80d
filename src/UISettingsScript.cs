/*
 * Drives the settings screen: Init applies the stored language index, LanguageChange saves a newly
 * chosen index and marks its flag, and Close plays the out animation.
 */
using UnityEngine;
using ObriTro;
using UnityEngine.UI;

public class UISettingsScript : MonoBehaviour {

	[SerializeField] private Animator[] m_PopupAnimators;
	[SerializeField] private Sprite[] FlagSprites;
	[SerializeField] private Image[] FlagButtons;
	[SerializeField] private loc_settings settingsScrpit;

	// Use this for initialization
	public void Init () {
		int _id = PlayerPrefs.GetInt("LOCALIZATION_KEY", 0);
		LanguageChange (_id);

	}

	public void LanguageChange(int id)
	{
		if (id >= FlagSprites.Length) {
			Debug.LogError("ERROR TRYING TO CHANGE LANGUAGE INTO UNSUPPORTED LANGUAGE");
			return;
		}
		PlayerPrefs.SetInt ("LOCALIZATION_KEY",id);
		Service.Get<SqlText>().LoadLanguageSetting();
		// Flags come in pairs: index 2i is the plain flag for language i and 2i+1 the selected
		// one. So id 1 gives button 1 sprite 3, and the other buttons keep their even sprites 0, 4
		// and so on.
		for (int i = 0; i < FlagButtons.Length; i++) {
			FlagButtons [i].overrideSprite = FlagSprites [i*2];
		}
		FlagButtons [id].overrideSprite = FlagSprites [id*2+1];
		settingsScrpit.RefreshTexts();
	}
	public void ForceClose(){
	}
	public void Close()
	{
		if (!UniversalController.m_UniversalGameController.m_isTransitioning) {
			UniversalController.m_UniversalGameController.StoryListAnimationBoolSet(true, UniversalController.StoryListToDo.BackHome);
			SetAnimatorsBool(true);
			Service.Get<SoundService>().PlayOneShot("snd_backto");
		}
	}
	public void SetAnimatorsBool(bool _ToOut)
	{
		// Sets the shared transitioning flag on every call, whether the animators go in or out.
		UniversalController.m_UniversalGameController.m_isTransitioning = true;
		foreach (Animator a in m_PopupAnimators) {
			a.SetBool("TransitionOut",_ToOut);
		}
	}


}
