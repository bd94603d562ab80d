/*
 * Fills one comment row from the data passed to UseCommentsData and forwards the row's clicks. The
 * comment id and message are kept so OnReplyClicked can hand them to the reply popup.
 * ClickedAuthor sends the displayed author name to the comments handler. Resizing is deferred to
 * AdjustHeight.
 */
using UnityEngine;
using UnityEngine.UI;

public class CommentValuesHandler : MonoBehaviour
{
    [SerializeField]
    Text m_userNameText;
    [SerializeField]
    Text m_dateTimeText;
    [SerializeField]
    Text CommentText;

    int m_CID;
    string m_currMessage;

    [SerializeField]
    CommentsHandler m_CommentsHandler;
    [SerializeField]
    SelfDownloadingImage m_profilePicture;
    [SerializeField]
    Button m_replyButton;


    void Start()
    {

    }

    void Update()
    {

    }

    public void UseCommentsData(string quote, string message, string author, int date, string avatarURL, int cid, bool replyon = true)
    {
        m_replyButton.gameObject.SetActive(replyon);

        m_CID = cid;
        m_currMessage = message;

        if (quote != string.Empty)
        {
            CommentText.text = "\""+ quote + "\"\n\n";
        }

        CommentText.text += message;
        m_userNameText.text = author;
        m_dateTimeText.text = Utilities.FormattedTimeSince(date, false);

        if (avatarURL != string.Empty)
        {
            m_profilePicture.Init(avatarURL);
        }

        // Invoke runs AdjustHeight 0.005 seconds later rather than in this call, so it reads the
        // text rect after the new text has been assigned.
        Invoke("AdjustHeight", 0.005f);
    }

    public void AdjustHeight()
    {
        // Height is half the current rect height plus the comment text height plus 50; minHeight
        // adds 200 more, e.g. a 100-high rect with 300-high text gives 400, then 600.
        GetComponent<RectTransform>().sizeDelta = new Vector2(GetComponent<RectTransform>().sizeDelta.x, GetComponent<RectTransform>().rect.height / 2f + CommentText.GetComponent<RectTransform>().rect.height + 50f);
        GetComponent<LayoutElement>().minHeight = (GetComponent<RectTransform>().sizeDelta.y) + 200f;
    }

    public void ClickedAuthor()
    {
        m_CommentsHandler.GetAuthorID(m_userNameText.text);
    }

    public void OnReplyClicked()
    {
        ObriTro.Service.Get<PopupService>().ShowReplyComment(m_CID, m_currMessage);
    }
}
