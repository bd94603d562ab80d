/*
 * Runs the diary start screen: the audio toggle, settings, DLC download, banner and the fade into
 * the season picker. Opening the diary and resetting the menu are flags that Update reads each
 * frame, together with the shared UniversalController transition flag. OpenDiary fades the canvas
 * group out at 2 alpha per second and then switches to the season picker; ResetMenu fades it back
 * in and then clears the transition flag and the background. AudioSetting is 1 for on and 0 for
 * off, and the toggle sprite follows it.
 */
using UnityEngine;
using ObriTro;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIDiaryStart : MonoBehaviour
{
    [SerializeField] private GameObject m_footerCanvas;
    [SerializeField] private GameObject m_diaryCalendarCanvas;
    [SerializeField] private GameObject m_dlcDownloader;
    [SerializeField] private GameObject m_DiaryClaimObj;
    [SerializeField] private GameObject m_DiarySeasonsObj;
    [SerializeField] private GameObject m_BannerObj;

    [SerializeField] private CanvasGroup m_CanvasGroup;

    private bool m_ToResetMenu;
    /// <summary>
    /// Set by OpenDiary and cleared in ForceOpenDiary once the fade is done.
    /// </summary>
    private bool m_IsStartingDiary;

   [SerializeField] private Sprite m_audioOn;
   [SerializeField] private Sprite m_audioOff;
   [SerializeField] private Image m_audioToggleImage;

    public void Init()
    {
        Service.Get<AdsScripts>().RequestCBInterstitial();
        // A missing setting is stored as 1, so audio starts on.
        if (PlayerPrefs.HasKey("AudioSetting"))
        {
            if (PlayerPrefs.GetInt("AudioSetting") == 1)
            {
                m_audioToggleImage.overrideSprite = m_audioOn;
            }
            else
            {
                m_audioToggleImage.overrideSprite = m_audioOff;
            }
        }
        else
        {
            PlayerPrefs.SetInt("AudioSetting", 1);
            m_audioToggleImage.overrideSprite = m_audioOn;
        }
        OpenBanner();
    }

    #region Diary Animation

    void ForceOpenDiary()
    {
        m_DiarySeasonsObj.SetActive(true);
        m_DiarySeasonsObj.GetComponent<UISelectSeason>().Init();
        m_IsStartingDiary = false;
        // Deactivating this object also stops its Update, which ends the fade loop.
        this.gameObject.SetActive(false);
    }

    public void OpenDiary()
    {
        // Ignored while a transition is running, so repeated taps start only one fade.
        if (!UniversalController.m_UniversalGameController.m_isTransitioning)
        {
            UniversalController.m_UniversalGameController.m_StoryListToDo = UniversalController.StoryListToDo.LoadNone;
            UniversalController.m_UniversalGameController.SetActiveBackground(true);
            UniversalController.m_UniversalGameController.m_isTransitioning = true;
            m_IsStartingDiary = true;
            Service.Get<SoundService>().PlayOneShot("snd_startdiary");
            Debug.LogError("Initiating Diary");
        }
    }

    void Update()
    {
        // The opening fade is checked first; the reset fade runs only when no diary opening is
        // under way.
        if (UniversalController.m_UniversalGameController.m_isTransitioning && m_IsStartingDiary)
        {
            if (m_CanvasGroup.alpha > 0)
            {
                // At 2 per second a fade from 1 to 0 takes about half a second.
                m_CanvasGroup.alpha -= 2f * Time.deltaTime;
            }

            else
            {
                ForceOpenDiary();
            }
        }
        else if (m_ToResetMenu)
        {
            if (m_CanvasGroup.alpha < 1)
            {
                m_CanvasGroup.alpha += 2f * Time.deltaTime;
            }
            else
            {
                // The transition flag is released only once the canvas is fully visible, which
                // lets OpenDiary and SettingsClicked act again.
                UniversalController.m_UniversalGameController.SetActiveBackground(false);
                UniversalController.m_UniversalGameController.m_isTransitioning = false;
                m_ToResetMenu = false;
            }
        }
    }

    #endregion

    public void ResetMenu()
    {
        Debug.LogError("Reset Menu");
        m_ToResetMenu = true;
    }

    public void OpenSettings()
    {
        this.gameObject.SetActive(false);
        Service.Get<PopupService>().FadeOut(0.5f);
    }

    public void GetKey()
    {
        // Sets the count to 2 instead of adding to it.
        GameUtility.GetGamePlayer().num_Keys(2);
        Debug.LogError(GameUtility.GetGamePlayer().numofKeys);
    }

    public void SettingsClicked()
    {
        if (!UniversalController.m_UniversalGameController.m_isTransitioning)
        {
            Service.Get<SoundService>().PlayOneShot("snd_soundbutton");
            Service.Get<PopupService>().ShowSettingsPopup();
        }
    }

    void OpenBanner()
    {
        if (!UniversalController.m_UniversalGameController.m_isTransitioning)
        {
           Service.Get<SoundService>().PlayOneShot("snd_pageswoosh");
            // Sets the shared transition flag, which blocks OpenDiary and SettingsClicked until it
            // is cleared.
            UniversalController.m_UniversalGameController.m_isTransitioning = true;
            m_BannerObj.SetActive(true);
        }
    }

    public void DLCClicked()
    {
        Service.Get<SoundService>().PlayOneShot("snd_viewentries");
        List<string> _attList = new List<string>();

        m_dlcDownloader.SetActive(true);
        // The first run gets an empty attachment list, with DLCCallback as its callback.
        m_dlcDownloader.GetComponent<DLCDownloader>().Init(_attList, DLCCallback, true);
    }

    void DLCCallback(object[] param)
    {
        // With a network, the attachment list from SqlText goes to a second run that has no
        // callback; the polling popup is hidden in either case.
        if (!ObriTroUtilities.IsNetworkNotAvailable())
        {
            List<string> attList = Service.Get<SqlText>().GetAttachmentList();
            m_dlcDownloader.SetActive(true);
            m_dlcDownloader.GetComponent<DLCDownloader>().Init(attList, null, true);
        }

        Service.Get<PopupService>().HidePolling();
    }

    public void SoundButtonClicked()
    {
        Service.Get<SoundService>().PlayOneShot("snd_soundbutton");
        // Any value other than 1, including a missing key read as 0, counts as off, so this press
        // switches audio on.
        if (PlayerPrefs.GetInt("AudioSetting") == 1)
        {
            PlayerPrefs.SetInt("AudioSetting", 0);
            m_audioToggleImage.overrideSprite = m_audioOff;
        }
        else
        {
            PlayerPrefs.SetInt("AudioSetting", 1);
            m_audioToggleImage.overrideSprite = m_audioOn;
        }
    }
}
