/*
 * Loads the player's threads from the server page by page and lists them as rows cloned from a
 * template. Init shows the loading panel and requests the first page. Every response arrives in
 * getRequestedMyThread, which records the last thread id, adds rows and shows the list, or else
 * reports an empty board or shows the retry panel. Update asks for the next page when the add
 * button nears the panel bounds, and m_canGetMore lets only one request start per full page.
 */
using UnityEngine;
using UnityEngine.UI;
using ObriTro;
using JsonFx.Json;
using System.Linq;

public class MyThreadMainScript : MonoBehaviour {
	[SerializeField] GameObject m_myThreadPanel;
	[SerializeField] GameObject m_myThread;
	[SerializeField] GameObject m_addButton;
	[SerializeField] InfiniteRotation m_moreLoadingImage;

	[SerializeField] GameObject m_RetryPanel;
	[SerializeField] GameObject m_LoadingPanel;
	[SerializeField] Image m_LoadingPanelImage;
	[SerializeField] Text m_LoadingPanelText;

	/// <summary>
	/// Tid of the last thread received, used as the cursor for the next page. It stays 0 until a
	/// non-empty page arrives, and OnRetryClicked reads 0 as no page loaded yet.
	/// </summary>
	int m_lastThreadTid;
	/// <summary>
	/// Rows added so far, which is also the first sibling index for the next page's rows.
	/// </summary>
	int m_lastIndexUsed;

	Bounds m_parentBounds;
	Bounds mybounds;

	bool m_canGetMore;

	// Use this for initialization
	public void Init () 
	{
		//hide panels and show loading initially
		m_myThreadPanel.SetActive(false);
		m_RetryPanel.SetActive(false);
		m_LoadingPanel.SetActive(true);
		m_RetryPanel.SetActive(false);

		CallGetMyThreadService();
		m_addButton.transform.SetParent(m_myThreadPanel.transform,false);

		RectTransform parentRectTransform = GetComponent<RectTransform>();
        m_parentBounds = new Bounds(parentRectTransform.transform.InverseTransformVector(parentRectTransform.anchoredPosition), parentRectTransform.sizeDelta);
	}

	void enableThreads()
	{
		m_myThreadPanel.SetActive(true);
		m_RetryPanel.SetActive(true);
		m_LoadingPanel.SetActive(false);
		m_RetryPanel.SetActive(false);
	}

	void CallGetMyThreadService()
	{
		//last tid = 0 for first ever
		Service.Get<ServerService>().GetMyThread(0, new BELRENEXAction(getRequestedMyThread));   
	}

	void CallMoreMyThreadService()
	{
		m_moreLoadingImage.enabled = true;
		Service.Get<ServerService>().MoreMyThread(0, m_lastThreadTid, new BELRENEXAction(getRequestedMyThread)); 
	}

	private void getRequestedMyThread(object[] param)
	{
		HttpResponse result = param[0] as HttpResponse;
		
		if(result.IsSuccess())
		{
			m_moreLoadingImage.enabled = false;
			
			Debug.Log ("RESPONSE SUCCESSFUL");
			
			//instantiate every panel & need to check if its the first or nxt thread bein added
			MThreadData threadPanelData = JsonReader.Deserialize<MThreadData>(result.GetDecodedResponse());

			if(threadPanelData.thread_data.Count > 0)
			{
				m_lastThreadTid = threadPanelData.thread_data[threadPanelData.thread_data.Count-1].tid;

				InstantiateThread(threadPanelData);

				enableThreads();
			}
			else
			{
				// A later page that comes back empty also lands here. The add button is hidden and
				// m_canGetMore stays false, so no further requests start.
				m_LoadingPanelText.text = "本板块暂无帖子";
				m_LoadingPanelImage.gameObject.SetActive(false);
				m_addButton.SetActive(false);
			}
		}
		else
		{	
			//when service fail
			m_LoadingPanel.SetActive(false);
			m_RetryPanel.SetActive(true);
		}
	}

	void InstantiateThread(MThreadData currentData)
	{
		// Rows go at sibling indices from m_lastIndexUsed onward. Example: second page of 10 after 10
		// rows gives j from 10 to 19 and data indices 0 to 9.
		for(int i=currentData.thread_data.Count+m_lastIndexUsed, j=m_lastIndexUsed; j<i; j++)
		{
			GameObject clone = Instantiate(m_myThread, Vector2.zero, Quaternion.identity);
			clone.transform.SetParent(m_myThreadPanel.transform, false);
			clone.SetActive(true);
			clone.GetComponent<MyThreadPanelHandler>().MyTextsContent(currentData.thread_data[j-m_lastIndexUsed].tid, currentData.thread_data[j-m_lastIndexUsed].image, currentData.thread_data[j-m_lastIndexUsed].subject, currentData.thread_data[j-m_lastIndexUsed].message, currentData.thread_data[j-m_lastIndexUsed].views.ToString()); 
			clone.transform.SetSiblingIndex(j);
		}

		m_lastIndexUsed += currentData.thread_data.Count;

		// A page shorter than GameConstants.thread_Limit is taken as the last one; only a full
		// page re-enables paging.
		if(currentData.thread_data.Count < GameConstants.thread_Limit)
		{
			m_addButton.SetActive(false);
			m_canGetMore = false;
		}
		else
		{
			m_addButton.transform.SetSiblingIndex(m_myThreadPanel.transform.childCount+2);
			m_canGetMore = true;
		}
	}

	// Update is called once per frame
	void Update () 
	{
		// SqrDistance is zero inside the bounds, so a value under 10 means within about 3.16
		// units. The flag is cleared right away so the request fires once rather than every frame.
		if(m_parentBounds.SqrDistance(m_addButton.transform.position)<10f && m_canGetMore == true)
		{
			CallMoreMyThreadService();
			m_canGetMore = false;
		}
	}

	public void OnRetryClicked()
	{
		m_LoadingPanel.SetActive(true);
		m_RetryPanel.SetActive(false);
		// A zero cursor means no page has arrived, so the first page is requested again; otherwise
		// the page after m_lastThreadTid is requested.
		if(m_lastThreadTid == 0)
			Service.Get<ServerService>().GetMyThread(0, new BELRENEXAction(getRequestedMyThread));
		else
			CallMoreMyThreadService();
	}
}
