/*
 * Shows the player's favorite threads in pages. Init shows the loading panel and calls
 * CallGetFavoriteService one second later. Every response, first or follow-up, lands in
 * getRequestedFavorite, which records the last favid and builds one thread button per favorite.
 * Update fetches the next page once the add button comes near the component's bounds, and
 * m_canGetMore allows one request per full page of 10.
 */
using UnityEngine;
using UnityEngine.UI;
using JsonFx.Json;
using ObriTro;

public class UIFavoriteMainScript : MonoBehaviour
{
	[SerializeField]
	private GameObject					m_myFavePanel = null;
	[SerializeField]
	private GameObject 					m_FaveThread = null;
	[SerializeField]
	private GameObject 			 		m_addButton = null;
	[SerializeField]
	private InfiniteRotation			m_moreLoadingImage;
	[SerializeField]
	private GameObject					m_RetryPanel = null;
	[SerializeField]
	private GameObject					m_LoadingPanel = null;
	[SerializeField]
	private Image						m_LoadingPanelImage = null;
	[SerializeField]
	private Text						m_LoadingPanelText = null;

    /// <summary>
    /// favid of the last favorite in the latest non-empty page, used as the cursor for
    /// moreFavorite; it stays 0 until a page arrives, which OnRetryClicked reads as nothing loaded.
    /// </summary>
    private int                         m_lastFavid;
    private int 					    indextouse;
    private Bounds                      m_parentBounds;
	private MFavoriteData			    m_jsonFaveData = null;
    private Bounds 					    mybounds;
	/// <summary>
	/// Update clears it as soon as it sends a request.
	/// </summary>
	private bool                        m_canGetMore;


	public void Init() {

		m_myFavePanel.SetActive (false);
		m_RetryPanel.SetActive (false);

		m_LoadingPanel.SetActive (true);
		m_RetryPanel.SetActive (false);

        // Fetches after 1s; the bounds below are set at once, while m_canGetMore (false
        // until a full page arrives) keeps Update from paging.
        Invoke("CallGetFavoriteService", 1F);

		// The add button is moved under the favorites panel so it sits in the same list as the
		// thread buttons and can be kept last.
		m_addButton.transform.SetParent (m_myFavePanel.transform, false);

        RectTransform rt = this.GetComponent<RectTransform>();
        m_parentBounds = new Bounds(rt.transform.InverseTransformVector(rt.anchoredPosition), rt.sizeDelta);
	}

	private void enableThreads() {

		m_myFavePanel.SetActive (true);
		m_RetryPanel.SetActive (true);

		m_LoadingPanel.SetActive (false);
		m_RetryPanel.SetActive (false);
	}

    private void CallGetFavoriteService() {
		Service.Get<ObriTro.ServerService>().getFavorite(0, new BELRENEXAction(getRequestedFavorite));
	}

    /// <summary>
    /// Shows the spinner and requests favorites after m_lastFavid; the reply goes to the same
    /// handler as the first page.
    /// </summary>
    private void CallMoreFavoriteService() {
		
        m_moreLoadingImage.enabled = true;
        Service.Get<ObriTro.ServerService>().moreFavorite(0, m_lastFavid, new BELRENEXAction(getRequestedFavorite));
	}

	/// <summary>
	/// Because follow-ups land here too, an empty follow-up page also rewrites the loading text and
	/// hides the add button, and a failed one hides loading and shows retry.
	/// </summary>
	private void getRequestedFavorite(object[] param) {

        HttpResponse getFavoriteResponse = param[0] as ObriTro.HttpResponse;

        if(getFavoriteResponse.IsSuccess()) {
			m_moreLoadingImage.enabled = false;
            m_jsonFaveData = JsonReader.Deserialize<MFavoriteData>(getFavoriteResponse.GetDecodedResponse());

            if(m_jsonFaveData.favorite_data.Count > 0) {
                m_lastFavid = m_jsonFaveData.favorite_data[m_jsonFaveData.favorite_data.Count - 1].favid;
				InstantiateFave();
				enableThreads();
			} else {
				m_LoadingPanelText.text = "本板块暂无帖子";
				m_LoadingPanelImage.gameObject.SetActive(false);
				m_addButton.SetActive(false);
			}
		} else {
			m_LoadingPanel.SetActive(false);
			m_RetryPanel.SetActive(true);
		}
	}

	private void InstantiateFave() {

		for(int i = 0; i < m_jsonFaveData.favorite_data.Count; i++) {

			// Each favorite shows only its first thread_data entry, so that list must not be
			// empty.
			JsonFavoriteData favorite = m_jsonFaveData.favorite_data[i];

			GameObject threads = Instantiate(m_FaveThread, Vector2.zero, Quaternion.identity);
			threads.transform.SetParent(m_myFavePanel.transform, false);
			threads.SetActive(true);
            threads.GetComponent<ThreadButtonHandler>().Init(favorite.thread_data[0].tid, 
												   			 favorite.thread_data[0].image,
												   			 favorite.thread_data[0].subject,
												   			 favorite.thread_data[0].message,
												   			 favorite.thread_data[0].views.ToString());
			threads.transform.SetAsLastSibling ();
			m_addButton.transform.SetAsLastSibling ();
		}

		// A page under 10 is taken as the last: the button is hidden and paging stops; exactly 10
		// allows one more request.
		if(m_jsonFaveData.favorite_data.Count < 10) {
            m_addButton.SetActive (false);
			m_canGetMore = false;
		} else 
            m_canGetMore = true;		
	}

	/// <summary>
	/// Fires when the button's squared distance to m_parentBounds is under 10 (inside, or within
	/// about 3.16 units); clearing m_canGetMore right after the call limits each page to one
	/// request, and a failed request leaves it false.
	/// </summary>
	void Update() {

        if(m_parentBounds.SqrDistance (m_addButton.transform.position) < 10f && m_canGetMore) {
			CallMoreFavoriteService ();
			m_canGetMore = false;
		}
	}

	//Retry BUtton callback
	public void OnRetryClicked() {
		
		// Shows the full loading panel even over a list already shown; m_lastFavid of 0 selects
		// the first-page request, otherwise the next page.
		m_LoadingPanel.SetActive (true);
		m_RetryPanel.SetActive (false);
		if (m_lastFavid == 0)
			CallGetFavoriteService();
		else
			CallMoreFavoriteService();
	}
}
