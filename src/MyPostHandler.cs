/*
 * Renders one post row: author, relative time, like count, avatar, and a body built from BBCode.
 * The message is parsed into nodes and walked recursively. Plain text is buffered in m_dealingText
 * and flushed into a new Text clone whenever an image or attachment interrupts it, so text and
 * images appear in reading order under m_textPanels. Attachments placed by [attach] are removed
 * from the list as they are used, and any that remain are appended after the text.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ObriTro;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UnityExtensions;
using LitJson;

public class MyPostHandler : MonoBehaviour
{
	[SerializeField] private GameObject m_userNameText;
	[SerializeField] private GameObject m_dateTimeText;
	[SerializeField] private GameObject m_likesText;
	[SerializeField] private GameObject m_likeButton;
	[SerializeField] private MyPostMainScript m_PPInstant;

	[SerializeField] private Sprite m_likeImage;
	[SerializeField] private SelfDownloadingImage m_profilePicture;

	[SerializeField] private Image m_imageTemplate;
	[SerializeField] private Text m_textTemplate;
	[SerializeField] private GameObject m_textPanels;
	[SerializeField] private RectTransform m_infoPanel;

	private List<JsonAttachmentData> m_myAttachment_data;

	string m_dealingText = string.Empty;
	float m_startSize;

	GameObject m_text;

	private int m_tid;
	private int m_pid;

	private int m_myID;

	void Start()
	{
		m_myID = -1;
	}
		
	void Update()
	{

	}

	public void UsePostText(JsonThreadCommentsData postData,List<JsonAttachmentData> attachments)
	{

		m_myID = postData.authorid;
		m_myAttachment_data = attachments;
		m_tid = postData.tid;
		m_pid = postData.pid;

		m_userNameText.GetComponent<Text>().text = postData.author;
		m_likesText.GetComponent<Text> ().text = postData.likes.ToString ();
		m_dateTimeText.GetComponent<Text>().text = Utilities.FormattedTimeSince(postData.date, false);
		BBCodeDocument document = new BBCodeDocument (postData.message);

		FormatDocument (document);
		// Invoke runs AdjustHeight on a later frame, after the text and image children added above
		// are in place.
		Invoke ("AdjustHeight", 0.01f);

		if (postData.avatar_url != string.Empty) {
			m_profilePicture.Init (postData.avatar_url);
		}
	}

	public void AdjustHeight(){
		// Row height is the info panel height plus the text panel height plus a fixed 100. For
		// example, 120 + 480 gives a minHeight of 700.
		this.GetComponent<LayoutElement> ().minHeight = m_infoPanel.sizeDelta.y + m_textPanels.GetComponent<RectTransform> ().sizeDelta.y +100;
	}

	public void ClickedAuthor()
	{
		m_PPInstant.GetAuthorID (m_userNameText.GetComponent<Text> ().text);
	}

	public void LikeClicked(){
		// The polling popup stays up until LikeCallback hides it, on success or failure.
		Service.Get<ServerService> ().addLike(0 ,m_tid , m_pid, LikeCallback);
		Service.Get<PopupService>().ShowPolling();
	}

	public void LikeCallback(object[] param)
	{
		HttpResponse response = param [0] as HttpResponse;
		if (response.IsSuccess ()) {
			// The count is raised locally from the displayed text and is not re-read from the
			// server. For example, "7" becomes "8".
			m_likesText.GetComponent<Text> ().text = (int.Parse( m_likesText.GetComponent<Text> ().text ) + 1).ToString();
			Service.Get<PopupService>().HidePolling();
		} else {
			Service.Get<PopupService>().HidePolling();
			Service.Get<PopupService> ().ShowToast ("您已给此帖子加过赞了!");
		}
	}

	void FormatDocument(BBCodeDocument doc)
	{

		foreach (BBCodeObject node in doc.childNodes) {
			CrawlBBCodeObj (node);
		}

		// Text after the last image node has nothing to flush it, so it is flushed here.
		if (m_dealingText != string.Empty) {
			AddText (m_dealingText);
			m_dealingText = string.Empty;
		}
		// Attachments that no [attach] tag placed come after the text.
		addUnconsumedAttachments ();
	}

	void CrawlBBCodeObj(BBCodeObject obj)
	{
		if (obj.tag == "img") {
			if (m_dealingText != string.Empty) {
				// The line break closes the buffered block before the image, so following text
				// starts a new block.
				m_dealingText += "\r\n";
				AddText (m_dealingText);
				m_dealingText = string.Empty;
			}

			AddImage(obj.content);
		} else if (obj.tag == "attach") {
			if (m_dealingText != string.Empty) {
				Debug.LogError ("ATTACH");
				m_dealingText += "\r\n";
				AddText (m_dealingText);
				m_dealingText = string.Empty;
			}
			AddImageFromAttach (obj.content);
		} else if (obj.content != string.Empty) {
			if (obj.tag == "p") {
				m_dealingText += "\r\n";
			}

			string cont = obj.content;
			string tagBuilder = string.Empty;
			bool tagOpened = false;
			int innerTexttIndex = 0;

			foreach(char c in cont)
			{
				if (!tagOpened) {
					if (c == '[') {
						tagOpened = true;
					} else {
						m_dealingText += c;
					}
				} else {
					if (c == ']') {

						// When there are more [bbcodechild] tokens than inner objects, the extra
						// tokens are kept as literal text.
						if (tagBuilder == "bbcodechild" && obj.innerObject.Count > innerTexttIndex) {
							CrawlBBCodeObj (obj.innerObject [innerTexttIndex]);
							innerTexttIndex++;
						} else {
							m_dealingText += "[" + tagBuilder + "]";
						}

						tagOpened = false;
						tagBuilder = string.Empty;
					} else {
						tagBuilder += c;
					}
				}
			}
		}


	}

	void AddImage(string url)
	{
		Uri uriResult;
		// Only absolute http or https URLs produce an image; anything else is dropped without
		// notice.
		bool isURL = Uri.TryCreate(url, UriKind.Absolute, out uriResult) && (uriResult.Scheme == Uri.UriSchemeHttp || uriResult.Scheme == Uri.UriSchemeHttps);

		if (isURL) {
			GameObject image = Instantiate (m_imageTemplate.gameObject);
			image.transform.SetParent (m_textPanels.transform);
			image.transform.localScale = Vector3.one;
			image.GetComponent<SelfDownloadingImage> ().Init (url);
			image.SetActive (true);
		}
	}

	void AddImageFromAttach(string data)
	{
		int index;
		if (!int.TryParse (data, out index) || m_myAttachment_data == null) {
			return;
		}

		for (int i = 0; i < m_myAttachment_data.Count; i++) {
			if (m_myAttachment_data [i].aid == index) {
				AddImage(m_myAttachment_data[i].attachment);
				// Removing the matched attachment stops addUnconsumedAttachments from showing it
				// again. The break stops iteration over the list that was just changed.
				m_myAttachment_data.Remove (m_myAttachment_data [i]);
				break;
			}
		}
	}

	void addUnconsumedAttachments()
	{
		if (m_myAttachment_data == null) {
			return;
		}

		foreach (JsonAttachmentData attacment in m_myAttachment_data) {
			AddImage (attacment.attachment);
		}
	}

	void AddText (string text)
	{
		m_text = Instantiate(m_textTemplate.gameObject, new Vector2(m_textTemplate.transform.localPosition.x,m_textTemplate.transform.localPosition.y), Quaternion.identity);
		m_text.SetActive(true);
		m_text.transform.SetParent(m_textPanels.transform);
		m_text.transform.localScale = Vector3.one;
		m_text.transform.SetAsLastSibling();
		m_text.GetComponent<Text> ().text = text;
		// The template is hidden after cloning, so only the clones show.
		m_textTemplate.gameObject.SetActive (false);
	}
}
