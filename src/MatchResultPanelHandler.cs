/*
 * One match-result card: MatchResultContent sets the avatar and name, and a tap sends the shown
 * name to MatchResultScript.GetUserProfile, which opens that user's profile.
 */
using UnityEngine;
using UnityEngine.UI;

public class MatchResultPanelHandler : MonoBehaviour {

    [SerializeField]
    private GameObject          m_imageFromUrl = null;
    [SerializeField]
    private GameObject          m_userNameText = null;
    [SerializeField]
    private MatchResultScript   m_mainScript = null;

	void Start () {
	}

	void Update () {
	}

	public void onClickedUser() {
		m_mainScript.GetUserProfile (m_userNameText.GetComponent<Text> ().text);
	}

	public void MatchResultContent(string url, string UserName) {
        m_imageFromUrl.GetComponent<SelfDownloadingImage>().Init (url);
		m_userNameText.GetComponent<Text> ().text = UserName;
	}
}
