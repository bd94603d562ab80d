/*
 * Runs a paged video list with pull-to-refresh. Start shows the loading panel and requests the
 * first page; each response callback deserializes MVideoData, records the first and last vid, and
 * passes the entries to InstantiateVideos, which clones the panel template into the group panel.
 * Pulling the list scales an indicator, and at full scale it requests a refresh using m_firstVid.
 * Update requests the next page using m_lastVid when the add-more button nears the canvas bounds.
 * m_isGetting blocks repeat page loads until 0.2 seconds after a batch is placed.
 */
using UnityEngine;
using UnityEngine.UI;
using ObriTro;

public class VideoMainScript : MonoBehaviour {
	[SerializeField]private GameObject m_VideoPanels;
	[SerializeField]private GameObject m_AddVideoButton;
	[SerializeField]private InfiniteRotation m_loadImage;
	[SerializeField]private GameObject m_VideoGroupPanel;
	[SerializeField]private GameObject m_RetryPanel;
	[SerializeField]private GameObject m_LoadingPanel;
	[SerializeField]private Text 	   m_LoadingPanelText;
	[SerializeField]private Image		m_LoadingPanelImage;
	[SerializeField]private ScrollRect  m_scrollView;
	[SerializeField]private GameObject TopScaledObject;
	[SerializeField]private GameObject m_refreshPanel;
	[SerializeField]private Text 		m_refreshText;
	[SerializeField]private Text 		m_timeText;
	[SerializeField]private UIVideoWebviewHandler m_webview;

	/// <summary>
	/// True from the moment a refresh is triggered until its batch is placed or the request fails;
	/// while set, the indicator can neither rearm nor retrigger.
	/// </summary>
	private bool m_refreshingVideos;

	private MVideoData m_jsonVideoDD;
	/// <summary>
	/// Both vids stay -1 until a first page arrives, and OnRetryClicked uses -1 to tell a first
	/// load from paging.
	/// </summary>
	private int m_lastVid;
	private int m_firstVid;
	private int m_lastPanelUsed;
	/// <summary>
	/// Keeps Update from starting another page load. It is set by Start, MoreVideos and
	/// InstantiateVideos, and cleared only by DelayFlagChange.
	/// </summary>
	private bool m_isGetting;
	/// <summary>
	/// Armed when the indicator returns to scale 1 and consumed when a refresh fires, so each pull
	/// triggers at most one refresh.
	/// </summary>
	private bool m_canCallUpdate;
	private Bounds m_CanvasBounds;
	// Use this for initialization
	public void Start () {
		m_LoadingPanel.SetActive (true);
		m_RetryPanel.SetActive (false);
		m_isGetting = true;
		m_refreshingVideos = false;
		m_canCallUpdate = false;
		RectTransform rect = (RectTransform)GetComponent(typeof(RectTransform));
		// Bounds of this object's rect, centred on its anchored position passed through
		// InverseTransformVector; Update tests the add-more button's distance against it.
		m_CanvasBounds = new Bounds(rect.transform.InverseTransformVector(rect.anchoredPosition), rect.sizeDelta);
		m_scrollView.onValueChanged.AddListener((Vector2 pos) =>{
			TopReference();
		});
		TopScaledObject.GetComponent<InfiniteRotation>().enabled = false;
		m_lastVid = -1;
		m_firstVid = -1;
		getVideo ();
	}
	private void enableThreads() {
		m_VideoGroupPanel.SetActive (true);
		m_refreshPanel.SetActive (true);
		m_LoadingPanel.SetActive (false);
		m_RetryPanel.SetActive (false);
	}
	private void TopReference()
	{
		// Example: the group panel pulled to y = -250 gives scale 2.5. Above y = -100 the scale
		// clamps to 1, and below -300 it clamps to 3, so the exact 1 and 3 tests below hold only
		// at the clamp ends.
		float finalScaleValue = Mathf.Clamp (-m_VideoGroupPanel.GetComponent<RectTransform> ().anchoredPosition.y / 100, 1, 3);
		TopScaledObject.GetComponent<RectTransform> ().localScale = new Vector2 (finalScaleValue, finalScaleValue);
		if (m_canCallUpdate) {
			// A refresh fires only at full pull, only once armed, and only when none is running.
			if (TopScaledObject.GetComponent<RectTransform> ().localScale.x == 3 && m_refreshingVideos == false) {
				m_refreshText.text = "正在刷新";
				TopScaledObject.GetComponent<InfiniteRotation> ().enabled = true;
				UpdateVideo ();
				m_refreshingVideos = true;
				m_canCallUpdate = false;
			}

		}
		// Returning to rest with no refresh running rearms the trigger and restores the pull
		// label.
		if (TopScaledObject.GetComponent<RectTransform> ().localScale.x == 1 && m_refreshingVideos == false) {
			m_refreshText.text = "下拉刷新";
			m_canCallUpdate = true;
		}

	}
	private void InstantiateVideos(bool isrefreshing, MVideoData videoData){
		m_isGetting = true;
		for (int i = 0; i < videoData.videocache_data.Count; i++) {
			GameObject newVideocache = Instantiate(m_VideoPanels, Vector2.zero, Quaternion.identity);
			newVideocache.transform.SetParent(m_VideoGroupPanel.transform, false);
			newVideocache.SetActive(true);
			newVideocache.GetComponent<VideoValueHandler>().AddValuesToFields(videoData.videocache_data[i].tid,
				                                                              videoData.videocache_data[i].author,
				                                                              videoData.videocache_data[i].subject, 
				                                                              videoData.videocache_data[i].vid, 
				                                                              videoData.videocache_data[i].video_url,
				                                                              videoData.videocache_data[i].image_url);
			// A refresh batch goes to indices 0, 1, and so on, so the new entries sit above the
			// old ones in server order; a paging batch is appended.
			if (!isrefreshing) {
				newVideocache.transform.SetAsLastSibling ();
			} else {
				newVideocache.transform.SetSiblingIndex(i);
			}
				// After each clone the add-more button is moved last again, so it always trails
				// the list and its position tracks the list's end.
				m_AddVideoButton.transform.SetAsLastSibling ();

			// A paging batch smaller than GameConstants.video_limit counts as the final page and
			// hides the add-more button. Because the check is inside the loop, an empty batch
			// never hides it.
			if (videoData.videocache_data.Count < GameConstants.video_limit && !isrefreshing) {
				m_AddVideoButton.SetActive(false);
			}

		}

		if(m_refreshingVideos == true){
			m_refreshingVideos = false;
			TopScaledObject.GetComponent<InfiniteRotation> ().enabled = false;
			m_refreshText.text = "刷新完成";
		}
		m_VideoPanels.SetActive (false);
		// Invoke finds DelayFlagChange by its name string, so renaming that method silently stops
		// m_isGetting from ever clearing.
		Invoke ("DelayFlagChange",0.2f);
	}
	private void DelayFlagChange() {
		m_isGetting = false;
	}
	public void getVideo () {
		Service.Get<ServerService> ().VideoCacheURL (0,getVideoCache);
	}
	public void MoreVideos(){
		m_isGetting = true;
		m_loadImage.enabled = true;
		Debug.LogError (m_lastVid);
		Service.Get<ServerService> ().MoreVideoCacheURL (0,m_lastVid,getMoreVideo);
	}
	public void UpdateVideo () {
		Service.Get<ServerService> ().UpdateVideoCacheURL (0,m_firstVid,getUpdateVideo);
	}
	private void getVideoCache(object[] param){
		HttpResponse res = param[0] as HttpResponse;
		if( res.IsSuccess() )
		{
			m_jsonVideoDD = JsonFx.Json.JsonReader.Deserialize<MVideoData>(res.GetDecodedResponse());
			// An empty first page keeps the loading panel up, shows the empty-state text, and
			// hides the panel's image.
			if(m_jsonVideoDD.videocache_data.Count!=0){
			// The first vid is what a refresh sends and the last vid is what paging sends, so
			// these bound the range already shown.
			m_firstVid = m_jsonVideoDD.videocache_data[0].vid;
			m_lastVid = m_jsonVideoDD.videocache_data[m_jsonVideoDD.videocache_data.Count-1].vid;
			InstantiateVideos(false,m_jsonVideoDD);
			SaveTimeToPlayerPrefs ("videos_cachetime");
			enableThreads();
			}
			else {
				m_LoadingPanelText.text = "本板块暂无帖子";
				m_LoadingPanelImage.gameObject.SetActive(false);
			}
		}
		else {
			m_RetryPanel.SetActive(true);
			m_LoadingPanel.SetActive(false);
		}
	}
	private void SaveTimeToPlayerPrefs(string filename){
		// Whole seconds since the Unix epoch in UTC, stored under the given key and shown by
		// Update as elapsed time.
		System.TimeSpan t = System.DateTime.UtcNow - new System.DateTime(1970, 1, 1);
		int current_time = (int)t.TotalSeconds;
		PlayerPrefs.SetInt (filename, current_time);
	}
	private void getMoreVideo(object[] param){
		HttpResponse res = param[0] as HttpResponse;
		if( res.IsSuccess() )
		{
			m_loadImage.enabled = false;
			m_jsonVideoDD = JsonFx.Json.JsonReader.Deserialize<MVideoData>(res.GetDecodedResponse());

			// An empty page places nothing and leaves m_isGetting set, so Update requests no
			// further pages.
			if(m_jsonVideoDD.videocache_data.Count!=0){
				m_lastVid = m_jsonVideoDD.videocache_data[m_jsonVideoDD.videocache_data.Count-1].vid;
				InstantiateVideos(false,m_jsonVideoDD);
			}
		} else {
			m_loadImage.enabled = false;
			// A paging failure shows the retry panel over the existing list without bringing back
			// the loading panel.
			m_RetryPanel.SetActive(true);
		}

	}
	private void getUpdateVideo(object[] param){
		HttpResponse res = param[0] as HttpResponse;

		if( res.IsSuccess() )
		{
			m_loadImage.enabled = false;
			m_jsonVideoDD = JsonFx.Json.JsonReader.Deserialize<MVideoData>(res.GetDecodedResponse());
			// m_firstVid moves only when the refresh returned entries. InstantiateVideos runs
			// either way and is what clears m_refreshingVideos and sets the done label.
			if(m_jsonVideoDD.videocache_data.Count > 0){
				TopScaledObject.GetComponent<InfiniteRotation> ().enabled = false;
				m_firstVid = m_jsonVideoDD.videocache_data[0].vid;
			}
			InstantiateVideos(true,m_jsonVideoDD);
			SaveTimeToPlayerPrefs ("videos_cachetime");
		} else {
			// The gauge stops, so its return to scale 1 arms the next pull.
			m_refreshingVideos = false;
			TopScaledObject.GetComponent<InfiniteRotation> ().enabled = false;
		}
	}

	private void Update() {
		// Updates the elapsed-time label every frame; GetInt returns 0 when no cache time has been
		// saved yet.
		m_timeText.text = Utilities.FormattedTimeSince(PlayerPrefs.GetInt("videos_cachetime"), false);

		// A squared distance under 10 means the add-more button's world position lies within about
		// 3.16 units of the bounds.
		if (m_CanvasBounds.SqrDistance(m_AddVideoButton.transform.position)<10 && !m_isGetting) {
			MoreVideos();
		}
	}
	public void OnRetryClicked() 
	{
		
		// The loading panel comes back only when no page has been shown yet; otherwise the list
		// stays visible during the retry.
		m_LoadingPanel.SetActive (m_lastVid == -1);
		m_RetryPanel.SetActive (false);
		// Retry reuses the paging request with the current last vid: as the next page once a page is shown, else (-1)
		// as the first load.
		if (m_lastVid != -1) MoreVideos ();
		else Service.Get<ServerService> ().MoreVideoCacheURL (0,m_lastVid,getVideoCache);
	}
	public void OnVideoClicked(string url) 
	{
		m_webview.ShowWebview (url);
	}
}
