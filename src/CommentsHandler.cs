/*
 * Shows a paged comment board, either another user's (Init with a uid) or the player's own
 * (HomeInit), and lets the player post to it. Init or HomeInit shows the loading panel, wires the
 * submit button and fetches the first page 0.2 s later. The reply goes through getCommentCallback
 * into InstantiateComments, which clones the hidden template panel once per comment. Update then
 * pulls further pages through MoreComments whenever the add-comments button nears the component's
 * bounds and m_isGetting is clear, with m_cid as the paging cursor. A posted comment is drawn
 * locally by UseAddedComment only after the server accepts it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using JsonFx.Json;
using System.Collections.Generic;
using ObriTro;
using System;

public class CommentsHandler : MonoBehaviour
{
	[SerializeField]
	private GameObject					m_CommentPanels = null;
	[SerializeField]
	private GameObject 			 		m_AddCommentsButton = null;
	[SerializeField]
	private InfiniteRotation			m_loadImage = null;
	[SerializeField]
	private GameObject					m_commentGroupPanel = null;
	[SerializeField]
	private GameObject					m_RetryPanel = null;
	[SerializeField]
	private GameObject					m_LoadingPanel = null;
    [SerializeField]
    private Text                        m_LoadingPanelText = null;
    [SerializeField]
    private Image                       m_LoadingPanelImage = null;
    [SerializeField]
    private InputField                  m_inputfield = null;
    [SerializeField]
    private Button                      m_submitButton = null;

    /// <summary>
    /// Holds the most recently deserialized page; each response overwrites it.
    /// </summary>
    private MCommentURLData				m_jsonCommentURLDD = null;
    /// <summary>
    /// Maps each shown author's display name to an author id, so a tap on a name can open that
    /// profile; the first id seen for a name is kept.
    /// </summary>
    private Dictionary<string, int>		m_authorID = null;
	/// <summary>
	/// cid of the last comment in the latest non-empty page, sent as the cursor for the next page;
	/// it stays 0 until a page arrives, which OnRetryClicked reads as nothing loaded yet.
	/// </summary>
	private int					m_cid;
	/// <summary>
	/// Count of comment panels placed so far, including locally posted ones; each new page starts
	/// its sibling indexes here.
	/// </summary>
	private int					m_lastIndexUsed;
    /// <summary>
    /// Blocks Update from requesting pages; set before each request and cleared only by
    /// DelayFlagChange after a page is drawn, so an empty or failed response leaves paging stopped.
    /// </summary>
    private bool                m_isGetting;
    private Bounds              m_CanvasBounds;
    /// <summary>
    /// -1 selects the player's own board in MoreComments and OnRetryClicked; HomeInit leaves it as
    /// it is.
    /// </summary>
    private int                 m_uid = -1;

    /// <summary>
    /// Entry for another user's board: records uid for the fetch, paging and posting calls and
    /// wires the submit button to post on that user's board.
    /// </summary>
    public void Init(int uid) {

        m_LoadingPanel.SetActive (true);
		m_RetryPanel.SetActive (false);
        m_isGetting = true;

        // get bounds parameters
        RectTransform rt = this.GetComponent<RectTransform>();
        // Box built from the RectTransform's anchored position and size; Update measures the
        // add-comments button against it to decide when to load more.
        m_CanvasBounds = new Bounds(rt.transform.InverseTransformVector(rt.anchoredPosition), rt.sizeDelta);

        m_lastIndexUsed = 0;

        m_authorID = new Dictionary<string, int> ();

        m_uid = uid;

        m_submitButton.onClick.AddListener(() => { SubmitOtherUserComment(); });

        // Invoked by method name, so renaming getComments breaks this call without a compile
        // error.
        Invoke("getComments", 0.2f);
	}

    /// <summary>
    /// Entry for the player's own board: same setup as Init, but submit posts through SubmitComment
    /// and the first page comes from getHomeComments.
    /// </summary>
    public void HomeInit() {

        m_LoadingPanel.SetActive (true);
		m_RetryPanel.SetActive (false);
        m_isGetting = true;

        // get bounds parameters
        RectTransform rt = this.GetComponent<RectTransform>();
        m_CanvasBounds = new Bounds(rt.transform.InverseTransformVector(rt.anchoredPosition), rt.sizeDelta);
        m_lastIndexUsed = 0;

        m_authorID = new Dictionary<string, int> ();

        m_submitButton.onClick.AddListener(() => { SubmitComment(); });

        Invoke("getHomeComments", 0.2f);
    }

	private void enableThreads() {
		m_commentGroupPanel.SetActive (true);
		m_LoadingPanel.SetActive (false);
		m_RetryPanel.SetActive (false);
	}

	/// <summary>
	/// Appends one page after the comments already shown. i runs from m_lastIndexUsed and the list
	/// is read at i - m_lastIndexUsed; e.g. with 10 placed and a page of 10, i runs 10..19, reading
	/// items 0..9 into sibling slots 10..19.
	/// </summary>
	private void InstantiateComments(MCommentURLData commentData) {
        m_isGetting = true;

        for (int i = m_lastIndexUsed; i < commentData.comment_data.Count + m_lastIndexUsed; i++) {

			GameObject comments = Instantiate(m_CommentPanels, Vector2.zero, Quaternion.identity);
			comments.transform.SetParent(m_commentGroupPanel.transform, false);
			comments.SetActive(true);
			comments.GetComponent<CommentValuesHandler>().UseCommentsData(commentData.comment_data[i - m_lastIndexUsed].quote,
																		  commentData.comment_data[i - m_lastIndexUsed].message,
																		  commentData.comment_data[i - m_lastIndexUsed].author,
																		  commentData.comment_data[i - m_lastIndexUsed].date,
																		  commentData.comment_data[i - m_lastIndexUsed].avatar_url,
                                                                          commentData.comment_data[i - m_lastIndexUsed].cid,
                                                                          true);
            comments.transform.SetSiblingIndex (i);

            // Moves the add-comments button below every comment after each insertion.
            m_AddCommentsButton.transform.SetAsLastSibling();

			if(!m_authorID.ContainsKey(commentData.comment_data[i - m_lastIndexUsed].author)) {
				m_authorID.Add(commentData.comment_data[i - m_lastIndexUsed].author, commentData.comment_data[i - m_lastIndexUsed].authorid);
			}
		}

		// Advances the base by the page size so the next page continues after this one.
		m_lastIndexUsed = commentData.comment_data.Count + m_lastIndexUsed;

		// The template stays hidden so it never shows in the list; the clones were activated
		// explicitly above.
		m_CommentPanels.SetActive (false);

		// A page of fewer than 10 items is taken as the last one, so the add-comments button is
		// hidden.
		if(commentData.comment_data.Count < 10) {
			m_AddCommentsButton.SetActive(false);
		}

        enableThreads ();

        // Clearing m_isGetting 0.2 s later rather than now keeps Update from requesting another
        // page during that window.
        Invoke("DelayFlagChange", 0.2f);
	}

    private void DelayFlagChange() {
        m_isGetting = false;
    }

    public void getComments() {
		Service.Get<ObriTro.ServerService>().CommentURL(0, m_uid, new BELRENEXAction(getCommentCallback));
	}

    public void getHomeComments() {
        Service.Get<ObriTro.ServerService>().HomeCommentURL(0, new BELRENEXAction(getCommentCallback));
    }

    /// <summary>
    /// Requests the page after m_cid, for m_uid's board or, when m_uid is -1, for the player's own,
    /// and shows the small spinner until getMoreComments runs.
    /// </summary>
    public void MoreComments() {
        m_isGetting = true;
		m_loadImage.enabled = true;

        if(m_uid != -1) {
            Service.Get<ObriTro.ServerService>().get_MoreCommentURL(0, m_cid, m_uid, new BELRENEXAction(getMoreComments));
        } else {
            Service.Get<ObriTro.ServerService>().get_MyMoreCommentURL(0, m_cid, new BELRENEXAction(getMoreComments));
        }
	}

	/// <summary>
	/// First-page reply: on success it records the cursor and draws the comments. An empty board
	/// replaces the loading text with a message, hides the spinner image and the add-comments
	/// button, and leaves m_isGetting set. On failure the retry panel takes the loading panel's
	/// place.
	/// </summary>
	private void getCommentCallback(object[] param) {
		
        HttpResponse commentResponse = param[0] as HttpResponse;
		if(commentResponse.IsSuccess()) {
			m_jsonCommentURLDD = JsonReader.Deserialize<MCommentURLData>(commentResponse.GetDecodedResponse());

            if(m_jsonCommentURLDD.comment_data.Count != 0) {
                m_cid = m_jsonCommentURLDD.comment_data[m_jsonCommentURLDD.comment_data.Count - 1].cid;
                InstantiateComments (m_jsonCommentURLDD);
            }
			else  {
                m_LoadingPanelText.text = "您的留言板还没信息!";
                m_LoadingPanelImage.gameObject.SetActive(false);
                m_AddCommentsButton.SetActive(false);
            }

		} else {
            m_RetryPanel.SetActive (true);
            m_LoadingPanel.SetActive (false);
		}
	}

	//Commnets
	private void getMoreComments(object[] param) {
        // Follow-up reply: an empty page hides the add-comments button, and because
        // InstantiateComments isn't reached, m_isGetting stays set and Update stops paging; a
        // failure shows the retry panel over the existing list.
        HttpResponse moreResponse = param[0] as HttpResponse;

        if(moreResponse.IsSuccess()) {
            
			m_loadImage.enabled = false;
            m_jsonCommentURLDD = JsonReader.Deserialize<MCommentURLData>(moreResponse.GetDecodedResponse());

            if(m_jsonCommentURLDD.comment_data.Count != 0) {
                m_cid = m_jsonCommentURLDD.comment_data[m_jsonCommentURLDD.comment_data.Count - 1].cid;
                InstantiateComments (m_jsonCommentURLDD);
            }
            else {
                m_AddCommentsButton.SetActive(false);
            }
        } else {
            m_loadImage.enabled = false;
            m_RetryPanel.SetActive (true);
        }
	}

	/// <summary>
	/// Pages in as the user scrolls: SqrDistance is 0 when the button's position lies inside
	/// m_CanvasBounds, and the threshold of 10 also accepts points up to about 3.16 units outside
	/// it.
	/// </summary>
	void Update() {

        if(m_CanvasBounds.SqrDistance(m_AddCommentsButton.transform.position) < 10f && !m_isGetting) {
			MoreComments ();
		}
	}

	/// <summary>
	/// Opens the profile stored for the matching author name; an unknown name does nothing.
	/// </summary>
	public void GetAuthorID(string AuthorName){
		foreach(string a in m_authorID.Keys){
			if(a == AuthorName){
                Service.Get<PopupService>().ShowUserProfile(m_authorID[a]);
			}
		}
	}

	// retry button onCLick-ed
	public void OnRetryClicked() {
		
		// The full loading panel comes back only when no page has loaded yet (m_cid is 0);
		// otherwise the list stays visible.
		m_LoadingPanel.SetActive (m_cid == 0);
		m_RetryPanel.SetActive (false);
        // Retry refetches what failed: the next page once a page is shown, else the board shown: another user's, or
        // the home board (uid -1).
        if(m_cid != 0) MoreComments();
        else if(m_uid != -1) getComments();
        else getHomeComments();
	}

	/// <summary>
	/// Draws the player's just-posted comment at the top of the list, with the player's name and
	/// avatar, the current time and cid 0.
	/// </summary>
	private void UseAddedComment() {

		m_CommentPanels.SetActive (true);
		m_commentGroupPanel.SetActive(true);

		GameObject comments = Instantiate(m_CommentPanels, Vector2.zero, Quaternion.identity);
		comments.transform.SetParent(m_commentGroupPanel.transform, false);

        String nameToUse = Service.Get<ObriTro.GameStateManager>().GamePlayer.username;
        string avatarUrl = Service.Get<ObriTro.GameStateManager>().GamePlayer.avatar_url;

		comments.GetComponent<CommentValuesHandler>().UseCommentsData (string.Empty,
											  m_inputfield.text,
											  nameToUse,
											  CurrentTime(),
                                              avatarUrl,
                                              0,
                                              false);
		
		// First sibling puts the new comment above the loaded ones, and the button goes back to
		// the bottom.
		comments.transform.SetAsFirstSibling ();
		m_AddCommentsButton.transform.SetAsLastSibling ();

		comments.SetActive (true);
		// The extra child at the top shifts later pages by one; e.g. with 10 loaded, a post makes
		// the base 11, so the next page fills slots 11..20 after the 11 existing comments.
		m_lastIndexUsed++;

        // Hides the loading panel left over from an empty board, so the first post becomes
        // visible.
        if(m_LoadingPanel.activeInHierarchy) {
            m_LoadingPanel.SetActive(false);
        }
	}

    /// <summary>
    /// Seconds since the Unix epoch in UTC, truncated to int; it goes where loaded comments pass
    /// their date.
    /// </summary>
    private int CurrentTime() {
        TimeSpan timeSpan = DateTime.UtcNow - new DateTime(1970, 1, 1);
        int timestamp = (int) timeSpan.TotalSeconds;
        return timestamp;
    }

	//submit onClick"ed
	private void SubmitComment() {

        if(m_inputfield.text.Length < 2) {
            Service.Get<PopupService>().ShowToast("留言至少需要两个字。");
            return;
        }

        Service.Get<ObriTro.ServerService>().InsertComment(0, m_inputfield.text, new BELRENEXAction(InsertCommentCallback));
        Service.Get<PopupService>().ShowPolling();
	}

    /// <summary>
    /// Posts to m_uid's board, with the same 2-character minimum as SubmitComment.
    /// </summary>
    public void SubmitOtherUserComment() {

        if(m_inputfield.text.Length < 2) {
            Service.Get<PopupService>().ShowToast("留言至少需要两个字。");
            return;
        }

        Service.Get<ObriTro.ServerService>().InsertOtherUserComment(0, m_uid, m_inputfield.text, new BELRENEXAction(InsertCommentCallback));
        Service.Get<PopupService>().ShowPolling();
    }

    /// <summary>
    /// Shared reply for both posting paths: hides the polling indicator, then on success draws the
    /// comment locally and clears the input; on failure it keeps the typed text and shows an error
    /// toast.
    /// </summary>
    public void InsertCommentCallback(object[] param)
	{
        Service.Get<PopupService>().HidePolling();

        HttpResponse insertCommentResponse = param[0] as ObriTro.HttpResponse;

        if(insertCommentResponse.IsSuccess()) {
            UseAddedComment();
            Service.Get<PopupService>().ShowToast("留言成功!");
            m_inputfield.text = string.Empty;
        } else {
            Service.Get<PopupService>().ShowToast("发生不明错误!");
        }
	}
}
