/*
 * Runs a text search for threads and shows each result as a cloned panel, loading further pages as
 * the user scrolls. SearchButtonClicked checks the input, stores the query and calls getSearch,
 * which first destroys earlier results. getSearchCallback builds the first page and
 * getMoreSearchCallback each later one, both through InstantiateSearch. Update calls MoreSearch
 * with the stored query and last thread id once the visible add-search button nears the stored
 * bounds. m_isGetting blocks paging and m_isSearching blocks a new search until DelayFlagChange
 * clears both 0.2 s after a page is built.
 */
using UnityEngine;
using System.Collections.Generic;
using ObriTro;
using UnityEngine.UI;
using JsonFx.Json;

public class SearchMainScript : MonoBehaviour {

    //Reference to the main panel
    [SerializeField]
    GameObject m_SearchPanels;

    [SerializeField]
    private GameObject m_AddSearchButton;
    [SerializeField]
    InfiniteRotation m_loadImage;
    [SerializeField]
    GameObject m_SearchGroupPanel;

    [SerializeField]
    private GameObject m_RetryPanel;
    [SerializeField]
    private GameObject m_LoadingPanel;
    [SerializeField]
    private Text m_LoadingPanelText;
    [SerializeField]
    private Image m_LoadingPanelImage;
    /**
    * PRIVATE
    */
    private MThreadData m_jsonThreadData;
    [SerializeField]
    private ScrollRect m_scrollView = null;
    [SerializeField]
    private InputField m_SearchInput = null;

    /// <summary>
    /// Thread id of the last result received, sent by MoreSearch as the cursor; it stays -1 until a
    /// non-empty page arrives.
    /// </summary>
    int m_lastTID;

    private bool m_isGetting;
    private bool m_isSearching;
    private bool m_isValid;

    Bounds m_CanvasBounds;

    List<GameObject> m_SearchThreads;

    private string m_searchQuery;

    public void Start() {
        m_SearchThreads = new List<GameObject>();

        m_RetryPanel.SetActive(false);
        // Starting true keeps Update from paging before any search has run.
        m_isGetting = true;
        m_isSearching = false;
        RectTransform rectTrans = GetComponent<RectTransform>();
        m_CanvasBounds = new Bounds(rectTrans.transform.InverseTransformVector(rectTrans.anchoredPosition), rectTrans.sizeDelta);
        m_lastTID = -1;
    }

    private void enableThreads() {
        m_LoadingPanel.SetActive(false);
        m_RetryPanel.SetActive(false);
    }

    private void InstantiateSearch(MThreadData threadData) {
        m_SearchGroupPanel.SetActive(true);
        m_isGetting = true;

        for(int i = 0; i < threadData.thread_data.Count; i++) {
            GameObject newObj = GameObject.Instantiate(m_SearchPanels, Vector2.zero, Quaternion.identity);
            newObj.transform.SetParent(m_SearchGroupPanel.transform, false);
            newObj.SetActive(true);
            JsonThreadDataDecoder jtdd = threadData.thread_data[i];
            newObj.GetComponent<ThreadButtonHandler>().Init(jtdd.tid, jtdd.image, jtdd.subject, jtdd.message, jtdd.views.ToString());

            newObj.transform.SetAsLastSibling();
            m_SearchThreads.Add(newObj);

            m_AddSearchButton.transform.SetAsLastSibling();
        }
        // The button is shown, then hidden again when the page is shorter than thread_Limit, which
        // marks the last page. For example, with a limit of 10, a page of 4 hides it, and paging
        // stops because Update needs the button active.
        m_AddSearchButton.SetActive(true);
        if (threadData.thread_data.Count < GameConstants.thread_Limit)
        {
            m_AddSearchButton.SetActive(false);
        }
        m_SearchPanels.SetActive(false);
        // This is scheduled for every page, including empty ones, so both flags clear 0.2 s later.
        Invoke("DelayFlagChange", 0.2f);
    }

    private void DelayFlagChange()
    {
        m_isGetting = false;
        m_isSearching = false;
    }

    public void getSearch(string searchMessage)
    {
        ClearSearchThread();
        Service.Get<ServerService>().GetSearch(0, searchMessage,
                                             new BELRENEXAction(getSearchCallback));
    }

    public void ClearSearchThread()
    {
        // Only panels made by InstantiateSearch are in this list, so the template and the button
        // survive.
        foreach(GameObject obj in m_SearchThreads)
        {
            Destroy(obj);
        }
        m_SearchThreads.Clear();
    }

    public void MoreSearch(string searchMessage)
    {
        m_isGetting = true;
        m_loadImage.enabled = true;
        Service.Get<ServerService>().MoreSearch(0, searchMessage, m_lastTID,
                                             new BELRENEXAction(getMoreSearchCallback));
    }

    /*
     * Callbacks for received responses
     */
    private void getSearchCallback(object[] param)
    {
        HttpResponse httpResponse = param[0] as HttpResponse;

        if (httpResponse.IsSuccess())
        {
            m_jsonThreadData = JsonReader.Deserialize<MThreadData>(httpResponse.GetDecodedResponse());

            if (m_jsonThreadData.thread_data.Count != 0)
            {
                m_lastTID = m_jsonThreadData.thread_data[m_jsonThreadData.thread_data.Count - 1].tid;
                InstantiateSearch(m_jsonThreadData);

                enableThreads();
            }
            else
            {
                // An empty first page never reaches InstantiateSearch, so the searching flag is
                // cleared here to allow a new search.
                m_isSearching = false;
                m_LoadingPanelText.text = "无搜索结果";
                m_LoadingPanelImage.gameObject.SetActive(false);
            }
            // Credit is applied on every successful reply, whether it has results or not.
            GameUtility.GetGamePlayer().manageRegularCredit(m_jsonThreadData.credit);
        }
        else
        {
            m_RetryPanel.SetActive(true);
            m_LoadingPanel.SetActive(false);
        }
    }

    private void getMoreSearchCallback(object[] param)
    {
        HttpResponse httpResponse = param[0] as HttpResponse;

        if (httpResponse.IsSuccess())
        {
            m_loadImage.enabled = false;
            m_jsonThreadData = JsonReader.Deserialize<MThreadData>(httpResponse.GetDecodedResponse());
            if(m_jsonThreadData.thread_data.Count > 0)
            {
                m_lastTID = m_jsonThreadData.thread_data[m_jsonThreadData.thread_data.Count - 1].tid;
            }
            
            InstantiateSearch(m_jsonThreadData);
            enableThreads();
        }
        else
        {
            m_RetryPanel.SetActive(true);
            m_LoadingPanel.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Also needs the button active; SearchButtonClicked hides it until results arrive, and a
        // short page hides it for good.
        if (m_CanvasBounds.SqrDistance(m_AddSearchButton.transform.position) < 10 && m_AddSearchButton.activeSelf && m_isGetting == false)
        {
                MoreSearch(m_searchQuery);
        }
    }

    public void OnRetryClicked()
    {
        m_LoadingPanel.SetActive(true);
        m_RetryPanel.SetActive(false);
        // With no panels kept, the first page never loaded, so the whole search is repeated;
        // otherwise the next page is requested after m_lastTID.
        if (m_SearchThreads.Count == 0)
            getSearch(m_searchQuery);
        else
            MoreSearch(m_searchQuery);
    }
    //! This is the private function that checks the search field
    private bool CheckSearchField()
    {
        if (m_SearchInput.text.Length < 2)
        {
            m_isValid = false;
            Service.Get<PopupService>().ShowToast("搜索需要至少两个字。");
        }
        else
        {
            m_isValid = true;
        }
        return m_isValid;
    }
    public void SearchButtonClicked()
    {
        //m_isSearching is the flag for when it is currently searching.
        if (m_isSearching == false && CheckSearchField())
        {
            m_isSearching = true;
            // The query is saved so that paging and retry reuse it even if the input text changes
            // later.
            m_searchQuery = m_SearchInput.text;
            getSearch(m_searchQuery);
            m_AddSearchButton.SetActive(false);
            m_LoadingPanel.SetActive(true);
            m_LoadingPanelText.text = "加载中。。。";
            m_LoadingPanelImage.gameObject.SetActive(true);
            m_LoadingPanelImage.enabled = true;
            
        }
    }
}
