/*
 * Fills one forum post panel from a comment record: author, like count, relative time, avatar, and
 * a body built by walking a BBCodeDocument into a vertical run of text and image children under
 * m_textPanels. Plain text collects in m_dealingText and is flushed into a new text child whenever
 * an img or attach node interrupts it, and once more at the end, so text and images keep their
 * order. Attachments placed by attach tags are removed from the list as they are used, and
 * whatever is left is appended after the text. Likes go through ServerService, and LikeCallback
 * updates the shown count.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using JsonFx.Json;
using ObriTro;
using System;

public class PostValuesHandler : MonoBehaviour
{
    [SerializeField] private GameObject m_userNameText;
    [SerializeField] private GameObject m_dateTimeText;
    [SerializeField] private GameObject m_likesText;
    [SerializeField] private GameObject m_likeButton;
    [SerializeField] private PostPanelInstantiator m_PPInstant;

    [SerializeField] private Sprite m_likeImage;
    [SerializeField] private SelfDownloadingImage m_profilePicture;
    [SerializeField] private Image m_imageTemplate;
    [SerializeField] private Text m_textTemplate;
    [SerializeField] private GameObject m_textPanels;
    [SerializeField] private RectTransform m_infoPanel;

    private List<JsonAttachmentData> m_myAttachment_data;
    /// <summary>
    /// Pending plain text not yet turned into a text child; shared by the crawl, the flushes and
    /// FormatDocument, and reset to empty after each flush.
    /// </summary>
    private string m_dealingText = string.Empty;
    private float m_startSize;
    private GameObject m_text;

    private int m_tid;
    private int m_pid;
    private int m_myID;

    private void Start()
    {
        m_myID = -1;
    }

    private void Update()
    {
        
    }
    /// <summary>
    /// The attachments list is kept by reference, so the caller's list loses each attachment that
    /// an attach tag places; a second call on the same panel adds more children and does not
    /// replace the earlier ones.
    /// </summary>
    public void UsePostText(JsonThreadCommentsData postData, List<JsonAttachmentData> attachments, int tid)
    {
        m_myID = postData.authorid;
        m_myAttachment_data = attachments;
        m_tid = tid;
        m_pid = postData.pid;

        m_userNameText.GetComponent<Text>().text = postData.author;
        m_likesText.GetComponent<Text>().text = postData.likes.ToString();
        m_dateTimeText.GetComponent<Text>().text = Utilities.FormattedTimeSince(postData.date, false);
        BBCodeDocument doc = new BBCodeDocument(postData.message);
        FormatDocument(doc);
        // The height is set a moment later rather than now, so it reads the panel sizes after the
        // children added above have been laid out.
        Invoke("AdjustHeight", 0.01f);

        // An empty avatar_url leaves the profile picture as it is; a null one is not equal to
        // string.Empty, so it is still passed to Init.
        if (postData.avatar_url != string.Empty)
        {
            m_profilePicture.Init(postData.avatar_url);
        }
    }
    public void AdjustHeight()
    {
        // Example: an info panel 80 high and text panels 400 high give a minimum height of 580;
        // the 100 is added on top of both.
        GetComponent<LayoutElement>().minHeight = m_infoPanel.sizeDelta.y + m_textPanels.GetComponent<RectTransform>().sizeDelta.y + 100;
    }

    public void ClickedAuthor()
    {
        m_PPInstant.GetAuthorID(m_userNameText.GetComponent<Text>().text);
    }

    public void LikeClicked()
    {
        // When the player is not logged in, only a toast is shown and no request is sent;
        // otherwise the like for this thread and post goes out and the polling indicator stays up
        // until LikeCallback hides it.
        if (!GameUtility.GetGamePlayer().is_logged_in)
        {
            Service.Get<PopupService>().ShowToast("请先登入才能点赞!");
            return;
        }
        Service.Get<ServerService>().addLike(0, m_tid, m_pid, LikeCallback);
        Service.Get<PopupService>().ShowPolling();
    }
    public void LikeCallback(object[] param)
    {
        HttpResponse response = param[0] as HttpResponse;
        if (response.IsSuccess())
        {
            // The count is raised locally by parsing the shown text, so 12 becomes 13, and is not
            // reloaded from the server; the polling indicator is hidden on every path.
            m_likesText.GetComponent<Text>().text = (int.Parse(m_likesText.GetComponent<Text>().text) + 1).ToString();
            Service.Get<PopupService>().HidePolling();
            return;
        }
        else
        {
            Service.Get<PopupService>().HidePolling();
            // An already-liked status gets its own toast; every other failure status gets a
            // generic one.
            switch(response.Status)
            {
                case StatusCode.ALREADY_LIKED_POST:
                    {
                        Service.Get<PopupService>().ShowToast("您已给此帖子加过赞了!");
                        break;
                    }
                default:
                    {
                        Service.Get<PopupService>().ShowToast("发生错误!");
                        break;
                    }
            }
        }
    }
    private void FormatDocument(BBCodeDocument doc)
    {
        // Top-level nodes are crawled in order; for nodes text, img, text this gives a text child,
        // an image, and then a text child from the final flush below.
        foreach (BBCodeObject obj in doc.childNodes)
        {
            CrawlBBCodeObj(obj);
        }
        if(m_dealingText!=string.Empty)
        {
            AddText(m_dealingText);
            m_dealingText = string.Empty;
        }
        // Attachments that no [attach] tag placed come after the text.
        addUnconsumedAttachments();
    }
    private void CrawlBBCodeObj(BBCodeObject obj)
    {
        // An image ends the current text run: pending text gets a trailing line break and is
        // flushed first, so the image lands after it.
        if (obj.tag == "img")
        {
            if (m_dealingText != string.Empty)
            {
                m_dealingText += "\r\n";
                AddText(m_dealingText);
                m_dealingText = string.Empty;
            }
            AddImage(obj.content);
        }
        else if (obj.tag == "attach")
        {
            // An attach node flushes the same way, then places the attachment whose aid matches
            // the node's content.
            if (m_dealingText != string.Empty)
            {
                Debug.LogError("ATTACH");
                m_dealingText += "\r\n";
                AddText(m_dealingText);
                m_dealingText = string.Empty;
            }
            AddImageFromAttach(obj.content);
        }
        else if (obj.content != string.Empty)
        {
            // Other nodes with content are copied character by character into m_dealingText, and a
            // p node first starts a new line; a node with empty content adds nothing, not even its
            // inner objects.
            if (obj.tag == "p")
            {
                m_dealingText += "\r\n";
            }
            string text = obj.content;
            string tagBuilder = string.Empty;
            bool enterBrackets = false;
            int tempObjCount = 0;
            // Each bbcodechild marker in brackets stands for the next entry of innerObject,
            // crawled recursively at that point so nested images split the text where they occur;
            // any other bracketed word is written back unchanged. Example: x[bbcodechild]y[b] with
            // one inner object gives x, the inner object, y, then [b] as text. A '[' never closed
            // by ']' drops everything after it.
            foreach (char c in text)
            {
                if (!enterBrackets)
                {
                    if (c == '[')
                    {
                        enterBrackets = true;
                        continue;
                    }
                    else
                    {
                        m_dealingText += c;
                        continue;
                    }
                }
                if (c == ']')
                {
                    // Markers beyond the number of inner objects take the literal branch and stay
                    // in the text as [bbcodechild].
                    if (tagBuilder == "bbcodechild" && obj.innerObject.Count>tempObjCount)
                    {
                        CrawlBBCodeObj(obj.innerObject[tempObjCount]);
                        tempObjCount++;
                    }
                    else
                    {
                        m_dealingText = m_dealingText + "[" + tagBuilder + "]";
                    }
                    enterBrackets = false;
                    tagBuilder = string.Empty;
                }
                else
                {
                    tagBuilder += c;
                }
            }
        }

    }
    private void AddImage(string url)
    {
        Uri uri;
        // Only absolute http or https URLs produce an image child; anything else, including
        // relative paths, is dropped without a placeholder.
        bool isURL = Uri.TryCreate(url, UriKind.Absolute, out uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        
        if (isURL)
        {
            GameObject obj = GameObject.Instantiate(m_imageTemplate.gameObject);
            obj.transform.SetParent(m_textPanels.transform);
            obj.transform.localScale = Vector3.one;
            obj.GetComponent<SelfDownloadingImage>().Init(url);
            obj.SetActive(true);
        }
    }
    private void AddImageFromAttach(string data)
    {
        // Content that is not an integer, or a missing attachment list, places nothing.
        int aid;
        if (!int.TryParse(data, out aid))
            return;

        if (m_myAttachment_data == null)
            return;

        for (int i = 0; i < m_myAttachment_data.Count; i++)
        {
            if (m_myAttachment_data[i].aid == aid)
            {
                AddImage(m_myAttachment_data[i].attachment);
                // Only the first entry with a matching aid is placed and removed, which stops
                // addUnconsumedAttachments from adding it again; the break keeps the loop off the
                // list after the removal.
                m_myAttachment_data.Remove(m_myAttachment_data[i]);
                break;
            }
        }
        
    }
    private void addUnconsumedAttachments()
    {
        // Runs after the crawl, so it only sees attachments that no attach tag consumed, and each
        // one becomes an image in list order.
        if (m_myAttachment_data == null)
            return;

        foreach (JsonAttachmentData data in m_myAttachment_data)
        {
            AddImage(data.attachment);
        }
    }
    private void AddText(string text)
    {
        // Each text run gets its own clone of the template, moved to the end so runs and images
        // stay in document order.
        m_text = GameObject.Instantiate(m_textTemplate.gameObject, new Vector2(m_textTemplate.transform.localPosition.x, m_textTemplate.transform.localPosition.y), Quaternion.identity);
        m_text.SetActive(true);
        m_text.transform.SetParent(m_textPanels.transform);
        m_text.transform.localScale = Vector3.one;
        m_text.transform.SetAsLastSibling();
        m_text.GetComponent<Text>().text = text;
        // The template is hidden after cloning; the clone was activated above, so only the
        // template disappears.
        m_textTemplate.gameObject.SetActive(false);
    }


}
