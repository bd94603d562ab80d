/*
 * Requests match-making results for two trait lists and shows one card per returned user. Init
 * shows the loading panel and sends the request, and getRequestedMatchMaking then builds the
 * cards, shows an empty-result message, or shows the retry panel on failure. The names and uids of
 * shown users are kept in m_authorID, so a tapped card can open its profile through
 * GetUserProfile.
 */
using UnityEngine;
using UnityEngine.UI;
using JsonFx.Json;
using System.Collections.Generic;
using ObriTro;
public class MatchResultScript : MonoBehaviour
{
	[SerializeField]
	private GameObject					m_matchResultPanel = null;
	[SerializeField]
	private GameObject 					m_resultPanel = null;
	[SerializeField]
	private InfiniteRotation			m_moreLoadingImage = null;
	[SerializeField]
	private GameObject					m_RetryPanel = null;
	[SerializeField]
	private GameObject					m_LoadingPanel = null;
	[SerializeField]
	private Image						m_LoadingPanelImage = null;
	[SerializeField]
	private Text						m_LoadingPanelText = null;

    /// <summary>
    /// Display name to uid for each shown result.
    /// </summary>
    private Dictionary<string, int>		m_authorID = null;

	public void Init(List<int> user_trait, List<int> partner_trait) {
		
        m_matchResultPanel.SetActive (false);
		m_RetryPanel.SetActive (false);
		m_LoadingPanel.SetActive (true);
		m_RetryPanel.SetActive (false);

        CallGetMatchMakingService(user_trait, partner_trait);

        RectTransform rt = this.GetComponent<RectTransform>();
		m_authorID = new Dictionary<string, int>();
	}

	/// <summary>
	/// Shows the results and hides the loading panel; the retry panel ends hidden.
	/// </summary>
	private void enableThreads() {
		
        m_matchResultPanel.SetActive (true);
		m_RetryPanel.SetActive (true);

		m_LoadingPanel.SetActive (false);
		m_RetryPanel.SetActive (false);
	}

    private void CallGetMatchMakingService(List<int> user_trait, List<int> partner_trait) {
        Service.Get<ObriTro.ServerService>().GetMatchMaking(0, user_trait, partner_trait, new BELRENEXAction(getRequestedMatchMaking));
    }

    /// <summary>
    /// On success it hides the spinner and either builds the cards or, with no results, puts a
    /// message in the loading text and hides its image; on failure it hides loading and shows
    /// retry.
    /// </summary>
    private void getRequestedMatchMaking(object[] param) {
		
        HttpResponse matchResultResponse = param[0] as HttpResponse;

        if(matchResultResponse.IsSuccess()) {
            m_moreLoadingImage.enabled = false;
			Debug.Log("RESPONSE SUCCESSFUL");
            MMatchMakingData data = JsonReader.Deserialize<MMatchMakingData>(matchResultResponse.GetDecodedResponse());

            if(data.match_making_data.Count > 0) {
				InstantiateThread(data);
				enableThreads();
			} else {
				m_LoadingPanelText.text = "没有跟您有缘的用户";
				m_LoadingPanelImage.gameObject.SetActive(false);
			}
		} else {
			m_LoadingPanel.SetActive(false);
			m_RetryPanel.SetActive(true);
		}
	}

	//INSTANTIANTE THREAD
	private void InstantiateThread(MMatchMakingData currentData) {

		// Adds cards in response order, each at the sibling index of its position.
		int dataCount = currentData.match_making_data.Count;

		for(int i = 0; i < dataCount; i++) {

            GameObject result = Instantiate(m_resultPanel, Vector2.zero, Quaternion.identity);
            result.transform.SetParent(m_matchResultPanel.transform, false);
            result.SetActive(true);
            result.GetComponent<MatchResultPanelHandler>().MatchResultContent(currentData.match_making_data[i].avatar_url,
                                                                                 currentData.match_making_data[i].username);

            result.transform.SetSiblingIndex(i);

			// Usernames in a response must be unique, since Add rejects a key already present.
			m_authorID.Add(currentData.match_making_data[i].username, currentData.match_making_data[i].uid);
		}
	}

	/// <summary>
	/// Scans the stored names and opens the profile of the matching uid; an unknown name does
	/// nothing.
	/// </summary>
	public void GetUserProfile(string AuthorName){
		foreach(string a in m_authorID.Keys){
			if(a == AuthorName){
                Service.Get<PopupService>().ShowUserProfile(m_authorID[a]);
			}
		}
	}

	void Update() {
	}
}
