/*
 * Shows a paged list of short status entries, either for the user given to Init or for the player
 * (MyInit), and lets the player post new ones. Init fetches at once and MyInit 0.5 s later, and
 * both replies go through getDoCallback into InstantiateDo, which clones the hidden template once
 * per entry. Update loads further pages with MoreVideos while the add button is near the
 * component's bounds and m_isGetting is clear, using m_lastDoid as the cursor. A posted entry
 * appears at the top through UseAddedDo only after the server accepts it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using JsonFx.Json;
using ObriTro;
using System;

public class DoURLMainScript : MonoBehaviour
{
	[SerializeField]
	private GameObject					m_DoPanels = null;
	[SerializeField]
	private GameObject 			 		m_AddDoButton = null;
	[SerializeField]
	private InfiniteRotation			m_loadImage = null;
	[SerializeField]
	private GameObject					m_DoGroupPanel = null;
	[SerializeField]
	private GameObject					m_RetryPanel = null;
	[SerializeField]
	private GameObject					m_LoadingPanel = null;
    [SerializeField]
    private Text                        m_LoadingPanelText = null;
    [SerializeField]
    private Image                       m_LoadingPanelImage = null;
    [SerializeField]
    private ScrollRect                  m_scrollView = null;
    [SerializeField]
    private InputField                  m_inputField = null;
    [SerializeField]
    private GameObject                  m_editPanel = null;

    /// <summary>
    /// The latest deserialized page; each response overwrites it.
    /// </summary>
    private MDoURLData				    m_jsonDoData = null;
	/// <summary>
	/// doid of the last entry in the latest non-empty page, used as the paging cursor; it stays -1
	/// until a page arrives, which OnRetryClicked reads as nothing loaded.
	/// </summary>
	private int							m_lastDoid;
    /// <summary>
    /// Blocks Update from paging; set before each request and cleared only by DelayFlagChange after
    /// a page is drawn, so an empty or failed response leaves paging stopped.
    /// </summary>
    private bool                        m_isGetting;
    private Bounds                      m_CanvasBounds;
    /// <summary>
    /// -1 selects the player's own list; Init sets it and MyInit leaves it as it is.
    /// </summary>
    private int                         m_myUID = -1;

    /// <summary>
    /// editpanel decides whether the posting panel is shown for this list.
    /// </summary>
    public void Init(int uid, bool editpanel) {

        m_editPanel.SetActive(editpanel);

        m_myUID = uid;
        m_LoadingPanel.SetActive (true);
		m_RetryPanel.SetActive (false);

        m_isGetting = true;

        // get bounds parameters
        RectTransform rt = this.GetComponent<RectTransform>();
        // Box from the RectTransform's anchored position and size; Update measures the add button
        // against it.
        m_CanvasBounds = new Bounds(rt.transform.InverseTransformVector(rt.anchoredPosition), rt.sizeDelta);

        m_lastDoid = -1;

        getDo ();
	}

    public void MyInit() {
        
        m_LoadingPanel.SetActive (true);
		m_RetryPanel.SetActive (false);

        m_isGetting = true;

        RectTransform rt = this.GetComponent<RectTransform>();
        m_CanvasBounds = new Bounds(rt.transform.InverseTransformVector(rt.anchoredPosition), rt.sizeDelta);
        m_lastDoid = -1;

        // Invoked by method name, so renaming getMyDo breaks this call without a compile error.
        Invoke("getMyDo", 0.5f);
    }

	private void enableThreads() {
		
		m_LoadingPanel.SetActive (false);
		m_RetryPanel.SetActive (false);
	}

    /// <summary>
    /// Adds the player's just-posted entry at the top, with the player's name and avatar and the
    /// current time; the paging cursor is left unchanged.
    /// </summary>
    private void UseAddedDo() {

        m_DoGroupPanel.SetActive (true);

        GameObject doPanel = Instantiate(m_DoPanels, Vector2.zero, Quaternion.identity);
		doPanel.transform.SetParent(m_DoGroupPanel.transform, false);
		doPanel.SetActive (true);

        var username = Service.Get<ObriTro.GameStateManager>().GamePlayer.username;
        var avatar_url = Service.Get<ObriTro.GameStateManager>().GamePlayer.avatar_url;
        doPanel.GetComponent<DoUrlHandler>().UseDoData (username, m_inputField.text, CurrentTime(), avatar_url);
        doPanel.transform.SetAsFirstSibling ();

        // The template is hidden again; the clone above was activated explicitly.
        m_DoPanels.SetActive(false);
        // Clears the loading panel left from an empty list so the first post shows.
        if(m_LoadingPanel.activeInHierarchy) {
            m_LoadingPanel.SetActive(false);
        }
    }

    /// <summary>
    /// Seconds since the Unix epoch in UTC, truncated to int, passed as UseDoData's dateline.
    /// </summary>
    private int CurrentTime() {
        TimeSpan timeSpan = DateTime.UtcNow - new DateTime(1970, 1, 1);
        int timestamp = (int) timeSpan.TotalSeconds;
        return timestamp;
    }

    /// <summary>
    /// Appends a page below the existing entries and keeps the add button last. isrefreshing is
    /// false in every call here, so any page under 10 entries hides the button; an empty page runs
    /// no iterations and hides nothing.
    /// </summary>
    private void InstantiateDo(bool isrefreshing, MDoURLData doData) {

        m_DoGroupPanel.SetActive (true);
        m_isGetting = true;

        for (int i = 0; i < doData.do_data.Count; i++) {

			GameObject doPanel = Instantiate(m_DoPanels, Vector2.zero, Quaternion.identity);
			doPanel.transform.SetParent(m_DoGroupPanel.transform, false);
			doPanel.SetActive (true);

            doPanel.GetComponent<DoUrlHandler>().UseDoData (doData.do_data[i].username, doData.do_data[i].message, doData.do_data[i].dateline, doData.do_data[i].avatar_url);
			doPanel.transform.SetAsLastSibling ();

            m_AddDoButton.transform.SetAsLastSibling ();

            // Checked inside the loop, so it repeats once per entry with the same result.
            if(doData.do_data.Count < 10 && !isrefreshing) {
				m_AddDoButton.SetActive(false);
			}
		}

		m_DoPanels.SetActive (false);

        // m_isGetting is cleared 0.2 s later, so Update can't request another page in that window.
        Invoke("DelayFlagChange", 0.2f);
	}

    private void DelayFlagChange() {
        m_isGetting = false;
    }

    public void getDo() {
        Service.Get<ObriTro.ServerService>().GetDo(0, m_myUID, new BELRENEXAction(getDoCallback));
	}

    public void getMyDo() {
        Service.Get<ObriTro.ServerService>().GetMyDo(0, new BELRENEXAction(getDoCallback));
    }

    /// <summary>
    /// Requests the entries after m_lastDoid, for m_myUID or, when it is -1, for the player, and
    /// shows the spinner until getMoreDoCallback runs.
    /// </summary>
    public void MoreVideos() {
        m_isGetting = true;
		m_loadImage.enabled = true;

        if(m_myUID != -1) {
            Service.Get<ObriTro.ServerService>().MoreDo(0, m_myUID, m_lastDoid, new BELRENEXAction(getMoreDoCallback));
        } else {
            Service.Get<ObriTro.ServerService>().MoreMyDo(0, m_lastDoid, new BELRENEXAction(getMoreDoCallback));
        }
	}

    /// <summary>
    /// First-page reply: entries set the cursor, are drawn, and hide the loading and retry panels.
    /// An empty list puts a message in the loading text, hides its image and the add button, and
    /// leaves m_isGetting set. A failure shows retry in place of loading.
    /// </summary>
    private void getDoCallback(object[] param) {
        
        HttpResponse getDoResponse = param[0] as ObriTro.HttpResponse;
        if(getDoResponse.IsSuccess()) {
            m_jsonDoData = JsonReader.Deserialize<MDoURLData>(getDoResponse.GetDecodedResponse());

            if(m_jsonDoData.do_data.Count != 0) {
                m_lastDoid = m_jsonDoData.do_data[m_jsonDoData.do_data.Count - 1].doid;
                InstantiateDo (false, m_jsonDoData);
                enableThreads ();

            } else {
                m_LoadingPanelText.text = "您还没写过心情。";
                m_LoadingPanelImage.gameObject.SetActive(false);
                m_AddDoButton.SetActive(false);
            }
        } else {
            m_RetryPanel.SetActive (true);
            m_LoadingPanel.SetActive (false);
        }
    }

    /// <summary>
    /// Follow-up reply: an empty page changes nothing visible but leaves m_isGetting set, so Update
    /// stops paging; a failure shows the retry panel over the list.
    /// </summary>
    private void getMoreDoCallback(object[] param) {

        HttpResponse getMoreDoResponse = param[0] as ObriTro.HttpResponse;

        if(getMoreDoResponse.IsSuccess()) {
            m_loadImage.enabled = false;
            m_jsonDoData = JsonReader.Deserialize<MDoURLData>(getMoreDoResponse.GetDecodedResponse());

            if(m_jsonDoData.do_data.Count != 0) {
                m_lastDoid = m_jsonDoData.do_data[m_jsonDoData.do_data.Count - 1].doid;
                InstantiateDo (false, m_jsonDoData);
            }
        } else {
            m_loadImage.enabled = false;
            m_RetryPanel.SetActive (true);
        }
    }

	/// <summary>
	/// Pages in when the add button's position lies inside m_CanvasBounds or within about 3.16
	/// units of it (squared distance under 10).
	/// </summary>
	void Update() {

		if(m_CanvasBounds.SqrDistance (m_AddDoButton.transform.position) < 10f && !m_isGetting) {
			MoreVideos();
		}
	}

	public void OnRetryClicked() {
		// The loading panel returns only when nothing has loaded yet (m_lastDoid is -1).
		m_LoadingPanel.SetActive (m_lastDoid == -1);
		m_RetryPanel.SetActive (false);
		// Retry asks again for what failed: the next page once a page is shown, else the list shown: by m_myUID, or
		// the player's own (-1).
		if(m_lastDoid != -1) MoreVideos ();
		else if(m_myUID != -1) getDo ();
		else getMyDo ();
	}

	/// <summary>
	/// Focuses the input field so typing can start.
	/// </summary>
	public void InputPressed() {
		m_inputField.ActivateInputField ();
	}

	/// <summary>
	/// Text under 2 characters only shows a toast; otherwise the polling indicator shows and the
	/// entry is posted.
	/// </summary>
	public void SubmitDo() {

        if(m_inputField.text.Length < 2) {
            Service.Get<PopupService>().ShowToast("心情至少需要两个字。");
            return;
        }

        Service.Get<PopupService>().ShowPolling();
		Service.Get<ObriTro.ServerService>().InsertDo (0, m_inputField.text, new BELRENEXAction(InsertDoCallback));
	}

	/// <summary>
	/// Hides the polling indicator; on success it adds the entry locally and clears the input, and
	/// on failure it keeps the text and shows an error toast.
	/// </summary>
	public void InsertDoCallback(object[] param)
	{
		Service.Get<PopupService>().HidePolling();

        HttpResponse insertDoResponse = param[0] as ObriTro.HttpResponse;
        if(insertDoResponse.IsSuccess()) {
            UseAddedDo ();
            Service.Get<PopupService>().ShowToast("心情提交成功!");
            m_inputField.text = string.Empty;
        } else {
            Service.Get<PopupService>().ShowToast("发生不明错误!");
        }
	}
}
