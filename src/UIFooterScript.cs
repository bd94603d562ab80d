/*
 * Drives the footer's key counter and the daily free key. A countdown coroutine ticks once per
 * second and, at zero, sets m_canClaimKey and swaps the labels. Init reads the game player's keys,
 * then sets the claim button, icons and labels, and restarts the countdown. It runs on enable, on
 * regaining focus, after a claim and from story entries. UseKey spends a key and records the story
 * as unlocked; the remaining methods switch to the calendar and profile screens.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using ObriTro;
using System.Collections.Generic;
using System.Linq;

public class UIFooterScript : MonoBehaviour {

	[SerializeField] private Text m_keysText;
	[SerializeField] private Button m_claimkeyButton;
	[SerializeField] private GameObject m_calendarCanvas;
    [SerializeField] private Text m_countdownText;
    [SerializeField] private Text m_nextCountText;
	[SerializeField] private Text m_NextKeyClaimText;
	[SerializeField] private GameObject m_profileCanvas;
	[SerializeField] private GameObject m_claimCanvas;
	[SerializeField] private GameObject m_InfiniteSymbol;
    IEnumerator countdownCoroutine;

    bool m_TimeInitiated = false;
	/// <summary>
	/// Set only when the countdown reaches zero; every press of the claim button clears it again,
	/// in both branches of CanCheckClaimKey.
	/// </summary>
	private bool m_canClaimKey;
	public static UIFooterScript Instance;
	int m_Keys;
	int m_seasonID = 0;

	[SerializeField] private GameObject m_FooterPanel;
	[SerializeField] private GameObject m_KeysToGetVisible;
	void OnEnable(){
		m_countdownText.text = m_canClaimKey ? Service.Get<LocalizationService> ().GetLocalizedText ("NOW_TEXT", null) : String.Empty;
		StartCountdown(System.DateTime.Now, UniversalTimeController.m_TimeController.m_NextDate);
		Debug.LogError ("Enabled!");
		Init();
    }

	public void CanCheckClaimKey(){
		Debug.LogError ("ClaimKey");
		// A free key is granted only when one is claimable and the player holds none, so the count
		// goes from 0 to 1 at most.
		if(m_canClaimKey && GameUtility.GetGamePlayer().numofKeys < 1){
			Service.Get<SoundService>().PlayOneShot("snd_choiceselected");
			GameUtility.GetGamePlayer().numofKeys++;
			m_keysText.text = GameUtility.GetGamePlayer().numofKeys.ToString();
			string _title = Service.Get<LocalizationService>().GetLocalizedText("SUCCESS_TEXT",null);
			string _message = Service.Get<LocalizationService>().GetLocalizedText("SUCCESS_DESC",null);
			string _close = Service.Get<LocalizationService>().GetLocalizedText("OK_TEXT",null);
			Service.Get<PopupService>().ShowErrorPopup(_title, _message, _close, null);
			// Both flags are cleared so the next claim has to wait for a new countdown to finish.
			GameUtility.GetGamePlayer().m_TimeStamped = false;
			m_TimeInitiated = false;
			m_canClaimKey = false;
			UniversalTimeController.m_TimeController.ForceResetTime();
			// Init runs once the time is reset, so the countdown it starts uses the new next date.
			Init ();
		} else {
			// Any other press, including one made while a key is claimable but a key is still
			// held, offers to buy a key and clears the claimable flag.
			Service.Get<SoundService>().PlayOneShot("snd_choiceselected");
			Service.Get<PopupService>().BuyKeyPopup(null);
			m_canClaimKey = false;
		}
    }
	// Use this for initialization
	void Awake () {
		Instance = this;
	}

	public int SeasonID{
		set{m_seasonID = value;}
	}

	public void Init(){
		m_NextKeyClaimText.text = Service.Get<LocalizationService>().GetLocalizedText("NEXTKEYIN",null);
			Debug.LogError ("New Time Initiated!");
			StartCountdown(System.DateTime.Now, UniversalTimeController.m_TimeController.m_NextDate);
			m_TimeInitiated = true;
		// The button is usable only with zero keys and no unlimited keys; holding any key also
		// hides the countdown and its label.
		m_claimkeyButton.interactable = GameUtility.GetGamePlayer().numofKeys > 0 || GameUtility.GetGamePlayer().unlimitedKeys == 1 ? false : true;
		m_countdownText.gameObject.SetActive(GameUtility.GetGamePlayer().numofKeys > 0 ? false : true);
		m_nextCountText.gameObject.SetActive(GameUtility.GetGamePlayer().numofKeys > 0 ? false : true);
		m_InfiniteSymbol.SetActive(GameUtility.GetGamePlayer().unlimitedKeys == 1 ? true : false);
		m_KeysToGetVisible.SetActive(GameUtility.GetGamePlayer().unlimitedKeys == 1 ? false : true);

		// Listeners are cleared first because Init runs many times; without this each run would
		// add one more CanCheckClaimKey call per click.
		m_claimkeyButton.onClick.RemoveAllListeners();
		m_claimkeyButton.onClick.AddListener(()=>{
			CanCheckClaimKey();
		});
		m_keysText.text = GameUtility.GetGamePlayer().numofKeys.ToString();
	}
	public void InitializeAfterUnli(){
		// Stops the countdown along with any other coroutine on this component; the claim button
		// stays disabled until Init runs again.
		StopAllCoroutines ();
		m_claimkeyButton.interactable = false;
		UpdateKeys ();
	}

	public void CheckClaimKey() {
	}

	public void ClaimKey() {
		Service.Get<SoundService> ().PlayOneShot ("snd_viewentries");

		if (PlayerPrefs.HasKey ("UsedFirstKey")) {
			Service.Get<PopupService>().ShowPolling();
		}
	}

	private void ClaimKeyCallback(object[] param)
	{
	}

	public void UpdateKeys(params object[] param){
			m_keysText.text = GameUtility.GetGamePlayer().numofKeys.ToString();

		CheckNumKeys ();
	}

	private bool CheckNumKeys(){
		bool _builtkey = true;
		bool _claimkey = true;

		if (GameUtility.GetGamePlayer().numofKeys == 0) {
			_claimkey = true;
		} else { 
			_builtkey = false;
			_claimkey = false;
		}

		return _builtkey;

	}

	private void UseKeyCallback(object[] param)
	{
	}

	public void UseKey(string did)
	{		
		// A key is taken only when unlimitedKeys is 0; with unlimited keys the count is left
		// unchanged.
		if(GameUtility.GetGamePlayer().unlimitedKeys == 0)
			GameUtility.GetGamePlayer().num_Keys(GameUtility.GetGamePlayer().numofKeys - 1);
		UpdateKeys ();
		// did must be a numeric string, since int.Parse throws otherwise; the diary row supplies
		// the group the story belongs to.
		Dictionary<string, string> _diaryData = Service.Get<SqlText> ().LoadDiaryData (int.Parse(did), false);
		string _groupid = _diaryData["groupid"];
		Dictionary<string, object> userdata = GameUtility.GetGamePlayer().unlockedDID;
		List<string> unlockedDid = new List<string>();
		// Unlocked ids are kept per group: an existing list gets did appended once and never
		// twice, and a new group starts with did alone.
		if(userdata.ContainsKey(_groupid)) {
			unlockedDid = (userdata[_groupid] as IEnumerable<string>).Cast<string>().ToList<string>();
			if(!unlockedDid.Contains(did))
				unlockedDid.Add(did);
		} else {
			unlockedDid.Add(did);
		}

		GameUtility.GetGamePlayer().SaveUnlockedDID(_groupid, unlockedDid);
		// Passing 0 matches ShowStory in UIStoryValues, which treats a lockedDID of 0 as no locked
		// story.
		GameUtility.GetGamePlayer().SaveLockedDID(0);
    }

	private void ResponseNotSuccessful(int call)
	{
		BELRENEXAction _retryAction = null;
		// Code 1 retries ClaimKey and 2 retries CheckClaimKey; any other code leaves the action
		// null, so the popup is shown with no retry action.
		switch (call)
		{
		case 1:
			_retryAction = new BELRENEXAction(RetryClaimKey);
			break;
		case 2:
			_retryAction = new BELRENEXAction(RetryCheckClaimKey);
			break;
		default:
			break;
		}

		string _title = Service.Get<LocalizationService>().GetLocalizedText("NETWOR_ERROR", null);
		string _message = Service.Get<LocalizationService>().GetLocalizedText("NETWORK_DESC", null);
		string _confirm = Service.Get<LocalizationService>().GetLocalizedText("RETRY", null);

		Service.Get<PopupService>().ShowErrorPopup(_title, _message, _confirm, _retryAction);
    }

	private void CheckClaimKeyCallback(object[] param) {
	}

	void StartCountdown(DateTime currTime, DateTime nextTime)
    {
        // Treats nextTime as the start of a 24-hour wait. If it was 2 hours ago, elapsed is 2 h
        // and the countdown gets 22 h, which is 79200 seconds. One more than 24 h ago gives zero
        // or less.
        TimeSpan elapsedTime = currTime.Subtract(nextTime);
        TimeSpan difference = TimeSpan.FromHours(24).Subtract(elapsedTime);

        int val = Convert.ToInt32(difference.TotalSeconds);

        // Only one countdown may run; without stopping the old one, two coroutines would both
        // write the label.
        if (countdownCoroutine != null)
        {
            StopCoroutine(countdownCoroutine);
        }

        countdownCoroutine = Countdown(val);
        StartCoroutine(countdownCoroutine);

    }
		
	private void RetryClaimKey(params object[] param) {
		ClaimKey ();
	}

	private void RetryCheckClaimKey(params object[] param)
	{
		CheckClaimKey();
	}

    IEnumerator Countdown(int totalsecs)
    {
        // Each pass waits one second and then shows the remainder, so 79200 becomes 79199, shown
        // as 21:59:59. A start value of zero or less skips the loop, and the key becomes claimable
        // at once.
        while (totalsecs > 0)
        {
            if (!m_canClaimKey)
            {
                yield return new WaitForSeconds(1);
                totalsecs--;
                TimeSpan timeLeft = TimeSpan.FromSeconds(totalsecs);
                m_countdownText.text = timeLeft.ToString();
            }
            else
            {
                break;
            }
        }
		Debug.LogError("Can claim key!");
        // If the loop ran out, the key becomes claimable; if it broke because a key was already
        // claimable, only the label is set back.
        if (!m_canClaimKey)
        {
            m_canClaimKey = true;
			m_NextKeyClaimText.text = Service.Get<LocalizationService>().GetLocalizedText("CLAIMKEY",null);
            m_countdownText.text = Service.Get<LocalizationService>().GetLocalizedText("NOW_TEXT",null);
        }
        else
        {
			m_NextKeyClaimText.text = Service.Get<LocalizationService>().GetLocalizedText("NEXTKEYIN",null);
        }
        countdownCoroutine = null;
        yield return null;
    }

    public void CalendarClicked()
	{
		Service.Get<SoundService>().PlayOneShot("snd_backto");
		Service.Get<PopupService>().FadeOut(0.5f);
        m_calendarCanvas.SetActive(true);
        m_calendarCanvas.GetComponent<UIDiaryCalendarScript>().Init();
		m_claimCanvas.SetActive (false);
		ToggleChildImages (false);
    }

	public void ForceShowProfile(){
		Service.Get<SoundService> ().PlayOneShot ("snd_pageswoosh");
		m_claimCanvas.SetActive (false);
		ToggleChildImages (false);
		m_profileCanvas.SetActive (true);
		m_profileCanvas.GetComponent<UIProfileCanvas> ().Init (m_seasonID);
		UniversalController.m_UniversalGameController.ProfileAnimationBoolSet (false);
	}

	public void ProfileClicked()
	{
		// The shared transitioning flag is set before the animation starts, so further taps are
		// ignored until the flag is cleared.
		if (!UniversalController.m_UniversalGameController.m_isTransitioning) {
			UniversalController.m_UniversalGameController.m_isTransitioning = true;
			Service.Get<SoundService> ().PlayOneShot ("snd_pageflip");
			UniversalController.m_UniversalGameController.StoryListAnimationBoolSet (true, UniversalController.StoryListToDo.LoadProfile);
		}
	}

	public void ToggleChildImages(bool activate){
		m_FooterPanel.SetActive(activate);
	}

	void OnApplicationFocus(bool focusStatus) {
		// Regaining focus reruns Init, which restarts the countdown from the current clock, so
		// time spent away is counted.
		if (focusStatus) {
			Init ();
		}
	}

}
