/*
 * Runs the key shop popup: in-app purchases of 20 keys or unlimited keys, purchase restoration,
 * and a rewarded video with a 24-hour cooldown. Init registers this instance in a static field,
 * caches the game player, and plays the intro by setting TransitionOut to false on each animator.
 * BuyKeys and UnliKeys record the product in m_buy_ID. The IAPService events hooked in OnEnable
 * read that value to grant the matching reward and then reset it. Video results arrive through
 * AdsScripts events, and the cooldown compares the AdsUnlockTime player preference with server
 * timestamps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ObriTro;
using JsonFx.Json;
using System;

public class UIBuyKeysScript : MonoBehaviour
{
    /// <summary>
    /// The game player cached in Init; the purchase handlers read and set key counts through it.
    /// </summary>
    GamePlayer GU;

    [SerializeField]
    private Button m_buyKeysButton;

    [SerializeField]
    private Button m_unliKeysButton;

    [SerializeField]
    private Button m_videoRewardButton;

    [SerializeField]
    private Text m_videoDesc;

    [SerializeField]
    private GameObject m_RestorePurchasesButton;

    /// <summary>
    /// Static handle to the most recently initialised instance.
    /// </summary>
    public static UIBuyKeysScript m_UIBuyKeysController;

    private enum PopupAnimators
    {
        Background,
        Window
    }

    [SerializeField]
    private Animator[] m_PopupAnimators;

    /// <summary>
    /// Invoked after a reward video finishes.
    /// </summary>
    private BELRENEXAction m_callback;

    /// <summary>
    /// 0 means no purchase is pending, 1 is the 20-key pack and 2 is unlimited keys. It is set just
    /// before the store call.
    /// </summary>
    private int m_buy_ID;

    public void Init(BELRENEXAction Callback)
    {
        m_UIBuyKeysController = this;
        GU = GameUtility.GetGamePlayer();
        m_callback = Callback;
        SetAnimatorsBool(false);
    }

    /// <summary>
    /// Sets the shared transition flag for both intro and outro, so buttons that check it stay
    /// blocked until other code clears it.
    /// </summary>
    public void SetAnimatorsBool(bool _ToOut)
    {
        UniversalController.m_UniversalGameController.m_isTransitioning = true;
        foreach (Animator _anim in m_PopupAnimators)
        {
            _anim.SetBool("TransitionOut", _ToOut);
        }
    }

    private void OnEnable()
    {
       // OnPurchaseFailed gets two handlers, so a failure both clears m_buy_ID and shows the error
       // popup.
       IAPService.OnPurchaseFailed += OnIAPPurchaseCanceled;
       IAPService.OnPurchaseDone += OnIAPPurchaseCompleted;
       IAPService.OnPurchaseFailed += OnIAPPurchaseFailed;

       AdsScripts.videoFailed += FailedVideo;
       AdsScripts.videoSkipped += CancelledVideo;
       AdsScripts.videoSuccess += SuccessVideo;

        // The restore button is hidden each time the popup is enabled.
        m_RestorePurchasesButton.SetActive(false);
    }

    private void OnDisable()
    {
        // Every handler added in OnEnable is removed here, so a disabled popup receives no
        // purchase or video events.
        IAPService.OnPurchaseFailed -= OnIAPPurchaseCanceled;
        IAPService.OnPurchaseDone -= OnIAPPurchaseCompleted;
        IAPService.OnPurchaseFailed -= OnIAPPurchaseFailed;

        AdsScripts.videoFailed -= FailedVideo;
        AdsScripts.videoSkipped -= CancelledVideo;
        AdsScripts.videoSuccess -= SuccessVideo;
    }

    public void OnIAPPurchaseCompleted(object[] param)
    {
        Debug.LogError("TESTER");
        // The reward depends on which button started the purchase. With m_buy_ID at 0 nothing is
        // granted, and the early return skips the reset.
        switch (m_buy_ID)
        {
            case 1:

                Service.Get<SoundService>().PlayOneShot("snd_keysclaimed", 1.0f, 1.0f, 128);
                ShowSuccessMessage("20 Keys bought!", false);
                // Adds 20 to the current count, so 5 keys become 25; the footer is then refreshed
                // to show the new number.
                GU.num_Keys(GU.numofKeys + 20);
                UIFooterScript.Instance.GetComponent<UIFooterScript>().UpdateKeys();

                CloseButton();

                break;

            case 2:

                string purchase_Msg = Service.Get<LocalizationService>().GetLocalizedText("MESSAGE_TEXT");
                ShowSuccessMessage(purchase_Msg, false);
                OnIAPUnliKeyCompleted();
                CloseButton();

                break;

            default:

                return;
        }

        // Reset so that a later completion event without a new purchase grants nothing.
        m_buy_ID = 0;
    }

    /// <summary>
    /// Also runs after a passed restore, so restored purchases take the same unlimited-key path.
    /// </summary>
    public void OnIAPUnliKeyCompleted()
    {
        Service.Get<SoundService>().PlayOneShot("snd_keysclaimed", 1.0f, 1.0f, 128);
        UIFooterScript.Instance.GetComponent<UIFooterScript>().InitializeAfterUnli();
        UIFooterScript.Instance.GetComponent<UIFooterScript>().Init();
    }

    public void OnIAPPurchaseCanceled(object[] param)
    {
        m_buy_ID = 0;
    }

    public void OnIAPPurchaseFailed(object[] param)
    {
        Debug.LogError("TEST FAILED");

        string Oops = Service.Get<LocalizationService>().GetLocalizedText("OOPS_TEXT");
        string OopsDesc = Service.Get<LocalizationService>().GetLocalizedText("OOPS_DESC");
        string okay = Service.Get<LocalizationService>().GetLocalizedText("OK_TEXT");

        Service.Get<PopupService>().ShowErrorPopup(Oops, OopsDesc, okay);
        m_buy_ID = 0;
    }

    private void ShowMessage(string Message, bool isQuestion)
    {
        Service.Get<PopupService>().ShowErrorPopup("In App Purchase", Message, "Okay");

        SetInteractible(false);
    }

    private void ShowSuccessMessage(string Message, bool isQuestion)
    {
        string success = Service.Get<LocalizationService>().GetLocalizedText("SUCCESS_TEXT");
        string okay = Service.Get<LocalizationService>().GetLocalizedText("OK_TEXT");

        Service.Get<PopupService>().ShowErrorPopup(success, Message, okay);

        SetInteractible(false);
    }

    public void RestorePurchases()
    {
        Service.Get<IAPService>().RestorePurchases();
    }

    public void onSoomlaTransactionsRestored(bool passed)
    {
        // A passed restore applies the unlimited-key handling again.
        if (passed){
            Service.Get<PopupService>().ShowErrorPopup("Success!","Purchases restored!","Okay");
            OnIAPUnliKeyCompleted();
        }
        else
            Service.Get<PopupService>().ShowErrorPopup("Failed!", "Purchases restoration failed!", "Okay");
    }

    public void SetInteractible(bool isInteractible)
    {
    }

    public void CloseButton()
    {
        // Closes every popup, not just this one.
        Service.Get<PopupService>().CloseAllPopups();
    }

    public void CloseButtonClicked()
    {
        // Ignored while a transition runs; otherwise it starts the outro, which sets the
        // transition flag again.
        if (!UniversalController.m_UniversalGameController.m_isTransitioning)
        {
           SetAnimatorsBool(true);
           Service.Get<SoundService>().PlayOneShot("snd_backto", 1.0f, 1.0f, 128);
        }
    }

    public void BuyKeys()
    {
        // Recorded before the store call so that the completion event knows what was bought.
        m_buy_ID = 1;
        Service.Get<IAPService>().BuyProductID(IAPService.m_Keys.id);
    }

    public void UnliKeys()
    {
        if (!UniversalController.m_UniversalGameController.m_isTransitioning)
        {
            Debug.LogError("UnliKey Clicked");
            m_buy_ID = 2;

            Service.Get<IAPService>().BuyProductID(IAPService.m_UnliKeys.id);
        }
    }

    /// <summary>
    /// For a server-time reply: if fewer than 24 hours have passed since AdsUnlockTime, the video
    /// button is disabled and a countdown starts; otherwise the polling overlay is hidden and the
    /// offer text is shown.
    /// </summary>
    private void TimeInitCallback(object[] param)
    {
        HttpResponse httpResponse = param[0] as HttpResponse;
        if (httpResponse.IsSuccess())
        {
            MClaimKeyData MclaimKeyData = JsonReader.Deserialize<MClaimKeyData>(httpResponse.GetDecodedResponse());

            // For example, unlocked at T with server time T+20h: T+24h is still later, so the
            // countdown runs for the remaining 4 hours.
            if(DateTime.Compare(Utilities.EpochTimeToDateTime(PlayerPrefs.GetInt("AdsUnlockTime")).AddHours(24), Utilities.EpochTimeToDateTime(MclaimKeyData.claim_data[0].CurrTimeStamp)) > 0)
            {
                m_videoRewardButton.interactable = false;
                StartCountdown(Utilities.EpochTimeToDateTime(MclaimKeyData.claim_data[0].CurrTimeStamp), Utilities.EpochTimeToDateTime(PlayerPrefs.GetInt("AdsUnlockTime")));
            }
            else
            {
                Service.Get<PopupService>().HidePolling();
                m_videoDesc.text = "Watch Video and Get 1 Free Key!";
            }
        }
    }

    public void CheckAds()
    {
        Service.Get<ServerService>().CheckClaimKey(0, CheckforAds);
    }

    private void CheckforAds(object[] param)
    {
        HttpResponse httpResponse = param[0] as HttpResponse;
        if (httpResponse.IsSuccess())
        {
            MClaimKeyData MclaimKeyData = JsonReader.Deserialize<MClaimKeyData>(httpResponse.GetDecodedResponse());

            // If at least 24 hours have passed since AdsUnlockTime, the unlock time moves to the
            // server's current time; unlocked at T and checked at T+30h, it becomes T+30h.
            if (DateTime.Compare(Utilities.EpochTimeToDateTime(MclaimKeyData.claim_data[0].current_timestamp), Utilities.EpochTimeToDateTime(PlayerPrefs.GetInt("AdsUnlockTime")).AddHours(24)) >= 0)
            {
                PlayerPrefs.SetInt("AdsUnlockTime", MclaimKeyData.claim_data[0].current_timestamp);
                
            }
            else
            {
                Service.Get<SoundService>().PlayOneShot("snd_noconfirm", 1.0f, 1.0f, 128);
                Service.Get<PopupService>().ShowErrorPopup(string.Empty, "No More Video", "Close");
            }
        }
    }

    public void ShowRewardAds()
    {
        if (ObriTroUtilities.IsNetworkNotAvailable())
        {
            Service.Get<SoundService>().PlayOneShot("snd_noconfirm", 1.0f, 1.0f, 128);
            Service.Get<PopupService>().ShowErrorPopup(string.Empty, "Check your network connection and try again.", "Close");
        }
    }

    private void SuccessVideo(object[] param)
    {
        Service.Get<SoundService>().PlayOneShot("snd_keysclaimed", 1.0f, 1.0f, 128);
        Service.Get<PopupService>().ShowErrorPopup(string.Empty, "Video Finished", "Close");
        GameUtility.GetGamePlayer().num_Keys(GameUtility.GetGamePlayer().numofKeys + 1);
        PlayerPrefs.SetInt("UnityAdsInt", PlayerPrefs.GetInt("UnityAdsInt") + 1);
        // Stored as DateTime ticks in a string, because tick values exceed the range of an int
        // preference.
        PlayerPrefs.SetString("RewardAdsNextTime", System.DateTime.Now.AddHours(24).Ticks.ToString());
        System.DateTime dateTime = new System.DateTime(Convert.ToInt64(PlayerPrefs.GetString("RewardAdsNextTime")));
        // m_callback must have been set by Init before a video finishes.
        m_callback.InvokeEvent();
        CloseButton();
    }

    private void StartCountdown(DateTime currTime, DateTime nextTime)
    {
        // The remaining time is 24 hours minus the time since unlock. With current time 10:00 and
        // unlock at 04:00, 6 hours have passed, leaving 18 hours or 64800 seconds.
        TimeSpan Difference = currTime.Subtract(nextTime);
        TimeSpan NewDifference = TimeSpan.FromHours(24).Subtract(Difference);
        int totalsecs = Convert.ToInt32(NewDifference.TotalSeconds);

        StartCoroutine(Countdown(totalsecs));
    }

    private void CancelledVideo(object[] param)
    {
        Service.Get<SoundService>().PlayOneShot("snd_noconfirm", 1.0f, 1.0f, 128);
        // Popups are closed before the message is shown, so the message popup stays open.
        CloseButton();
        Service.Get<PopupService>().ShowErrorPopup(string.Empty, "Video Cancelled", "Close");
    }

    private void FailedVideo(object[] param)
    {
        Service.Get<SoundService>().PlayOneShot("snd_noconfirm", 1.0f, 1.0f, 128);
        CloseButton();
        Service.Get<PopupService>().ShowErrorPopup(string.Empty, "Video Failed", "Close");
    }

    /// <summary>
    /// Counts down once per second and shows the rest through TimeSpan, so 3661 seconds reads
    /// "01:01:01". At zero it restores the offer text and turns the video button back on.
    /// </summary>
    IEnumerator Countdown(int totalsecs)
    {
        while (totalsecs > 0)
        {
            yield return new WaitForSeconds(1);
            totalsecs--;
            TimeSpan m_timeLeft = TimeSpan.FromSeconds(totalsecs);

            m_videoDesc.text = "Next video in: " + m_timeLeft.ToString();
            Service.Get<PopupService>().HidePolling();
        }
        m_videoDesc.text = "Watch Video and Get 1 Free Key!";
        m_videoRewardButton.interactable = true;
    }
}
