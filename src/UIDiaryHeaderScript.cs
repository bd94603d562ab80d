/*
 * Drives the diary header: the key counter, the claim-key button with its countdown, the back
 * button and the rewarded-video button. Key state comes from server callbacks: CheckClaimKey and
 * ClaimKey send requests, and their callbacks parse MClaimKeyData, update the player's key count
 * and m_Keys, and start a countdown to the next claim. m_Keys mirrors the player's key count and
 * gates both the claim button and the countdown. Video results arrive through AdsScripts events
 * subscribed while the object is enabled, and a finished video adds one key.
 */
using UnityEngine;
using ObriTro;
using ObriTro.UI;
using JsonFx.Json;
using UnityEngine.UI;
using System.Collections;

public class UIDiaryHeaderScript : MonoBehaviour
{
    [SerializeField] private Text m_countdownText;
    [SerializeField] private GameObject m_backButton;
    [SerializeField] private GameObject m_buyButton;
    [SerializeField] private Button m_claimkeyButton;
    [SerializeField] private InputField m_numKeysText;
    [SerializeField] private GameObject m_diaryStartCanvas;
    [SerializeField] private GameObject m_diarySeasonCanvas;
    [SerializeField] private GameObject m_diaryStoryListCanvas;
    [SerializeField] private GameObject m_diaryWholeStoryCanvas;
    [SerializeField] private GameObject m_adsButton;

    /// <summary>
    /// Local copy of the player's key count; StartCountdown and CheckClaimKeyCallback act only when
    /// it is 0.
    /// </summary>
    private int m_Keys;
    /// <summary>
    /// Set in Awake, so it refers to the header that awoke last.
    /// </summary>
    public static UIDiaryHeaderScript Instance;

    enum CanvasName
    {
        DiaryStart,
        DiarySeason,
        DiaryStoryList
    }

    void OnEnable()
    {
        // Subscribed on enable and removed on disable, so a disabled header shows no video popups
        // and the static events drop its handlers.
        AdsScripts.videoFailed += FailedVideo;
        AdsScripts.videoSkipped += CancelledVideo;
        AdsScripts.videoSuccess += SuccessVideo;
    }

    void OnDisable()
    {
        AdsScripts.videoFailed -= FailedVideo;
        AdsScripts.videoSkipped -= CancelledVideo;
        AdsScripts.videoSuccess -= SuccessVideo;
    }

    void Awake()
    {
        Instance = this;
    }

    public void Init(int callFrom)
    {
        // Seeding the stored unlock time with 0 lets CheckforAds allow the first video.
        if (!PlayerPrefs.HasKey("AdsUnlockTime"))
        {
            PlayerPrefs.SetInt("AdsUnlockTime", 0);
        }
    }

    void InitCallFromDiaryStart()
    {
        m_numKeysText.gameObject.SetActive(false);
        m_buyButton.SetActive(false);
        m_claimkeyButton.gameObject.SetActive(false);
        m_countdownText.gameObject.SetActive(false);
        m_adsButton.gameObject.SetActive(false);

        // Listeners are cleared first so that repeated setup does not stack several BackTo calls
        // on one click.
        m_backButton.GetComponent<Button>().onClick.RemoveAllListeners();
        m_backButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            BackTo(CanvasName.DiaryStart);
        });
    }

    void InitCallFromDiarySeason()
    {
        m_buyButton.SetActive(true);
        m_countdownText.gameObject.SetActive(true);
        m_adsButton.gameObject.SetActive(true);

        // With unlimited keys the video button stays visible but cannot be pressed.
        if(GameUtility.GetGamePlayer().unlimitedKeys == 1)
        {
            m_adsButton.GetComponent<Button>().interactable = false;
        }

        m_Keys = GameUtility.GetGamePlayer().numofKeys;
        m_numKeysText.gameObject.SetActive(true);
        m_numKeysText.text = m_Keys.ToString();

        // With no UsedFirstKey flag a key is claimed at once; after that the server is asked only
        // when the player has no keys and no unlimited keys.
        if (!PlayerPrefs.HasKey("UsedFirstKey"))
        {
            ClaimKey();
        }
        else
        {          
            if(GameUtility.GetGamePlayer().unlimitedKeys == 0 && m_Keys == 0)
            {
                CheckClaimKey();
            }
        }

        m_backButton.GetComponent<Button>().onClick.RemoveAllListeners();
        m_backButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            BackTo(CanvasName.DiarySeason);
        });
    }

    void BackTo(CanvasName canvas)
    {
        Debug.Log("check");
        // All four canvases are hidden first, so only the one the switch picks is left active.
        m_diaryStartCanvas.SetActive(false);
        m_diarySeasonCanvas.SetActive(false);
        m_diaryStoryListCanvas.SetActive(false);
        m_diaryWholeStoryCanvas.SetActive(false);

        switch (canvas)
        {
            case CanvasName.DiaryStart:
                m_diaryStartCanvas.SetActive(true);
                break;

            case CanvasName.DiarySeason:
                InitCallFromDiaryStart();
                m_diarySeasonCanvas.SetActive(true);
                break;

            case CanvasName.DiaryStoryList:
                // Re-runs the key and claim setup and clears the whole-story choice flag before
                // the list is shown.
                InitCallFromDiarySeason();
                m_diaryWholeStoryCanvas.GetComponent<UIWholeStory>().m_isChoicesActive = false;
                m_diaryStoryListCanvas.SetActive(true);
                break;
        }

        Service.Get<PopupService>().FadeOut(0.5f);
    }

    public void BuyPopup()
    {

    }

    public void ShowRewardVideo()
    {
        if (!ObriTroUtilities.IsNetworkNotAvailable())
        {
        }
        else
        {
            Service.Get<PopupService>().ShowErrorPopup(string.Empty, "Check your network connection and try again.", "Close", null);
        }

    }

    #region ClaimKey

    public void CheckClaimKey()
    {
        Service.Get<ServerService>().CheckClaimKey(0, CheckClaimKeyCallback);
    }

    public void ClaimKey()
    {
        Service.Get<ServerService>().ClaimKey(0, ClaimKeyCallback);
    }

    public void CheckAds()
    {
        // Sends the same request as CheckClaimKey, but its reply decides whether a video is
        // allowed instead of setting up the claim button.
        Service.Get<ObriTro.ServerService>().CheckClaimKey(0, CheckforAds);
    }

    void CheckforAds(object[] param)
    {
        HttpResponse _response = param[0] as HttpResponse;

        if (_response.IsSuccess())
        {
            MClaimKeyData serverClaimKey = JsonReader.Deserialize<MClaimKeyData>(_response.GetDecodedResponse());

            // A new video is allowed only once the server time is at least 24 hours past the
            // stored AdsUnlockTime; a stored 0 lets the first one through. An empty claim list
            // allows none.
            if(serverClaimKey.claim_data.Count != 0 && System.DateTime.Compare(Utilities.EpochTimeToDateTime(serverClaimKey.claim_data[0].current_timestamp), Utilities.EpochTimeToDateTime(PlayerPrefs.GetInt("AdsUnlockTime")).AddHours(24)) >= 0)
            {
                // Stores the server time as the new base, so the next video needs another 24
                // hours. For example, a stored 1000 and a server time of 87400 (1000 + 86400) pass
                // the check and store 87400.
                PlayerPrefs.SetInt("AdsUnlockTime", serverClaimKey.claim_data[0].current_timestamp);
            }
            else
            {
                Service.Get<PopupService>().ShowErrorPopup(string.Empty, "No More Video", "Close", null);
            }
        }
    }

    void ClaimKeyCallback(object[] param)
    {
        HttpResponse _response = param[0] as HttpResponse;

        if (_response.IsSuccess())
        {
            MClaimKeyData _serverClaimKey = JsonReader.Deserialize<MClaimKeyData>(_response.GetDecodedResponse());

            if(_serverClaimKey.claim_data.Count != 0)
            {
                // Keys change only when the server marks the claim as applicable; an empty list or
                // a non-applicable entry leaves everything as it was.
                if(_serverClaimKey.claim_data[0].If_Applicable)
                {
                    if(!PlayerPrefs.HasKey("UsedFirstKey"))
                    {
                        // The first claim sets the count to 1 and records the flag, so
                        // InitCallFromDiarySeason does not claim again on a later entry; later
                        // claims add one to the player's count.
                        PlayerPrefs.SetInt("UsedFirstKey", 1);
                        m_Keys = 1;
                    }
                    else
                    {
                        m_Keys = GameUtility.GetGamePlayer().numofKeys + 1;
                    }

                    // Writes the count to the player; the label then reads it back from the
                    // player, not from m_Keys.
                    GameUtility.GetGamePlayer().num_Keys(m_Keys);

                    m_numKeysText.text = GameUtility.GetGamePlayer().numofKeys.ToString();

                    m_claimkeyButton.gameObject.SetActive(false);

                    // StartCountdown acts only when m_Keys is 0, and m_Keys was just set to 1 or
                    // to the player's count plus one.
                    StartCountdown(Utilities.EpochTimeToDateTime(_serverClaimKey.claim_data[0].CurrTimeStamp), 
                        Utilities.EpochTimeToDateTime(_serverClaimKey.claim_data[0].ClaimTimeStamp));
                }
            }
          
        }
        else
        {
            // On failure a Retry popup calls ClaimKey again.
            ResponseNotSuccessful((int)AddKeyReponse.CLAIM_KEY_RESPONSE);
        }
    }

    void CheckClaimKeyCallback(object[] param)
    {
        HttpResponse _response = param[0] as HttpResponse;

        if (_response.IsSuccess())
        {
            Debug.Log("CheckClaimKey Successful");

            MClaimKeyData _serverClaimKey = JsonReader.Deserialize<MClaimKeyData>(_response.GetDecodedResponse());

            if (_serverClaimKey.claim_data.Count != 0 && _serverClaimKey.claim_data[0].If_Applicable)
            {
                // The button appears only when the player holds no keys, even if a claim is
                // applicable.
                if (m_Keys == 0)
                {
                    m_claimkeyButton.gameObject.SetActive(true);
                    m_claimkeyButton.interactable = true;
                }
            }
            else
            {
                m_claimkeyButton.gameObject.SetActive(false);
                // With an entry present the countdown starts from its timestamps; an empty list
                // only hides the button.
                if (_serverClaimKey.claim_data.Count != 0)
                {
                    StartCountdown(Utilities.EpochTimeToDateTime(_serverClaimKey.claim_data[0].CurrTimeStamp),
                        Utilities.EpochTimeToDateTime(_serverClaimKey.claim_data[0].ClaimTimeStamp));
                }
            }
        }
        else
        {
            // A failed check hides the button and shows no retry popup.
            m_claimkeyButton.gameObject.SetActive(false);
        }
    }

    void StartCountdown(System.DateTime currTime, System.DateTime nextTime)
    {
        if (m_Keys == 0)
        {
            // Stops any running countdown (and every other coroutine on this component) so that
            // two timers never write the same label.
            StopAllCoroutines();

            System.TimeSpan _difference = currTime.Subtract(nextTime);
            // Time left is 24 hours minus the time since the claim. For example, a current time of
            // 10:00 and a claim at 04:00 give 6 hours elapsed and 18 hours (64800 seconds) to go.
            System.TimeSpan _timeSubtractedFrom24Hours = System.TimeSpan.FromHours(24).Subtract(_difference);

            // Once 24 hours have passed this is zero or negative, and Countdown then exits without
            // writing the label.
            int totalSecs = System.Convert.ToInt32(_timeSubtractedFrom24Hours.TotalSeconds);
            StartCoroutine(Countdown(totalSecs));
            m_claimkeyButton.interactable = false;
        }
    }

    IEnumerator Countdown(int totalsecs)
    {
        // The label is first written one second in, shows the remaining time as a TimeSpan string,
        // and stops at 00:00:00.
        while (totalsecs > 0)
        {
            yield return new WaitForSeconds(1f);
            totalsecs--;

            System.TimeSpan timeLeft = System.TimeSpan.FromSeconds(totalsecs);
            m_countdownText.text = timeLeft.ToString();
        }
    }

    void ResponseNotSuccessful(int call)
    {
        // For any other code this stays null, and the popup is given a null action.
        BELRENEXAction retryOption = null;

        switch (call)
        {
            case (int)AddKeyReponse.CLAIM_KEY_RESPONSE:
                retryOption = RetryClaimKey;
                break;
            case (int)AddKeyReponse.CHECK_CLAIM_KEY_RESPONSE:
                retryOption = RetryCheckClaimKey;
                break;
            default:
                break;
        }

        Service.Get<PopupService>().ShowErrorPopup("Network Error", "Check your network connection and try again.", "Retry", retryOption);
    }

    void RetryClaimKey(object[] param)
    {
        ClaimKey();
    }

    void RetryCheckClaimKey(object[] param)
    {
        CheckClaimKey();
    }
    #endregion

    public void UpdateDisplayKeys()
    {
        m_numKeysText.text = GameUtility.GetGamePlayer().numofKeys.ToString();
    }

    void SuccessVideo(object[] param)
    {
        Service.Get<PopupService>().ShowErrorPopup(string.Empty, "Video Finished", "Close", null);
        // Adds one key through the player, then resyncs m_Keys so the claim checks see the new
        // count.
        GameUtility.GetGamePlayer().num_Keys(GameUtility.GetGamePlayer().numofKeys + 1);
        m_Keys = GameUtility.GetGamePlayer().numofKeys;
        // A missing key reads as 0, so the first finished video stores 1.
        PlayerPrefs.SetInt("UnityAdsInt", PlayerPrefs.GetInt("UnityAdsInt") + 1);
        m_numKeysText.text = GameUtility.GetGamePlayer().numofKeys.ToString();
    }

    void CancelledVideo(object[] param)
    {
        Service.Get<PopupService>().ShowErrorPopup(string.Empty, "Video Cancelled", "Close", null);
    }

    void FailedVideo(object[] param)
    {
        Service.Get<PopupService>().ShowErrorPopup(string.Empty, "Video Failed", "Close", null);
    }
}
