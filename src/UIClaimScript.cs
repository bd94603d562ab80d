/*
 * Builds the list of story buttons for one season and handles its navigation. Init stores the
 * season number as a string, rebuilds the list and plays the story list's intro. CreateStoryList
 * destroys the old buttons and adds one button for each unlocked diary entry of the season in the
 * player's unlockedDID. It also adds a locked button for lockedDID when that entry belongs to this
 * season. A season with no unlocked entries and no lockedDID gets its first entry saved as locked,
 * and every new button is cloned from a template and placed first.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;
using UnityEngine.UI;
using ObriTro;

public class UIClaimScript : MonoBehaviour
{
    [SerializeField]
    private GameObject m_panel;

    [SerializeField]
    private GameObject m_button;

    [SerializeField]
    private GameObject m_updateButton;

    [SerializeField]
    private GameObject m_nextMonthButton;

    [SerializeField]
    private GameObject m_scrollRect;

    [SerializeField]
    private Texture2D m_lockImage;

    [SerializeField]
    private GameObject m_footerCanvas;

    [SerializeField]
    private GameObject m_DiarySelectSeasonCanvas;

    [SerializeField]
    private GameObject m_lockAnimationCanvas;

    /// <summary>
    /// Compared as a string against the unlockedDID keys and the groupid field.
    /// </summary>
    private string m_seasonNumber;

    private GameObject m_updatePlaceHolder;

    public void Init(int seasonNumber)
    {
        Service.Get<SoundService>().PlayOneShot("snd_pageswoosh", 1.0f, 1.0f, 128);
        m_seasonNumber = seasonNumber.ToString();
        CreateStoryList();
        UniversalController.m_UniversalGameController.StoryListAnimationBoolSet(false, UniversalController.StoryListToDo.LoadNone);
    }

    private void ClearStories()
    {
        // Reset to 0 on every rebuild, so each list starts from the same value.
        PlayerPrefs.SetInt("TextureColorInt", 0);
        foreach (Transform child in m_panel.transform)
        {
            // Destroy takes effect at the end of the frame, so the old children are still present
            // while the new buttons are added in this call.
            Destroy(child.gameObject);
        }
    }

    public void CreateStoryList()
    {
        ClearStories();
        Dictionary<string, object> unlockedDid = GameUtility.GetGamePlayer().unlockedDID;
        if (unlockedDid.ContainsKey(m_seasonNumber))
        {
            // The season's stored value is cast element by element into a list of ids.
            List<string> unlockedDidList = (unlockedDid[m_seasonNumber] as IEnumerable<string>).Cast<string>().ToList();
            Dictionary<int, Dictionary<string, string>> diaryList = Service.Get<SqlText>().LoadListDiaryData(unlockedDidList);

            Dictionary<string, string> DiaryData = new Dictionary<string, string>();

            for (int i = 0; i < unlockedDidList.Count; i++)
            {
                // Entries are read by position, so diaryList must hold at least as many entries as
                // unlockedDidList.
                DiaryData = diaryList.Values.ElementAt(i);
                CreateButton(DiaryData, null);
            }

            int lockedDID = GameUtility.GetGamePlayer().lockedDID;

            // A lockedDID of 0 is treated as no locked entry.
            if (lockedDID != 0)
            {
                //Check if Season
                CheckLockedDID(lockedDID);
            }
        }

        else
        {
            int lockedDID = GameUtility.GetGamePlayer().lockedDID;

            if (lockedDID != 0)
            {
                //Check if Season
                CheckLockedDID(lockedDID);
            }
            else
            {
                // With no unlocked or locked entries, the season's first entry becomes the locked
                // one and is saved, so later rebuilds take the lockedDID branch.
                int oneDID = Service.Get<SqlText>().GetSeasonFirstDID(m_seasonNumber);

                Dictionary<string, string> DiaryData = Service.Get<SqlText>().LoadDiaryData(oneDID);
                GameUtility.GetGamePlayer().SaveLockedDID(oneDID);
                CreateButton(DiaryData, m_lockImage);
            }
        }

        // Passing false keeps the panel's local position, rotation and scale under its new parent.
        m_panel.transform.SetParent(m_scrollRect.transform, false);
        // The template is hidden so that only its clones show.
        m_button.SetActive(false);
    }

    private void CheckLockedDID(int lockedDID)
    {
        Dictionary<string, string> DiaryData = Service.Get<SqlText>().LoadDiaryData(lockedDID);
        // A locked entry from another season is not shown in this list.
        if (DiaryData["groupid"] == m_seasonNumber)
        {
            CreateButton(DiaryData, m_lockImage);
        }
    }

    private void CreateButton(Dictionary<string, string> DiaryData, Texture2D image)
    {
        GameObject storyButton = Instantiate(m_button);
        storyButton.GetComponent<UIStoryValues>().UseValues(DiaryData, image);
        storyButton.transform.SetParent(m_panel.transform, false);
        storyButton.SetActive(true);
        // Index 0 puts each new button first, so buttons appear in reverse order of creation and
        // the locked button, created last, is on top.
        storyButton.transform.SetSiblingIndex(0);
    }

    private void CreateUpdateButton()
    {
        GameObject updateButton = Instantiate(m_updateButton);
        updateButton.transform.SetParent(m_panel.transform, false);
        updateButton.SetActive(true);
        updateButton.transform.SetSiblingIndex(0);
        m_updatePlaceHolder = updateButton;
    }

    private void CreateNextMonthButton()
    {
        GameObject nextMonthButton = Instantiate(m_nextMonthButton);
        nextMonthButton.transform.SetParent(m_panel.transform, false);
        nextMonthButton.SetActive(true);
        nextMonthButton.transform.SetSiblingIndex(0);
    }

    public void OnClickNextMonth()
    {
        Service.Get<SoundService>().PlayOneShot("snd_changecalendar", 1.0f, 1.0f, 128);
        // Rebuilds the list for the next season, so "3" becomes 4; the stored string always parses
        // because Init set it from an int.
        Init(int.Parse(m_seasonNumber) + 1);
    }

    public void CheckForUpdate()
    {
        List<string> list_diary = new List<string>();
    }

    private void UpdateCallback(object[] param)
    {
        CreateStoryList();
    }
    
    /// <summary>
    /// Same rule as DLCDownloader.GetFilename: the text after the last slash, or "ERROR" when there
    /// is no slash.
    /// </summary>
    public string GetFilename(string url)
    {
        string filename = string.Empty;
        if (url.Contains("/"))
        {
            int index = url.LastIndexOf("/");
            for (int i = index + 1; i < url.Length; i++)
            {
                filename += url[i];
            }
        }
        else
        {
            filename = "ERROR";
        }
        return filename;
    }

    private void LockAnimationCallback(object[] param)
    {
        Service.Get<PopupService>().FadeOut(0.5f);
        m_lockAnimationCanvas.SetActive(false);
    }

    public bool isFileExisting(List<string> urlList)
    {
        // True when each URL is empty or its file exists in persistentDataPath; an empty list also
        // gives true.
        return urlList.All(url => string.IsNullOrEmpty(url) || System.IO.File.Exists(Application.persistentDataPath + "/" + GetFilename(url)));
    }

    public void HomeClicked()
    {
        if (!UniversalController.m_UniversalGameController.m_isTransitioning)
        {
            Service.Get<SoundService>().PlayOneShot("snd_backto", 1.0f, 1.0f, 128);
            UniversalController.m_UniversalGameController.StoryListAnimationBoolSet(true, UniversalController.StoryListToDo.BackHome);
            // The flag is set after the outro starts, so repeated clicks do nothing until the flag
            // is cleared.
            UniversalController.m_UniversalGameController.m_isTransitioning = true;
        }
    }

    /// <summary>
    /// Returns to season selection without an animation: it hides the footer's child images, shows
    /// and initialises the season selector, then deactivates this object.
    /// </summary>
    public void ForceBackHome()
    {
        Debug.LogError("LOL");
        m_footerCanvas.GetComponent<UIFooterScript>().ToggleChildImages(false);
        m_DiarySelectSeasonCanvas.SetActive(true);
        m_DiarySelectSeasonCanvas.GetComponent<UISelectSeason>().Init();
        this.gameObject.SetActive(false);
    }
}
