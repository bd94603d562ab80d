/*
 * Runs the thread tab for one forum section: a loading panel until the first page arrives, then
 * the thread list, or a retry panel on failure. It sends three kinds of request through
 * ServerService: the first page, threads relative to m_lastThreadTID, and threads relative to
 * m_firstThreadTID. Each answer is passed to ThreadPanelInstantiator. Init must come before
 * onTabEnter, which fetches the first page only once per instance, and each fetch time is saved to
 * PlayerPrefs for the instantiator's time text.
 */
using UnityEngine;
using UnityEngine.UI;
using JsonFx.Json;
using ObriTro;

public class UIScrollTab : MonoBehaviour
{
    [SerializeField] private GameObject m_ThreadWholePanel;
    [SerializeField] private GameObject m_RefreshPanel;
    [SerializeField] private GameObject m_LoadingPanel;
    [SerializeField] private GameObject m_RetryPanel;
    [SerializeField] private Image m_LoadingPanelImage;
    [SerializeField] private Text m_LoadingPanelText;
    [SerializeField] private ForumListHandler m_ForumInstantiator;
    [SerializeField] private ThreadPanelInstantiator m_threadInstantiator;
    [SerializeField] private InfiniteRotation m_moreThreadButton;
    [SerializeField] private UITabPinnedPostHandler m_pinnedPostScroller;

    private double m_decodedDataExp;
    private int m_lastThreadTID;
    private int m_firstThreadTID;
    private int m_numberOfChild;
    private int m_id;
    /// <summary>
    /// Last decoded answer, overwritten by every successful request.
    /// </summary>
    private MThreadData m_jsonDD;
    private bool m_calledGetThread;
    private bool m_isInitialized;
    // Use this for initialization
    public void Init(int id)
    {

        m_ThreadWholePanel.SetActive(false);
        m_RefreshPanel.SetActive(false);
        m_LoadingPanel.SetActive(true);
        m_RetryPanel.SetActive(false);
        m_isInitialized = true;
        m_lastThreadTID = 0;
        m_firstThreadTID = 0;
        m_id = id;
        m_threadInstantiator.Init(m_id);




    }

    public void onTabEnter()
    {
        // Entering before Init fetches nothing and leaves m_calledGetThread false, so a later
        // entry still fetches.
        if (m_isInitialized && !m_calledGetThread)
        {
            CallThreadService();
            m_calledGetThread = true;
        }
    }
    private void enableThreads()
    {
        m_ThreadWholePanel.SetActive(true);
        m_RefreshPanel.SetActive(true);
        m_LoadingPanel.SetActive(false);
        m_RetryPanel.SetActive(false);
    }
    private void CallThreadService()
    {
        ServerService serv = Service.Get<ServerService>();
        serv.GetThread(0, m_id, getRequestedThread);
    }
    public void CallMoreThread()
    {
        ServerService serv = Service.Get<ServerService>();
        // Asks for threads relative to the last tid of the lists received so far; m_lastThreadTID
        // stays 0 until a non-empty first page has arrived.
        serv.GetMoreThread(m_id, m_lastThreadTID, 0, getRequestedMoreThread);
    }
    public void CallUpdateThread()
    {
        ServerService serv = Service.Get<ServerService>();
        // Asks for threads relative to the first tid received, which a non-empty refresh answer
        // moves forward.
        serv.GetUpdateThread(m_id, m_firstThreadTID, 0, getUpdateThread);
    }

    private void getRequestedThread(object[] param)
    {
        HttpResponse response = param[0] as HttpResponse;
        if (response.IsSuccess())
        {
            m_jsonDD = JsonReader.Deserialize<MThreadData>(response.GetDecodedResponse());
            // A non-empty first page records its first and last tids for the later refresh and
            // "more" requests, then shows the list; an empty one keeps the loading panel up as an
            // empty-section message with its spinner image hidden.
            if (m_jsonDD.thread_data.Count > 0)
            {
                m_firstThreadTID = m_jsonDD.thread_data[0].tid;
                m_lastThreadTID = m_jsonDD.thread_data[m_jsonDD.thread_data.Count - 1].tid;
                
                m_threadInstantiator.AddBoxes(m_jsonDD, false);
                SaveTimeToPlayerPrefs(m_id + "_cachetime");

                enableThreads();
                // Missing or empty pinned data hides the pinned carousel; otherwise the carousel
                // is rebuilt from it.
                if (m_jsonDD.pinned_data == null || m_jsonDD.pinned_data.Count == 0)
                {
                    m_pinnedPostScroller.gameObject.SetActive(false);
                }
                else
                {
                    m_pinnedPostScroller.Init(m_jsonDD.pinned_data);
                }
            }
            else
            {
                m_threadInstantiator.DestroyAddThreadButton();
                m_LoadingPanelText.text = "本板块暂无帖子";
                m_LoadingPanelImage.gameObject.SetActive(false);
            }
        }
        else
        {
            // A failure swaps the loading panel for the retry panel; OnRetryClicked reverses this
            // and asks again.
            m_LoadingPanel.SetActive(false);
            m_RetryPanel.SetActive(true);
        }
    }
    private void getUpdateThread(object[] param)
    {
        HttpResponse response = param[0] as HttpResponse;
        if (response.IsSuccess())
        {
            m_jsonDD = JsonReader.Deserialize<MThreadData>(response.GetDecodedResponse());
            // The first tid moves only when the refresh returned threads (the last stays: "more" goes on
            // below the list), but the panels are rebuilt either way.
            if (m_jsonDD.thread_data.Count > 0)
            {
                m_firstThreadTID = m_jsonDD.thread_data[0].tid;
            }
            SaveTimeToPlayerPrefs(m_id + "_cachetime");
            if (m_jsonDD.pinned_data == null || m_jsonDD.pinned_data.Count == 0)
            {
                m_pinnedPostScroller.gameObject.SetActive(false);
            }
            else
            {
                m_pinnedPostScroller.Init(m_jsonDD.pinned_data);
            }
            m_threadInstantiator.AddBoxes(m_jsonDD, true);
        }

    }
    private void SaveTimeToPlayerPrefs(string filename)
    {
        // Unix time in whole seconds, cast to int, is stored under the given key, and
        // ThreadPanelInstantiator.Update reads it back for its time text.
        System.TimeSpan diff = System.DateTime.UtcNow - new System.DateTime(1970, 1, 1);
        int timestamp = (int)diff.TotalSeconds;
        PlayerPrefs.SetInt(filename, timestamp);
    }

    private void getRequestedMoreThread(object[] param)
    {
        HttpResponse response = param[0] as HttpResponse;
        if (response.IsSuccess())
        {
            // A successful answer stops the loading rotation on the more-thread button.
            m_moreThreadButton.enabled = false;
            m_jsonDD = JsonReader.Deserialize<MThreadData>(response.GetDecodedResponse());
            if (m_jsonDD.thread_data.Count != 0)
            {
                Debug.Log("COUNT" + m_jsonDD.thread_data.Count);
                m_jsonDD = JsonReader.Deserialize<MThreadData>(response.GetDecodedResponse());

                m_threadInstantiator.AddBoxes(m_jsonDD, false);
                // The last tid advances only when threads came back; an empty page ends paging
                // through DestroyAddThreadButton.
                m_lastThreadTID = m_jsonDD.thread_data[m_jsonDD.thread_data.Count - 1].tid;
            }
            else
            {
                m_threadInstantiator.DestroyAddThreadButton();
            }


        }
        // Cleared on every answer, failed ones included, so ThreadPanelInstantiator.Update may
        // request again.
        m_threadInstantiator.m_gettingMoreThreads = false;

    }
    public void OnRetryClicked()
    {
        // Repeats the first-page request; m_calledGetThread is already set, so onTabEnter will not
        // send it again.
        m_LoadingPanel.SetActive(true);
        m_RetryPanel.SetActive(false);
        ServerService serv = Service.Get<ServerService>();
        serv.GetThread(0, m_id, getRequestedThread);
    }

}
