/*
 * Builds and manages the scrolling list of thread panels for one forum section, driven by
 * UIScrollTab. Init must run first: it creates the panel list, measures the canvas and hooks the
 * scroll listener. Pulling the list down far enough asks UIScrollTab for newer threads, and the
 * add-threads button coming near the canvas asks for older ones. The answers come back through
 * AddBoxes, which inserts or appends panels and clears the busy flags, while m_lastPanelUsed holds
 * the sibling index where the next appended panel goes.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using JsonFx.Json;

public class ThreadPanelInstantiator : MonoBehaviour
{
    [SerializeField] private GameObject TopScaledObject;
    [SerializeField] private GameObject ThreadPanel;
    [SerializeField] private GameObject m_AddThreadsButton;
    [SerializeField] private ScrollRect m_scrollView;
    [SerializeField] private Text m_refreshText;
    [SerializeField] private Text m_timeText;
    [SerializeField] private InfiniteRotation m_MoreLoadingImage;
    [SerializeField] private GameObject m_mainCanvas;
    [SerializeField] private UIScrollTab m_uiScrollTab;

    /// <summary>
    /// Every panel created here is tracked so ClearThreads can destroy it.
    /// </summary>
    private List<GameObject> AddedThreadPanels;
    private ScrollRect ScrollView;
    private float m_boxHeight;
    private float m_startPos;
    private float m_xPos;
    private GameObject InstantiateButton;
    /// <summary>
    /// Next sibling index for appended panels; Init sets it to 1.
    /// </summary>
    private int m_lastPanelUsed;
    private int m_id;


    private Bounds m_CanvasBounds;
    private bool m_canCallMore;
    private bool m_canCallUpdate;
    /// <summary>
    /// Set here when a "more" request goes out and cleared by UIScrollTab when the answer arrives,
    /// success or not, so one such request is pending at a time.
    /// </summary>
    public bool m_gettingMoreThreads;
    public bool m_refreshingThreads;
    /// <summary>
    /// Once true, Update makes no further "more" requests; set by DestroyAddThreadButton.
    /// </summary>
    public bool m_lastthread;
    // Use this for initialization
    public void Init(int id)
    {

        m_id = id;

        RectTransform wantedRectTransform = m_mainCanvas.GetComponent<RectTransform>();
        // Bounds in the canvas's own space, which Update uses to judge how close the add-threads
        // button has come.
        m_CanvasBounds = new Bounds(wantedRectTransform.transform.InverseTransformVector(wantedRectTransform.anchoredPosition), wantedRectTransform.sizeDelta);
        
        AddedThreadPanels = new List<GameObject>();
        m_lastPanelUsed = 1;
        m_refreshingThreads = false;
        m_lastthread = false;
        m_canCallMore = false;
        m_canCallUpdate = false;

        ScrollView = transform.parent.GetComponent<ScrollRect>();
        // Every scroll movement re-runs TopReference to update the pull-to-refresh indicator.
        ScrollView.onValueChanged.AddListener(delegate { TopReference(); });
        TopScaledObject.GetComponent<InfiniteRotation>().enabled = false;
        m_MoreLoadingImage.enabled = false;
    }

    void Update()
    {
        // Shows the time since the last fetch, from the Unix-seconds value UIScrollTab stores
        // under the key id + "_cachetime"; an unset key reads as 0.
        m_timeText.text = Utilities.FormattedTimeSince(PlayerPrefs.GetInt(m_id + "_cachetime"), false);
        // A "more" request fires only after a first page has arrived, while the list is not
        // exhausted and none is pending, once the button is within about 3.16 units of the canvas
        // bounds (squared distance under 10).
        if (m_canCallMore && !m_lastthread && !m_gettingMoreThreads && m_CanvasBounds.SqrDistance(m_AddThreadsButton.transform.position) < 10f)
        {
            m_uiScrollTab.CallMoreThread();
            m_MoreLoadingImage.enabled = true;
            m_gettingMoreThreads = true;
        }
    }

    private void TopReference()
    {
        // The pull scale is the downward offset divided by 100, clamped to 1..3: an offset of -250
        // gives 2.5, and -400 gives 3.
        float pullScale = Mathf.Clamp(-GetComponent<RectTransform>().anchoredPosition.y / 100, 1, 3);
        TopScaledObject.GetComponent<RectTransform>().localScale = new Vector2(pullScale, pullScale);
        // A refresh fires only at full scale 3 and only when armed; arming needs the scale back at
        // 1 with no refresh running, so one pull gives at most one refresh.
        if (m_canCallUpdate)
        {
            if (TopScaledObject.GetComponent<RectTransform>().localScale.x == 3 && !m_refreshingThreads)
            {
                m_refreshText.text = "正在刷新";
                TopScaledObject.GetComponent<InfiniteRotation>().enabled = true;
                m_scrollView.GetComponent<UIScrollTab>().CallUpdateThread();
                m_refreshingThreads = true;
                m_canCallUpdate = false;
            }
        }
        if (TopScaledObject.GetComponent<RectTransform>().localScale.x == 1 && !m_refreshingThreads)
        {
            m_refreshText.text = "下拉刷新";
            m_canCallUpdate = true;
        }


    }

    public void AddBoxes(MThreadData currentData, bool isrefreshing)
    {
        // Appended pages continue at m_lastPanelUsed, while refreshed ones start at index 1, in
        // front of the existing panels.
        int start = 0;
        m_canCallMore = true;
        if (!isrefreshing)
        {
            start = m_lastPanelUsed;
        }
        else
            start = 1;
        // Example: m_lastPanelUsed 1 and 20 threads fill indices 1..20 and leave it at 21; a
        // refresh of 3 then fills 1..3, and the counter grows by 4 to 25.
        int numberPanels = currentData.thread_data.Count + start;


        if (numberPanels > 0)
        {
            for (int i = start; i < numberPanels; i++)
            {
                GameObject currentThreadPanel = Instantiate(ThreadPanel, Vector2.zero, Quaternion.identity);
                currentThreadPanel.transform.SetParent(this.transform, false);

                currentThreadPanel.SetActive(true);
                JsonThreadDataDecoder currentThreadData = currentData.thread_data[i - start];
                currentThreadPanel.GetComponent<ThreadButtonHandler>().Init(currentThreadData.tid, currentThreadData.image, currentThreadData.subject,currentThreadData.message, currentThreadData.views.ToString());

                currentThreadPanel.transform.SetSiblingIndex(i);
                // The add-threads button is pushed back to the end after each insert so it stays
                // below all panels.
                m_AddThreadsButton.transform.SetAsLastSibling();

                AddedThreadPanels.Add(currentThreadPanel);

            }
        }
        if (!isrefreshing)
            m_lastPanelUsed = numberPanels;
        else
            m_lastPanelUsed += numberPanels;

        // A page shorter than GameConstants.thread_Limit means no older threads remain, so the
        // button goes; refresh answers never decide this.
        if (currentData.thread_data.Count < GameConstants.thread_Limit && !m_refreshingThreads)
            DestroyAddThreadButton();
        // A refresh answer stops the spinner and clears m_refreshingThreads, which lets
        // TopReference arm again.
        if (m_refreshingThreads)
        {
            m_refreshingThreads = false;
            TopScaledObject.GetComponent<InfiniteRotation>().enabled = false;
            m_refreshText.text = "刷新完成";
        }
        if (EnterScreen.m_isGettingThreads)
        {
            EnterScreen.m_isGettingThreads = false;
        }

    }

    public void ClearThreads()
    {
        foreach (GameObject obj in AddedThreadPanels)
        {
            Destroy(obj);
            // The counter drops to 0 only if at least one panel was tracked.
            m_lastPanelUsed = 0;
        }
        AddedThreadPanels.Clear();
    }
    public void DestroyAddThreadButton()
    {
        m_lastthread = true;
        // The button is hidden, not destroyed; with m_lastthread set, Update stops asking for
        // more.
        m_AddThreadsButton.SetActive(false);

    }
    public void RefreshThreads(MThreadData currentData)
    {
        // Panels are created from m_lastPanelUsed onward and added to AddedThreadPanels, so
        // ClearThreads removes them.
        int numberPanels = currentData.thread_data.Count + m_lastPanelUsed;


        // These panels get no explicit sibling index, so they follow the existing children;
        // thread_data is indexed from 0 by subtracting m_lastPanelUsed, and each pass moves the
        // add-threads button to sibling index 1.
        for (int i = m_lastPanelUsed; i < numberPanels; i++)
        {
            GameObject currentThreadPanel = Instantiate(ThreadPanel, new Vector2(m_xPos, m_startPos), Quaternion.identity);

            currentThreadPanel.transform.SetParent(this.transform, false);
            currentThreadPanel.SetActive(true);

            JsonThreadDataDecoder currentThreadData = currentData.thread_data[i - m_lastPanelUsed];
            currentThreadPanel.GetComponent<ThreadButtonHandler>().Init(currentThreadData.tid, currentThreadData.image, currentThreadData.subject, currentThreadData.message, currentThreadData.views.ToString());

            m_AddThreadsButton.transform.SetSiblingIndex(1);
            AddedThreadPanels.Add(currentThreadPanel);
        }
        m_lastPanelUsed = numberPanels;
        if (EnterScreen.m_isGettingThreads)
        {
            EnterScreen.m_isGettingThreads = false;
        }

    }
}
