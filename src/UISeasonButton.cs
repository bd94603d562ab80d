/*
 * Sets one season button's sprite and lock overlay from an unlocked flag, then sends presses to
 * the selector's OpenSeason or, when locked, to a sound and info popup. Init must run after Awake
 * and before any press.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISeasonButton :  MonoBehaviour {

	[SerializeField] private Image m_ButtonImage;

	[SerializeField] private Sprite m_UnlockedSprite;
	[SerializeField] private Sprite m_LockedSprite;

	[SerializeField] private GameObject m_LockedButton;

	private Button m_Button;
	private int m_seasonID;
	private bool m_IsUnlocked;
	private UISelectSeason m_SelectSeries;

	void Awake()
	{
		m_Button = GetComponent<Button>();

	}

	public void Init(int seasonID, bool unlocked, UISelectSeason selectSeries)
	{
		m_seasonID = seasonID;
		m_IsUnlocked = unlocked;
		m_SelectSeries = selectSeries;

		// Locked buttons stay interactable too, so presses still reach OnClick and show the popup.
		m_Button.interactable = true;

		if(m_IsUnlocked) 
		{
			m_ButtonImage.sprite = m_UnlockedSprite;
			if(m_LockedButton != null) m_LockedButton.SetActive(false);
		} 
		else 
		{
			m_ButtonImage.sprite = m_LockedSprite;

			if(m_LockedButton != null) m_LockedButton.SetActive(true);
		}
	}




	public void OnClick()
	{
		if(m_IsUnlocked)
		{
			Debug.Log ("seasonbutton id " + m_seasonID);
			m_SelectSeries.OpenSeason(m_seasonID);
		}
		else
		{
			ObriTro.Service.Get<SoundService>().PlayOneShot("snd_choiceselected", 1f, 1f, 128);

			string text = string.Empty;
			// Only IDs 2 and 3 have messages; any other locked ID leaves text empty and still
			// opens the popup.
			switch(m_seasonID)
			{
			case 2:
				text = ObriTro.Service.Get<LocalizationService>().GetLocalizedText("SEASON2MESSAGE_TEXT", null);
				break;
			case 3:
				text = ObriTro.Service.Get<LocalizationService>().GetLocalizedText("EPILOGUEMESSAGE_TEXT", null);
				break;
			}

			ObriTro.Service.Get<PopupService>().ShowSeasonInfoPopup(text);
		}
	}
}
