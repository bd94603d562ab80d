/*
 * Loads a thread's comments from the server a page at a time and shows each one as a cloned panel
 * under a group panel, with the add-comments button kept last. Init resets the state and schedules
 * the first request. getThreadComments handles that first reply and getUpdateComments handles each
 * later page, and both pass the batch to InstantiateComments. Update starts each later page: when
 * the add-comments button comes near the bounds stored by Init, UpdateComments asks for the posts
 * after the last pid seen. m_isGetting is the shared lock that stops requests from overlapping.
 */
using UnityEngine;
using System.Collections.Generic;
using ObriTro;
using UnityEngine.UI;
using JsonFx.Json;



public class PostPanelInstantiator : MonoBehaviour {

    //Reference to the main panel
    [SerializeField]
    GameObject m_PostPanels;

    //Reference to the add comments button
    [SerializeField]
    GameObject m_AddCommentsButton;
    [SerializeField]
    InfiniteRotation m_loadImage;

    //Parent
    [SerializeField]
    GameObject m_postGroupPanel;

    [SerializeField]
    private GameObject m_RetryPanel;
    [SerializeField]
    private GameObject m_LoadingPanel;
    [SerializeField]
    private Text m_LoadingPanelText;
    [SerializeField]
    private Image m_LoadingPanelImage;

    [SerializeField]
    private ThreadCommentScript m_commentHandler;

    /**
    * PRIVATE
    */

    [SerializeField]
    private MThreadCommentsData m_jsonCommentsDD;

    private List<JsonAttachmentData> attachment_data;

    int m_tid;
    int m_pid;
    int m_lastIndexUsed;

    /// <summary>
    /// True while a request is pending or paging has ended; only DelayFlagChange clears it, so
    /// Update asks for nothing until then.
    /// </summary>
    private bool m_isGetting;

    Bounds m_CanvasBounds;

    /// <summary>
    /// Maps author name to author id for GetAuthorID; the first id stored for a name is kept.
    /// </summary>
    Dictionary<string, int> m_authorID;

    public void Init(int mytid, string subject)
    {
        m_commentHandler.Init(mytid, subject);
        m_LoadingPanel.SetActive(true);
        m_RetryPanel.SetActive(false);
        m_isGetting = true;
        RectTransform rectTrans = GetComponent<RectTransform>();
        // Bounds centred on the panel's anchored position converted to local space and sized by
        // sizeDelta; Update measures the add-comments button against it.
        m_CanvasBounds = new Bounds(rectTrans.transform.InverseTransformVector(rectTrans.anchoredPosition), rectTrans.sizeDelta);
        m_lastIndexUsed = 0;
        m_authorID = new Dictionary<string, int>();
        m_tid = mytid;
        // Invoke finds the method by name after 0.2 s, so renaming getComments without changing
        // this string stops the first load.
        Invoke("getComments", 0.2f);
    }

    private void enableThreads() {
        m_postGroupPanel.SetActive(true);
        m_LoadingPanel.SetActive(false);
        m_RetryPanel.SetActive(false);
    }

    private void InstantiateComments(MThreadCommentsData commentsData) {
        m_isGetting = true;
        for (int i = 0; i < commentsData.post_data.Count; i++)
        {
            GameObject newObj = GameObject.Instantiate(m_PostPanels, Vector2.zero, Quaternion.identity);
            // Passing false keeps the template's local layout under the new parent instead of
            // keeping its world position.
            newObj.transform.SetParent(m_postGroupPanel.transform, false);
            newObj.SetActive(true);
            JsonThreadCommentsData jtcd = commentsData.post_data[i];
            attachment_data = jtcd.attachment_data;
            newObj.GetComponent<PostValuesHandler>().UsePostText(commentsData.post_data[i], attachment_data, m_tid);

            //Toggle the location of add comments after the thread instantiation.
            newObj.transform.SetAsLastSibling();
            m_AddCommentsButton.transform.SetAsLastSibling();

            if (!m_authorID.ContainsKey(commentsData.post_data[i - m_lastIndexUsed].author))
            { 
                m_authorID.Add(commentsData.post_data[i].author, commentsData.post_data[i].authorid);
            }
        }

        // A short batch means there are no more pages: the button is hidden and m_isGetting stays
        // true, so Update never pages again. For example, with a limit of 10, a batch of 7 ends
        // paging, while a batch of 10 re-enables it after 0.2 s.
        if (commentsData.post_data.Count < GameConstants.update_postLimit)
        {
            m_AddCommentsButton.SetActive(false);
            m_isGetting = true;
        }
        else
        {
            Invoke("DelayFlagChange", 0.2f);
        }
        // The template stays inactive after cloning, which is why each clone is activated on its
        // own.
        m_PostPanels.SetActive(false);
    }

    private void DelayFlagChange()
    {
        m_isGetting = false;
    }

    public void getComments()
    {
        Service.Get<ServerService>().ThreadComments(0, m_tid,
                                             new BELRENEXAction(getThreadComments));
    }

    public void UpdateComments()
    {
        m_isGetting = true;
            m_loadImage.enabled = true;
        Service.Get<ServerService>().UpdateThreadComments(0, m_pid, m_tid,
                                             new BELRENEXAction(getUpdateComments));
    }

    /*
     * Callbacks for received responses
     */
    private void getThreadComments(object[] param)
    {
        HttpResponse httpResponse = param[0] as HttpResponse;
        // Unity's overloaded == reports a destroyed component as null, so a reply that arrives
        // after this object is gone is dropped.
        if (this == null)
            return;

        if (httpResponse.IsSuccess())
        {
            m_jsonCommentsDD = JsonReader.Deserialize<MThreadCommentsData>(httpResponse.GetDecodedResponse());

            if (m_jsonCommentsDD.post_data.Count != 0)
            {
                // The last post's pid becomes the cursor for UpdateComments and the marker
                // OnRetryClicked checks.
                m_pid = m_jsonCommentsDD.post_data[m_jsonCommentsDD.post_data.Count - 1].pid;
                InstantiateComments(m_jsonCommentsDD);

                enableThreads();
            }
            else
            {
                // An empty first page keeps the loading panel up with a fixed message and no
                // spinner image, and no panels are made.
                m_LoadingPanelText.text = "本帖子还没跟帖";
                m_LoadingPanelImage.gameObject.SetActive(false);
            }
        }
        else
        {
            m_RetryPanel.SetActive(true);
            m_LoadingPanel.SetActive(false);
        }
    }

    private void getUpdateComments(object[] param)
    {
        HttpResponse httpResponse = param[0] as HttpResponse;
        if (this == null)
            return;

        if (httpResponse.IsSuccess())
        {
            m_loadImage.enabled = false;
            m_jsonCommentsDD = JsonReader.Deserialize<MThreadCommentsData>(httpResponse.GetDecodedResponse());

            if (m_jsonCommentsDD.post_data.Count != 0)
            {
                m_pid = m_jsonCommentsDD.post_data[m_jsonCommentsDD.post_data.Count - 1].pid;
            }

            // An empty later page still goes through InstantiateComments, which hides the button
            // and leaves m_isGetting set; m_pid keeps its old value.
            InstantiateComments(m_jsonCommentsDD);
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
        // SqrDistance is squared, so this fires once the button is within about 3.16 units (the
        // square root of 10) of the bounds.
        if (m_CanvasBounds.SqrDistance(m_AddCommentsButton.transform.position) < 10 && m_isGetting == false)
        {
                UpdateComments();
        }
    }

    public void GetAuthorID(string AuthorName)
    {
        foreach(string key in m_authorID.Keys)
        {
            if (key == AuthorName)
            {
                Service.Get<PopupService>().ShowUserProfile(m_authorID[key]);
            }
        }
        
    }

    public void OnRetryClicked()
    {
        m_LoadingPanel.SetActive(true);
        m_RetryPanel.SetActive(false);

        // m_pid is only set after a non-empty batch, so a nonzero value resumes paging from it;
        // otherwise the first load is repeated.
        if (m_pid != 0)
            UpdateComments();
        else
            Service.Get<ServerService>().ThreadComments(0, m_tid,
                                             new BELRENEXAction(getThreadComments));
    }
}
