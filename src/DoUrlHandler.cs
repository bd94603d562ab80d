/*
 * Fills one status-entry panel with name, message, relative time and avatar, then resizes the
 * panel to its message shortly after.
 */
using UnityEngine;
using UnityEngine.UI;

public class DoUrlHandler : MonoBehaviour
{
	[SerializeField]
	private Text						m_userText = null;
	[SerializeField]
	private Text						m_messageText = null;
	[SerializeField]
	private Text						m_dateText = null;
	[SerializeField]
	private SelfDownloadingImage		m_profilePicture = null;

	
	void Start () {
	}

	void Update () {
	}

	public void UseDoData(string username, string message, int dateline, string url) {
        m_userText.text = username;
		m_messageText.text = message;
        m_dateText.text = Utilities.FormattedTimeSince(dateline, false);
		m_profilePicture.Init(url);

        // Deferred 0.05 s so the message Text's rect height is read after the new text has been
        // laid out.
        Invoke("AdjustHeight", 0.05f);
	}

    /// <summary>
    /// Height becomes half the current height plus the message height plus 100, and minHeight adds
    /// 150; e.g. 200 and 80 give 280 and 430.
    /// </summary>
    public void AdjustHeight()
    {
        GetComponent<RectTransform>().sizeDelta = new Vector2(GetComponent<RectTransform>().sizeDelta.x, GetComponent<RectTransform>().rect.height / 2f + m_messageText.GetComponent<RectTransform>().rect.height + 100);
        this.GetComponent<LayoutElement>().minHeight = GetComponent<RectTransform>().sizeDelta.y + 150;
    }
}
