/*
 * Shows one user's profile. Init stores the uid, shows the loading panel and requests the user
 * from ServerService, while a coroutine clones the bottom-button template once per icon name. The
 * server callback fills the top panel with username, group title and avatar, or shows an
 * empty-state message, or on failure swaps to the retry panel, whose button repeats the request.
 * Each clone gets a sibling index that UserProfileBottom later reads to choose what it opens.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using ObriTro;

public class UIUserProfileScript:MonoBehaviour
{
	[SerializeField]private GameObject m_topText;
	[SerializeField]private GameObject m_topEmail;
	[SerializeField]private GameObject m_topGroupTitle;
	[SerializeField]private SelfDownloadingImage m_profileImage;
	[SerializeField]private GameObject m_bottomButton;
	[SerializeField]private GameObject m_bottomPanel;
	[SerializeField]private GameObject m_LoadingPanel;
	[SerializeField]private Text m_LoadingPanelText;
	[SerializeField]private InfiniteRotation m_loadImage;
	[SerializeField]private GameObject m_RetryPanel;
	[SerializeField]private GameObject m_TopPanel;
	[SerializeField]private GameObject m_BottomPanel;

	public int m_uid;

	//icons, right, left
	public void Init(int uid){
		m_uid = uid;
		m_LoadingPanel.SetActive (true);
		GetUser ();
		// Icon and right-text lists are read in step by index, so rightTextValue needs at least as
		// many entries as iconName. leftTextValue stays empty, and BottomPanelDelay does not read
		// it.
		List<string> iconName = new List<string>();
		iconName.Add ("68x - Speech");
		iconName.Add ("68x - Smiley");

		List<string> rightTextValue = new List<string>();
		rightTextValue.Add ("留言板");
		rightTextValue.Add ("心情墙");

		List<string> leftTextValue = new List<string>();
		StartCoroutine(BottomPanelDelay(iconName, rightTextValue, leftTextValue));
	}

	IEnumerator BottomPanelDelay(List<string> iconName, List<string> rightTextValue, List<string> leftTextValue)
	{
		yield return new WaitForSeconds (0f);
		// Clones spawn at the template's x and y, but SetParent with false keeps that as a local
		// position under the bottom panel.
		Vector2 bottomButtonLoc = new Vector2 (m_bottomButton.transform.position.x, m_bottomButton.transform.position.y);
		for (int i = 0; i < iconName.Count; i++) {
			GameObject newElement = Instantiate(m_bottomButton, bottomButtonLoc, Quaternion.identity);
			newElement.transform.SetParent(m_bottomPanel.transform, false);
			// This sibling index is what UserProfileBottom casts to its panel id, so clone 0 opens
			// comments and clone 1 the URL popup.
			newElement.transform.SetSiblingIndex (i);
			newElement.GetComponent<UserProfileBottom>().AddIcon(iconName[i]);
			newElement.GetComponent<UserProfileBottom>().RightText(rightTextValue[i]);
		}
		// The template is hidden only after the loop, so the clones copy its active state.
		m_bottomButton.SetActive (false);
	}
	private void enableThreads() {
		m_LoadingPanel.SetActive(false);
		m_RetryPanel.SetActive(false);
	}

	private void GetUser() {
		m_loadImage.enabled = true;
		Service.Get<ServerService>().GetUser(0, m_uid, new BELRENEXAction(GetUserCallback));
	}
	/// <summary>
	/// A failed request swaps the loading panel for the retry panel.
	/// </summary>
	public void GetUserCallback(object[] param)
	{
		HttpResponse res = param[0] as HttpResponse;

		// The response is the first callback argument, and IsSuccess picks between the profile or
		// empty path and the retry path.
		if( res.IsSuccess() )
		{
			MUserData userData = JsonFx.Json.JsonReader.Deserialize<MUserData>(res.GetDecodedResponse());
			// An empty user_data list keeps the loading panel up with a message and hides the
			// spinner instead of revealing the profile.
			if (userData.user_data.Count > 0) {
				m_loadImage.enabled = false;
				m_LoadingPanel.SetActive (false);
				m_TopPanel.SetActive (true);
				m_BottomPanel.SetActive (true);
				// Only the first user entry is shown, and its username goes into the m_topEmail
				// text.
				m_topEmail.GetComponent<Text>().text = userData.user_data[0].username;
				m_topGroupTitle.GetComponent<Text>().text = userData.user_data[0].grouptitle;
				m_profileImage.Init(userData.user_data[0].avatar_url);
			} else {
				m_LoadingPanelText.text = "本板块暂无帖子";
				m_loadImage.gameObject.SetActive (false);
			}

		} else {
			m_LoadingPanel.SetActive (false);
			m_RetryPanel.SetActive (true);
		}

	}
	public void OnRetryClicked() 
	{
		// Brings back the loading panel and reissues the same uid request, which lands in
		// GetUserCallback again.
		m_LoadingPanel.SetActive (true);
		m_RetryPanel.SetActive (false);
		GetUser ();
	}
}
