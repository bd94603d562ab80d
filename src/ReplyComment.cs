/*
 * Sends a reply to one comment and slides its panel away on success. Init must run first to set
 * the comment id and the shown message. ReplySubmitClicked sends only non-empty input, and
 * getCommentReply shows a toast for either outcome, sliding out the ScrollCanvasSlide on this same
 * object when the server accepts.
 */
using UnityEngine;
using UnityEngine.UI;
using ObriTro;

public class ReplyComment : MonoBehaviour 
{
    [SerializeField]
    private GameObject m_replyInputPanel;
    [SerializeField]
    private InputField m_replyInputField;
    [SerializeField]
    private Text m_message;
    private int m_replyCID;

    public void Init(int cid, string message)
    {
        Debug.LogError(cid);
        m_replyCID = cid;
        m_message.text = message;
    }

	public void InputPressed()
	{
		m_replyInputField.ActivateInputField();
	}

	public void ReplySubmitClicked()
	{
        if(m_replyInputField.text.Length != 0)
        {
            Service.Get<ServerService>().InsertReply(0, m_replyCID, m_replyInputField.text, new BELRENEXAction(getCommentReply));
        }
        else
        {
            Service.Get<PopupService>().ShowToast("回复至少需要有一个字。");
        }
	}

    private void getCommentReply(object[] param) 
    {
        HttpResponse httpResponse = param[0] as HttpResponse;
        if (httpResponse.IsSuccess())
        {
            gameObject.GetComponent<ScrollCanvasSlide>().SlideOut();
            Service.Get<PopupService>().ShowToast("回复成功!");
        }
        else
        {
            Service.Get<PopupService>().ShowToast("发生不明错误!");
        }
    }
}
