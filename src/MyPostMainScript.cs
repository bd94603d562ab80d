/*
 * Lists the user's own posts page by page. Init shows the loading panel and requests the first
 * page after a short delay. Each response adds one MyPostHandler row per post, keeps the last
 * post's pid as the cursor for the next page, and records author names against ids for profile
 * lookups. Update requests the next page when the more button nears the panel bounds, and
 * m_canGetMore limits this to one request at a time.
 */
using UnityEngine;
using System.Collections.Generic;
using ObriTro;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using System.Linq;
using UnityExtensions;

public class MyPostMainScript : MonoBehaviour
{
	[SerializeField] private GameObject m_postGroupPanel;
	[SerializeField] private GameObject m_myPostPanel;
	[SerializeField] private GameObject m_moreMyPostButton;
	[SerializeField] private InfiniteRotation m_loadImage;
	[SerializeField] private GameObject m_RetryPanel;
	[SerializeField] private GameObject m_LoadingPanel;
	[SerializeField] private Text m_LoadingPanelText;
	[SerializeField] private Image m_LoadingPanelImage;

	private Dictionary<string, int> m_authorID;

	private int m_pid;
	private int m_tid;

	/// <summary>
	/// Count of rows already built. New pages continue from it, so sibling indices keep growing
	/// across pages.
	/// </summary>
	private int m_lastIndexUsed;

	private bool m_canGetMore;

	Bounds m_CanvasBounds;

	List<JsonAttachmentData> attachment_data;

	public void Init()
	{ 
		m_authorID = new Dictionary<string, int> ();

		m_LoadingPanel.SetActive (true);
		m_RetryPanel.SetActive (false);


		RectTransform parentRect = this.GetComponent<RectTransform> ();
		m_CanvasBounds= new Bounds (parentRect.transform.InverseTransformVector (parentRect.anchoredPosition), parentRect.sizeDelta);

		m_lastIndexUsed = 0;
		Invoke ("GetMyPost", 0.2f);
	}

	 void enableThreads(){				
		m_postGroupPanel.SetActive (true);
		m_LoadingPanel.SetActive (false);
		m_RetryPanel.SetActive (false);
	}

	public void GetMyPost()
	{ 
		Service.Get<ServerService> ().GetMyPost(0, getRequestedMyPost);
	}

	public void CallMoreMyPost()
	{ 
		m_loadImage.enabled = true;
		Service.Get<ServerService> ().MoreMyPost(0, m_pid, getRequestedMyPost);
	}

	private void getRequestedMyPost(object[] param)
	{ 
		HttpResponse response = param[0] as HttpResponse;
		if (response.IsSuccess ()) 
		{
			MThreadCommentsData data = JsonFx.Json.JsonReader.Deserialize<MThreadCommentsData>(response.GetDecodedResponse());

			if (data.post_data.Count > 0) {

				m_loadImage.enabled = false;
			
				// The page's last post becomes the cursor that CallMoreMyPost sends. m_pid stays 0
				// until a page arrives, which OnRetryClicked relies on.
				m_pid = data.post_data [data.post_data.Count - 1].pid;
				m_tid = data.post_data [data.post_data.Count - 1].tid;
				InstantiateMyPost (data);

				enableThreads ();
			} else {
			
				// An empty response hides the more button and the loading image and sets the
				// no-posts message.
				m_LoadingPanelText.text = "本板块暂无帖子";
				m_LoadingPanelImage.gameObject.SetActive (false);
				m_moreMyPostButton.SetActive(false);
			}
		} else {

			m_RetryPanel.SetActive (true);
			m_LoadingPanel.SetActive (false);
		}
	}

	void InstantiateMyPost(MThreadCommentsData myPostData)
	{

		if (myPostData.post_data.Count > 0) {

			// i starts at m_lastIndexUsed, and i - m_lastIndexUsed indexes this page. For example,
			// with 10 rows built and a page of 10, i goes from 10 to 19 and reads post_data[0]
			// through post_data[9].
			for (int i = m_lastIndexUsed; i < myPostData.post_data.Count + m_lastIndexUsed; i++) {

				GameObject newMyPostPanel = Instantiate (m_myPostPanel, Vector2.zero, Quaternion.identity);

				newMyPostPanel.transform.SetParent (m_postGroupPanel.transform, false);
				newMyPostPanel.SetActive (true);	

				JsonThreadCommentsData cooked_data = myPostData.post_data [i - m_lastIndexUsed];
				attachment_data = cooked_data.attachment_data;
				newMyPostPanel.GetComponent<MyPostHandler> ().UsePostText (myPostData.post_data [i - m_lastIndexUsed], attachment_data);

				newMyPostPanel.transform.SetSiblingIndex (i);
				// The more button is moved to the end after each row so it stays below every post.
				m_moreMyPostButton.transform.SetAsLastSibling ();
			
				if (!m_authorID.ContainsKey (myPostData.post_data [i - m_lastIndexUsed].author)) {
					m_authorID.Add (myPostData.post_data [i - m_lastIndexUsed].author, myPostData.post_data [i - m_lastIndexUsed].authorid);
				}
			}

			m_lastIndexUsed = myPostData.post_data.Count + m_lastIndexUsed;

			m_myPostPanel.SetActive (false);

			// A page of fewer than 10 posts is treated as the last page. A full page re-arms
			// loading after 0.2 seconds.
			if (myPostData.post_data.Count < 10) {

				m_moreMyPostButton.SetActive (false);
				m_canGetMore = false;
			} else {

				Invoke ("DelayFlagChange", 0.2f);

			}
		}
	}

	void DelayFlagChange()
	{
		m_canGetMore = true;
	}

	void Update()
	{
		// A squared distance under 10 means the button is within about 3.16 units of the bounds.
		// The flag is cleared right after so only one request is sent.
		if (m_CanvasBounds.SqrDistance (m_moreMyPostButton.transform.position) < 10 && m_canGetMore) {

			print ("check");
			CallMoreMyPost ();
			m_canGetMore = false;
		}
	}

	public void GetAuthorID(string AuthorName )
	{
		foreach (string key in m_authorID.Keys) {

			if (key == AuthorName) {

				Service.Get<PopupService> ().ShowUserProfile (m_authorID [key]);
			}
		}
	}

	public void OnRetryClicked()
	{

		m_LoadingPanel.SetActive (true);
		m_RetryPanel.SetActive (false);

		// A zero m_pid means no page has loaded, so the first page is requested again; otherwise
		// the page after the cursor is requested.
		if (m_pid == 0)
			GetMyPost ();
		else
			CallMoreMyPost ();
	}
}
