/*
 * Renders one diary entry into a scrolling panel and handles navigation from it. Init loads the
 * entry row by id, recolours the page from a palette index, clears the panel and walks the parsed
 * BBCode message. CrawlBBCodeObj buffers plain text and flushes it as a text block before each
 * image, link, question or choice. A choice's follow-up is rendered by running FormatDocument on
 * that choice's field. Navigation either raises the shared transition flag and records the action
 * for DoAction, or spends a key and runs the lock animation, whose callback calls Init with the
 * next id.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ObriTro;
using System;
using UnityEngine.UI;

public class UIWholeStory : MonoBehaviour
{
    [SerializeField] GameObject m_claimObject;
    [SerializeField] GameObject m_diaryCalendarCanvas;

    [SerializeField] Text m_subject;
    [SerializeField] RectTransform m_messagePanel;
    [SerializeField] Text m_textTemplate;
    [SerializeField] Image m_imageTemplate;
    [SerializeField] GameObject m_choicesPanel;
    [SerializeField] Toggle m_toggleTemplate;
    [SerializeField] GameObject m_linkTemplate;
    [SerializeField] Image m_nextButton;
    [SerializeField] Image m_nextSeasonTab;

    [SerializeField] GameObject m_footerObject;

    [SerializeField] GameObject m_questionTemplate;

    [SerializeField] Image m_leftBorder;
    [SerializeField] Image m_dateImage;
    [SerializeField] Image m_dividerImage;

    [SerializeField] GameObject m_lockAnimationCanvas;

    [SerializeField] Text m_monthText;
    [SerializeField] Text m_dateText;

    [SerializeField] Button m_previousButton;
    [SerializeField] Button m_nextTab;

    /// <summary>
    /// Init resets this to 5 for every entry; an fps tag replaces it for the rest of that entry's
    /// parse.
    /// </summary>
    float framePerSeconds;
    float time;

    /// <summary>
    /// Set by each parsed next tag, so the last next tag in the entry and its follow-ups decides
    /// where NextEntry goes.
    /// </summary>
    int m_nextDID;
    /// <summary>
    /// Only written when the current entry has an earlier unlocked id in its group; otherwise it
    /// keeps the value from an earlier page.
    /// </summary>
    int m_previousDID;
    int m_did;
    /// <summary>
    /// Index into GameConstants.GAME_COLORS; the forward step in AddtoColorIndex cycles it through
    /// 0 to 4 within a group and restarts at 0 for a new group.
    /// </summary>
    int m_ColorIndex;

    [SerializeField] Image m_confirmButton;

    /// <summary>
    /// Plain text collected from text nodes and not yet placed on the panel; FormatDocument flushes
    /// what remains at its end, so it is empty between documents.
    /// </summary>
    string m_dealingText = string.Empty;
    string m_groupid;
    /// <summary>
    /// Attachment names from the current row split on single spaces; AddImageFromAttach needs it
    /// non-null, and NextEntry and ForceNextEntry overwrite it with the next entry's list for the
    /// file check.
    /// </summary>
    List<string> m_images;
    /// <summary>
    /// The three choice fields in row order; position i matches the i-th toggle added to
    /// m_toggleList, which is how a saved or confirmed answer finds its follow-up text.
    /// </summary>
    List<string> m_choices;
    List<GameObject> m_toggleList;
    [SerializeField] GameObject m_animatedSpriteTemplate;

    /// <summary>
    /// Becomes true when the first q or c tag creates the choices panel, so later tags reuse it;
    /// Init does not reset it, so the page-leaving methods below set it back to false.
    /// </summary>
    public bool m_isChoicesActive = false;

    /// <summary>
    /// First child of the created choices panel, used as the confirm control: hidden once an answer
    /// exists, otherwise moved last after each new choice.
    /// </summary>
    GameObject m_confirmButtonHolder;
    GameObject m_choicesPanelHolder;
    GameObject m_nextButtonHolder;

    /// <summary>
    /// Group id of the next entry, set only when a next tag points into a different group;
    /// ForceOpenNextSeason opens that group.
    /// </summary>
    int m_NextSeasonID = 1;

    /// <summary>
    /// Init clears this and OnClickConfirm sets it before parsing the chosen follow-up, so a next
    /// tag saves a locked id only after a fresh confirmation, not when a saved answer is replayed.
    /// </summary>
    bool m_fromConfirmButton = false;

    Color m_myColor;

    /// <summary>
    /// Requires a diary row with groupid, subject, attachment, dateofentry, message and choice1 to
    /// choice3 keys, since each is indexed directly and a missing key throws; colorInt must be a
    /// valid palette index.
    /// </summary>
    public void Init(int did, int colorInt)
    {
        ObriTro.Service.Get<SoundService>().PlayOneShot("snd_pageswoosh", 0.5f);
        UniversalController.m_UniversalGameController.StoryAnimationBoolSet(false);

        framePerSeconds = 5f;
        m_ColorIndex = colorInt;

        // Palette entries are concatenated after a '#', so they are stored as bare hex digits.
        ColorUtility.TryParseHtmlString("#" + GameConstants.GAME_COLORS[m_ColorIndex], out m_myColor);

        //Change Colors
        m_dividerImage.color = m_myColor;
        m_dateImage.color = m_myColor;
        m_leftBorder.color = m_myColor;
        m_subject.color = m_myColor;
        m_confirmButton.color = m_myColor;
        m_nextButton.color = m_myColor;
        m_nextSeasonTab.color = m_myColor;

        //Show Ads
        if (GameUtility.GetGamePlayer().unlimitedKeys == 0)
        {
            // Interstitials are shown only when the player's unlimitedKeys value is 0.
            ObriTro.Service.Get<AdsScripts>().ShowInterstitials();
        }

        // Resets the panel position so each entry opens at the same offset, not where the previous
        // one was scrolled.
        m_messagePanel.anchoredPosition = new Vector2(4.5f, 0f);

        m_did = did;
        m_fromConfirmButton = false;

        //Turn off Templates and Panels
        m_textTemplate.gameObject.SetActive(false);
        m_imageTemplate.gameObject.SetActive(false);
        m_choicesPanel.gameObject.SetActive(false);
        m_toggleTemplate.gameObject.SetActive(false);

        //Destroy All childrens
        foreach (Transform child in m_messagePanel.transform)
        {
            // Destroy takes effect at the end of the frame, so the old children are removed after
            // the new blocks for this entry have been added.
            Destroy(child.gameObject);
        }

        //Grab SQL Data
        Dictionary<string, string> data = ObriTro.Service.Get<SqlText>().LoadDiaryData(did);
        // The attachment list is split on single spaces, so "a b" gives two names while doubled
        // spaces give empty entries.
        m_groupid = data["groupid"];
        m_subject.text = data["subject"];

        //Grab Images
        m_images = data["attachment"].Split(' ').ToList<string>();

        //Date
        string[] dates = data["dateofentry"].Split();

        // The month label is one fixed localized text and is not read from the entry date.
        m_monthText.text = ObriTro.Service.Get<LocalizationService>().GetLocalizedText("MONTH_TEXT");
        // dateofentry is split on whitespace and its second token is shown, e.g. "x 14" shows
        // "14"; a single-token value throws here.
        m_dateText.text = dates[1];

        //Check Date for Next and Previous
        m_nextTab.gameObject.SetActive(false);
        // Both controls start hidden; the next tab is shown only when a same-group next tag is
        // parsed, and the previous button only below.
        m_previousButton.gameObject.SetActive(false);

        Dictionary<string, object> tempUnlockedDID = GameUtility.GetGamePlayer().unlockedDID;

        //Determine if there is at least 1 locked entry
        if (tempUnlockedDID.ContainsKey(m_groupid))
        {
            // Unlocked ids are kept per group as strings in unlock order, e.g. ["10","11","12"]
            // with current id 11 gives index 1 and previous id 10; index 0 is the group's first
            // entry and gets no previous button.
            List<string> tempArray = (tempUnlockedDID [m_groupid] as IEnumerable<string>).Cast<string> ().ToList();
            // If this entry is missing from the list, IndexOf returns -1 and no previous entry is set.
            int tempIndex = tempArray.IndexOf(m_did.ToString());

            if (tempIndex > 0)
            {
                m_previousButton.gameObject.SetActive(true);
                m_previousDID = Int32.Parse(tempArray[tempIndex - 1]);
            }
        }

        // Toggles and choices are rebuilt per entry so toggle positions line up with choice1 to
        // choice3 of this row only.
        m_toggleList = new List<GameObject>();
        m_choices = new List<string>();
        m_choices.Add(data["choice1"]);
        m_choices.Add(data["choice2"]);
        m_choices.Add(data["choice3"]);

        // Parsing starts here and instantiates every block; choice follow-ups parsed later are
        // appended below it.
        BBCodeDocument doc = new BBCodeDocument(data["message"]);
        FormatDocument(doc);
    }

    /// <summary>
    /// Appends to the panel without clearing it, because it is also used for choice follow-ups
    /// after the main message has been laid out.
    /// </summary>
    private void FormatDocument(BBCodeDocument doc)
    {
        foreach (BBCodeObject obj in doc.childNodes)
        {
            CrawlBBCodeObj(obj);
        }

        if(m_dealingText != string.Empty)
        {
            AddText(m_dealingText);
            m_dealingText = string.Empty;
        }

        // Follow-up text is parsed after the next tag has already added its button, so the button
        // is moved back to the bottom.
        if(m_nextButtonHolder != null)
        {          
            m_nextButtonHolder.transform.SetAsLastSibling();
        }

    }

    /// <summary>
    /// Each block-producing tag flushes buffered text first, so text and blocks appear in document
    /// order; text nodes add to the buffer instead, and their bbcodechild placeholders recurse into
    /// inner nodes.
    /// </summary>
    private void CrawlBBCodeObj(BBCodeObject obj)
    {
        if (obj.tag == "attach")
        {
            if (m_dealingText != string.Empty)
            {
                AddText(m_dealingText);
                m_dealingText = string.Empty;
            }
            AddImageFromAttach(obj.content);
        }
        else if (obj.tag == "link")
        {
            if (m_dealingText != string.Empty)
            {
                AddText(m_dealingText);
                m_dealingText = string.Empty;
            }
            AddLink(obj.content);
        }
        else if (obj.tag == "fps")
        {
            if (m_dealingText != string.Empty)
            {
                AddText(m_dealingText);
                m_dealingText = string.Empty;
            }
            // Parsed in the invariant culture, so "2.5" reads the same on every device. It throws on
            // bad input.
            framePerSeconds = float.Parse(obj.content, System.Globalization.CultureInfo.InvariantCulture);
        }
        else if (obj.tag == "animated")
        {
            if (m_dealingText != string.Empty)
            {
                AddText(m_dealingText);
                m_dealingText = string.Empty;
            }
            AddImageFromSpriteSheet(obj.content);
        }
        else if (obj.tag == "q")
        {
            if (m_dealingText != string.Empty)
            {
                AddText(m_dealingText);
                m_dealingText = string.Empty;
            }
            AddQuestion(obj.content);
        }
        else if (obj.tag == "c")
        {
            if (m_dealingText != string.Empty)
            {
                AddText(m_dealingText);
                m_dealingText = string.Empty;
            }
            AddQuestionChoices(obj.content);
        }
        else if (obj.tag == "next")
        {
            // A non-numeric next value throws here before any button is added.
            m_nextDID = Int32.Parse(obj.content);

            //Save DIDs until next entries if before confirm button
            if (m_fromConfirmButton)
            {
                GameUtility.GetGamePlayer().SaveLockedDID(Int32.Parse(obj.content));
            }

            //Check if it has next                  
            Dictionary<string, string> Nextdata = ObriTro.Service.Get<SqlText>().LoadDiaryData(m_nextDID);

            // An empty row means the next entry is not present yet, so no button is added.
            if(Nextdata.Count != 0)
            {
                // A different group id means this is the last entry of its group: a season tab
                // replaces the next button, and the season is recorded as finished, e.g. group "3"
                // with lastFinishedSeason 2 calls FinishedSeason(3).
                if(Nextdata["groupid"] != m_groupid)
                {
                    m_NextSeasonID = Int32.Parse(Nextdata["groupid"]);
                    Debug.Log("m_NextSeasonID: " + m_NextSeasonID);

                    //Instantiate MakeNextSeason Button
                    GameObject TempObject = Instantiate(m_nextSeasonTab.gameObject);
                    TempObject.SetActive(true);
                    TempObject.transform.SetParent(m_messagePanel.transform, false);
                    TempObject.transform.SetAsLastSibling();
                    m_nextButtonHolder = TempObject;

                    Debug.Log("GameUtility.GetGamePlayer().lastFinishedSeason: " + GameUtility.GetGamePlayer().lastFinishedSeason + " m_groupid: " + Int32.Parse(m_groupid));
                    
                    if(GameUtility.GetGamePlayer().lastFinishedSeason < Int32.Parse(m_groupid))
                    {
                        GameUtility.GetGamePlayer().FinishedSeason(Int32.Parse(m_groupid));
                    }
                }
                else
                {
                    //Instantiate Next Button
                    GameObject TempObject = Instantiate(m_nextButton.gameObject);
                    TempObject.SetActive(true);
                    TempObject.transform.SetParent(m_messagePanel.transform, false);
                    TempObject.transform.SetAsLastSibling();
                    m_nextButtonHolder = TempObject;
                    m_nextTab.gameObject.SetActive(true);
                }
            }
        }
        else if (obj.tag == "end")
        {
            // The flag is set once, only while the current group is not yet recorded as finished.
            if (GameUtility.GetGamePlayer().lastFinishedSeason < Int32.Parse(m_groupid) && !GameUtility.GetGamePlayer().lastMessageShown)
            {

                GameUtility.GetGamePlayer().lastMessageShown = true;
            }
        }
        else if (obj.content != string.Empty)
        {
            // A p node starts a new line in the buffer before its content.
            if (obj.tag == "p")
            {
                m_dealingText += "\r\n";
            }

            string replace = obj.content;
            string tag = string.Empty;

            bool replacing = false;
            int curChild = 0;

            // Scans the content, buffering characters outside brackets; each bracketed name is
            // either a bbcodechild placeholder or written back literally, e.g. "Hi [bbcodechild]
            // and [x]" with one inner node buffers "Hi ", crawls the node, then buffers " and
            // [x]". Text after an unclosed '[' is not added.
            foreach (char r in replace)
            {
                if (!replacing)
                {
                    if (r == '[')
                    {
                        replacing = true;
                    }
                    else
                    {
                        m_dealingText += r;
                    }
                }
                else
                {

                    if (r == ']')
                    {
                        // Placeholders consume inner nodes in order; once they run out, further
                        // placeholders are written back as text.
                        if (tag == "bbcodechild" && obj.innerObject.Count > curChild)
                        {
                            CrawlBBCodeObj(obj.innerObject[curChild]);
                            curChild += 1;
                        }
                        else {
                            m_dealingText += "[" + tag + "]";
                        }
                        replacing = false;
                        tag = string.Empty;
                    }
                    else
                    {
                        tag += r;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns everything after the last slash, e.g. "a/b/c.png" gives "c.png" and a trailing slash
    /// gives an empty string; input without a slash returns "ERROR".
    /// </summary>
    public string GetFilename(string url)
    {
        string filename = string.Empty;

        if (url.Contains("/"))
        {
            int slashidx = url.LastIndexOf("/");

            for (int ctr = slashidx + 1; ctr < url.Length; ctr += 1)
            {
                filename += url[ctr];
            }
        }

        else {
            filename = "ERROR";
        }

        return filename;
    }

    void AddText(string text)
    {        
        GameObject newText = Instantiate(m_textTemplate.gameObject);
        // SetParent keeps world transform here, which changes local scale, so scale is reset to
        // one afterwards.
        newText.transform.SetParent(m_messagePanel.transform);
        newText.transform.localScale = Vector3.one;
        newText.GetComponent<Text>().text = text;
        newText.SetActive(true);
    }

    void AddLink(string text)
    {
        GameObject newText = Instantiate(m_linkTemplate.gameObject);
        newText.transform.SetParent(m_messagePanel.transform);
        newText.transform.localScale = Vector3.one;
        newText.GetComponent<UIUrlLinkScript>().Init(text);
        newText.SetActive(true);
    }

    /// <summary>
    /// Content must parse as an integer; anything else is ignored and no block is added.
    /// </summary>
    void AddImageFromAttach(string data)
    {
        int id = 0;

        if ((Int32.TryParse(data, out id)) && (m_images != null))
        {
            AddImage(id);
        }
    }

    void AddImage(int index)
    {
        Debug.LogError(index);
        GameObject newImage = Instantiate(m_imageTemplate.gameObject);

        newImage.transform.SetParent(m_messagePanel.transform);
        newImage.transform.localScale = Vector3.one;

        // The number selects an entry from the shared ImagesGetterScript list, not from m_images,
        // and an index outside that list throws.
        newImage.GetComponent<UIPopupThreadImageScript>().getimage(new object[] { ImagesGetterScript.m_ImagesGetterController.m_ImagesList[index] });

        newImage.SetActive(true);
    }

    void AddImageFromSpriteSheet(string data)
    {
        int id = 0;

        if ((Int32.TryParse(data, out id)) && (m_images != null))
        {
            AddAnimatedSprite(id);
        }
    }

    void AddAnimatedSprite(int index)
    {
    }

    /// <summary>
    /// Cycles the image through spriteList, wrapping back to the first sprite, e.g. at 5 fps each
    /// frame stays 0.2 seconds; it runs until a StopAllCoroutines call, and an empty list throws at
    /// the first sprite.
    /// </summary>
    IEnumerator Animate(List<Sprite> spriteList)
    {
        // The interval is read once, so an fps tag parsed later does not change an animation
        // already running.
        float secondsBeforeChanging = 1f / framePerSeconds;

        int i = 0;

        GameObject newAnimatedSprite = Instantiate(m_animatedSpriteTemplate.gameObject);

        newAnimatedSprite.transform.SetParent(m_messagePanel.transform);
        newAnimatedSprite.transform.localScale = Vector3.one;
        newAnimatedSprite.GetComponent<Image>().overrideSprite = spriteList[0];
        newAnimatedSprite.SetActive(true);

        while (true)
        {
            newAnimatedSprite.GetComponent<Image>().overrideSprite = spriteList[i];

            i++;

            if (i >= spriteList.Count)
            {
                i = 0;
            }

            yield return new WaitForSeconds(secondsBeforeChanging);
        }
    }

    /// <summary>
    /// Creates the shared choices panel on first use, then adds the choice under the most recent
    /// question plate.
    /// </summary>
    void AddQuestionChoices(string choice)
    {
        //Check if choices is active
        if (!m_isChoicesActive)
        {
            m_isChoicesActive = true;
            GameObject newChoicesPanel = Instantiate(m_choicesPanel.gameObject);
            newChoicesPanel.transform.SetParent(m_messagePanel.transform);
            newChoicesPanel.transform.localScale = Vector3.one;
            newChoicesPanel.SetActive(true);
            m_choicesPanelHolder = newChoicesPanel;
            m_confirmButtonHolder = newChoicesPanel.transform.GetChild(0).gameObject;
        }
        AddChoice(choice);
    }

    /// <summary>
    /// Plate of the latest q tag; each c tag attaches its toggle here until the next q tag replaces
    /// it.
    /// </summary>
    Transform m_CurrentQuestionPlate;

    void AddQuestion(string question)
    {
        if (!m_isChoicesActive)
        {
            m_isChoicesActive = true;
            GameObject newChoicesPanel = Instantiate(m_choicesPanel.gameObject);
            newChoicesPanel.transform.SetParent(m_messagePanel.transform);
            newChoicesPanel.transform.localScale = Vector3.one;
            newChoicesPanel.SetActive(true);
            m_choicesPanelHolder = newChoicesPanel;
            m_confirmButtonHolder = newChoicesPanel.transform.GetChild(0).gameObject;
        }

        {
            GameObject newQuestionPlate = Instantiate(m_questionTemplate.gameObject);
            // SetParent with false keeps local values, so no scale reset is needed here.
            newQuestionPlate.transform.SetParent(m_choicesPanelHolder.transform, false);
            newQuestionPlate.GetComponent<UIQuestionScript>().Init(question, m_myColor);
            m_CurrentQuestionPlate = newQuestionPlate.GetComponent<UIQuestionScript>().m_QuestionPlateTransform;
            newQuestionPlate.SetActive(true);
        }

    }

    /// <summary>
    /// The toggle's position in m_toggleList is its zero-based choice number across the whole page.
    /// </summary>
    void AddChoice(string choice)
    {
        {
            GameObject newChoiceToggle = Instantiate(m_toggleTemplate.gameObject);
            newChoiceToggle.transform.SetParent(m_CurrentQuestionPlate, false);
            newChoiceToggle.transform.localScale = Vector3.one;
            newChoiceToggle.GetComponent<Toggle>().isOn = false;
            newChoiceToggle.GetComponent<DiaryChoiceScript>().Init(choice, m_myColor);
            m_toggleList.Add(newChoiceToggle);
            newChoiceToggle.SetActive(true);

            //If choice is answered make it uninteractable
            if (GameUtility.GetGamePlayer().m_choiceAns.ContainsKey(m_did.ToString()))
            {
                // With a saved answer every toggle is locked; the toggle whose count equals the
                // saved index plus one is switched on and its follow-up parsed, e.g. saved 1 turns
                // on the second toggle and renders choice2. m_fromConfirmButton is false then, so
                // replayed next tags save nothing.
                newChoiceToggle.GetComponent<Toggle>().interactable = false;
                int id = (int)GameUtility.GetGamePlayer().m_choiceAns[m_did.ToString()];

                if (m_toggleList.Count == id + 1)
                {
                    newChoiceToggle.GetComponent<Toggle>().isOn = true;
                    BBCodeDocument doc = new BBCodeDocument(m_choices[id]);
                    FormatDocument(doc);
                }

                m_confirmButtonHolder.SetActive(false);
            }
            else {
                //Make sure confirm button stays at the bottom
                m_confirmButtonHolder.transform.SetAsLastSibling();
            }
        }
    }

    /// <summary>
    /// The first toggle found on wins: its index selects the follow-up, is saved as the answer for
    /// this entry and triggers a story list rebuild; then all toggles are locked and the confirm
    /// control hidden. With nothing selected only a sound plays.
    /// </summary>
    public void OnClickConfirm()
    {
        bool isSelected = false;
        for (int i = 0; i < m_toggleList.Count; i++)
        {
            if (m_toggleList[i].gameObject.GetComponent<Toggle>().isOn)
            {
                isSelected = true;

                // Must be set before FormatDocument so a next tag in the follow-up saves its id as
                // locked.
                m_fromConfirmButton = true;
                BBCodeDocument doc = new BBCodeDocument(m_choices[i]);
                FormatDocument(doc);
                GameUtility.GetGamePlayer().DIDAnswer(m_did.ToString(), i);
                m_claimObject.GetComponent<UIClaimScript>().CreateStoryList();
                ObriTro.Service.Get<SoundService>().PlayOneShot("snd_newstoryline", 1f, 1f);
                
                break;
            }
        }

        if (isSelected)
        {
            foreach (GameObject x in m_toggleList)
            {
                x.GetComponent<Toggle>().interactable = false;
            }
            m_confirmButtonHolder.SetActive(false);
        }

        if (!isSelected)
        {
            ObriTro.Service.Get<SoundService>().PlayOneShot("snd_noconfirm", 1f, 1f);
        }
    }

    /// <summary>
    /// Pending action set by OpenNextSeason and BackPressed and carried out by DoAction; it starts
    /// as DoNothing.
    /// </summary>
    WholeStoryToDo m_ToDoNext;

    public void DoAction()
    {
        switch (m_ToDoNext)
        {
            case WholeStoryToDo.DoNothing:
                break;
            case WholeStoryToDo.OpenNextSeason:
                ForceOpenNextSeason();
                break;
            case WholeStoryToDo.BackHome:
                ForceBackToStoryList();
                break;
        }
    }

    public void ForceOpenNextSeason()
    {

        ObriTro.Service.Get<SoundService>().PlayOneShot("snd_pageswoosh", 1f, 1f);
        m_isChoicesActive = false;

        m_footerObject.SetActive(true);
        UIFooterScript footer = m_footerObject.GetComponent<UIFooterScript>();
        // Footer Init runs before SeasonID is assigned, and the claim list is then initialised
        // with the next season's id.
        footer.Init();
        footer.SeasonID = m_NextSeasonID;
        footer.ToggleChildImages(true);

        m_claimObject.SetActive(true);
        Debug.Log("m_NextSeasonID: " + m_NextSeasonID);
        m_claimObject.GetComponent<UIClaimScript>().Init(m_NextSeasonID);

        gameObject.SetActive(false);
    }

    public void OpenNextSeason()
    {
        m_ToDoNext = WholeStoryToDo.OpenNextSeason;
        // The action is recorded even if a transition is already running; only the flag, animation
        // and sound are skipped then.
        if (!UniversalController.m_UniversalGameController.m_isTransitioning)
        {
            UniversalController.m_UniversalGameController.m_isTransitioning = true;
            UniversalController.m_UniversalGameController.StoryAnimationBoolSet(true);

            //Sfx Play Once
            ObriTro.Service.Get<SoundService>().PlayOneShot("snd_backto", 1f, 1f);
        }
    }

    enum WholeStoryToDo
    {
        DoNothing,
        OpenNextSeason,
        BackHome,
    }

    /// <summary>
    /// Locked path applies only when lockedDID is non-zero and equals the next id: it needs a key
    /// or unlimited keys, spends the key and resets the timer. Otherwise it starts a page-flip
    /// transition if none is running.
    /// </summary>
    public void NextEntry()
    {
        //Check if next entry is locked
        if (GameUtility.GetGamePlayer().lockedDID != 0 && GameUtility.GetGamePlayer().lockedDID == m_nextDID)
        {
            //Check if there is Enough Keys
            if (GameUtility.GetGamePlayer().numofKeys > 0 || GameUtility.GetGamePlayer().unlimitedKeys == 1)
            {
                Dictionary<string, string> tempDIDDATA = ObriTro.Service.Get<SqlText>().LoadDiaryData(m_nextDID);
                // An empty row for the next id shows the update popup and spends no key, though
                // the story list is still rebuilt.
                if (tempDIDDATA.Count == 0)
                {
                    UpdateNeededPopup();
                }
                else
                {
                    m_images = tempDIDDATA["attachment"].Split(' ').ToList<string>();

                    // Files present: DLCCallback runs at once with no arguments, so the lock
                    // animation is told the download is over; otherwise the downloader calls it
                    // when done.
                    if (m_claimObject.GetComponent<UIClaimScript>().isFileExisting(m_images))
                    {
                        //Do lock animation then get to next if file exist
                        m_lockAnimationCanvas.SetActive(true);
                        // The colour index advances before the lock animation so the later Init
                        // from LockAnimationCallback uses the new colour.
                        AddtoColorIndex();
                        m_lockAnimationCanvas.GetComponent<LockAnimationScript>().Init(LockAnimationCallback);
                        DLCCallback();
                    }
                    else
                    {
                        //Do lock animation then get to next if downloaded
                        m_lockAnimationCanvas.SetActive(true);
                        AddtoColorIndex();
                        m_lockAnimationCanvas.GetComponent<LockAnimationScript>().Init(LockAnimationCallback);
                        ObriTro.Service.Get<PopupService>().DLCDownloader(m_images, DLCCallback);
                    }

                    m_footerObject.GetComponent<UIFooterScript>().UseKey(m_nextDID.ToString());

                    UniversalTimeController.m_TimeController.ForceResetTime();
                }
                //Update List
                m_claimObject.GetComponent<UIClaimScript>().CreateStoryList();
            }
            else
            {
                ObriTro.Service.Get<SoundService>().PlayOneShot("snd_choiceselected", 1f, 1f);
                ObriTro.Service.Get<PopupService>().BuyKeyPopup();
            }
        }
        else
        {
            if (!UniversalController.m_UniversalGameController.m_isTransitioning)
            {
                ObriTro.Service.Get<SoundService>().PlayOneShot("snd_pageflip", 1f, 1f);
                UniversalController.m_UniversalGameController.SetNextPreviousStoryEntryBool(true);
                UniversalController.m_UniversalGameController.m_isTransitioning = true;
            }
        }
    }

    /// <summary>
    /// Skips the key and lock checks; a missing next row throws here because its attachment key is
    /// indexed directly.
    /// </summary>
    public void ForceNextEntry()
    {
        //Force goes straight to next entry without keys and backgroud lock animations
        Dictionary<string, string> nextData = ObriTro.Service.Get<SqlText>().LoadDiaryData(m_nextDID);
        m_images = nextData["attachment"].Split(' ').ToList<string>();

        AddtoColorIndex();

        // When files are present the callback is called directly, which hides the lock canvas and
        // calls Init on the next entry.
        if (m_claimObject.GetComponent<UIClaimScript>().isFileExisting(m_images))
        {
            LockAnimationCallback();
        }
        else {
            ObriTro.Service.Get<PopupService>().DLCDownloader(m_images, DLCCallback);
        }

        m_claimObject.GetComponent<UIClaimScript>().CreateStoryList();
    }

    /// <summary>
    /// Shows a popup built from three localized texts.
    /// </summary>
    void ConnectionError()
    { //if you dont have connection to the net and random images download
        string errorTitle = ObriTro.Service.Get<LocalizationService>().GetLocalizedText("NETWORK_ERROR");
        string errorDesc = ObriTro.Service.Get<LocalizationService>().GetLocalizedText("NETWORK_DESC");
        string errorButton = ObriTro.Service.Get<LocalizationService>().GetLocalizedText("OK_BUTTON");

        ObriTro.Service.Get<PopupService>().ShowErrorPopup(
            errorTitle,
            errorDesc,
            errorButton
        );
    }

    public void PreviousEntry()
    {
        if (!UniversalController.m_UniversalGameController.m_isTransitioning)
        {
            ObriTro.Service.Get<SoundService>().PlayOneShot("snd_pageflip", 1f, 1f);
            UniversalController.m_UniversalGameController.SetNextPreviousStoryEntryBool(false);
            UniversalController.m_UniversalGameController.m_isTransitioning = true;
        }
    }

    /// <summary>
    /// Chooses the previous entry's colour index, initialises the claim list for its group and
    /// calls Init on it.
    /// </summary>
    public void ForcePreviousEntry()
    {
        m_isChoicesActive = false;

        Dictionary<string, string> prevData = ObriTro.Service.Get<SqlText>().LoadDiaryData(m_previousDID);
        int seasonId = Int32.Parse (prevData ["groupid"]);

        m_claimObject.GetComponent<UIClaimScript>().Init(seasonId);

        if(Convert.ToInt32(m_groupid) == seasonId)
        {
            // Same group steps back one, wrapping from 0 to the last palette index, e.g. 3 becomes
            // 2.
            m_ColorIndex = (m_ColorIndex == 0) ? GameConstants.GAME_COLORS.Length - 1 : (m_ColorIndex -= 1);
        }
        else
        {
            //Get first did id of groupid attribute
            int tempDID = ObriTro.Service.Get<SqlText>().GetSeasonFirstDID(seasonId.ToString());

            Dictionary<string, object> tempUnlockedDId = GameUtility.GetGamePlayer().unlockedDID;
            if (tempUnlockedDId.ContainsKey(seasonId.ToString()))
            {
                List<string> tempArray = (tempUnlockedDId [seasonId.ToString()] as IEnumerable<string>).Cast<string> ().ToList();
                // A new group's colours start at 0 and advance by one per entry in a cycle of
                // five, so its last unlocked entry has (count - 1) mod 5, written as (count + 4) %
                // 5, e.g. 3 entries give 2; if the group is not in unlockedDID the index is
                // unchanged.
                m_ColorIndex = (tempArray.Count + 4) % 5;
            }
        }

        // Stops coroutines from the current page before Init destroys its blocks.
        StopAllCoroutines();
        Init(m_previousDID, m_ColorIndex);
    }

    /// <summary>
    /// Arguments are ignored; it hides the lock canvas and calls Init on the next entry with the
    /// colour index already advanced.
    /// </summary>
    void LockAnimationCallback(params object[] param)
    {
        m_lockAnimationCanvas.SetActive(false);
        m_isChoicesActive = false;

        Dictionary<string, string> nextData = ObriTro.Service.Get<SqlText>().LoadDiaryData(m_nextDID);
        int seasonId = Int32.Parse(nextData["groupid"]);
        m_claimObject.GetComponent<UIClaimScript>().Init(seasonId);

        StopAllCoroutines();
        Init(m_nextDID, m_ColorIndex);
    }

    void AddtoColorIndex()
    {
        Dictionary<string, string> nextData = ObriTro.Service.Get<SqlText>().LoadDiaryData(m_nextDID);
        int seasonId = Int32.Parse(nextData["groupid"]);
        // Same group steps forward with a wrap after 4, e.g. 4 becomes 0; a different group
        // restarts at 0.
        if (Convert.ToInt32(m_groupid) == seasonId)
        {
            if (m_ColorIndex < 4)
            {
                m_ColorIndex += 1;
            }
            else
            {
                m_ColorIndex = 0;
            }
        }
        else
        {
            m_ColorIndex = 0;
        }
    }

    void DLCCallback(params object[] param)
    {
        // Any argument signals a failed download, which ends the lock animation and hides its
        // canvas; no arguments mean the files are ready.
        if (param.Count() > 0)
        {
            m_lockAnimationCanvas.GetComponent<LockAnimationScript>().LostConnection();
            m_lockAnimationCanvas.SetActive(false);
        }
        else {
            m_lockAnimationCanvas.GetComponent<LockAnimationScript>().DLCOver();
        }
    }

    /// <summary>
    /// Uses fixed English strings rather than localized texts.
    /// </summary>
    void UpdateNeededPopup()
    {
        ObriTro.Service.Get<PopupService>().ShowErrorPopup(
            "Update Needed",
            "Please wait for our next update.",
            "Okay"
        );
    }

    /// <summary>
    /// Refreshes the footer key count; the params signature matches the callback form used for
    /// other popup callbacks.
    /// </summary>
    void UpdateKeys(params object[] param)
    {
        m_footerObject.GetComponent<UIFooterScript>().UpdateKeys();
    }

    /// <summary>
    /// Unlike ForceOpenNextSeason, the claim list is shown without being initialised, so it keeps
    /// its current season.
    /// </summary>
    public void ForceBackToStoryList()
    {
        ObriTro.Service.Get<SoundService>().PlayOneShot("snd_pageswoosh", 1f, 1f);
        m_isChoicesActive = false;

        m_footerObject.SetActive(true);
        gameObject.SetActive(false);
        m_footerObject.GetComponent<UIFooterScript>().Init();
        m_footerObject.GetComponent<UIFooterScript>().ToggleChildImages(true);

        m_claimObject.SetActive(true);
    }

    /// <summary>
    /// Same pattern as OpenNextSeason: the action is always recorded, and the transition starts
    /// only if none is running.
    /// </summary>
    public void BackPressed()
    {
        m_ToDoNext = WholeStoryToDo.BackHome;
        if (!UniversalController.m_UniversalGameController.m_isTransitioning)
        {
            UniversalController.m_UniversalGameController.m_isTransitioning = true;
            UniversalController.m_UniversalGameController.StoryAnimationBoolSet(true);

            //Sfx Play Once
            ObriTro.Service.Get<SoundService>().PlayOneShot("snd_backto", 1f, 1f);
        }
    }

    /// <summary>
    /// Leaves at once without the transition flag, and hides the footer instead of showing it.
    /// </summary>
    public void CalendarPressed()
    {
        ObriTro.Service.Get<PopupService>().FadeOut(0.5f);


        m_isChoicesActive = false;

        m_footerObject.SetActive(false);
        gameObject.SetActive(false);

        m_diaryCalendarCanvas.SetActive(true);
    }
}
