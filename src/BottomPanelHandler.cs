/*
 * Sets up one bottom panel button and acts on its clicks by the button's position among its
 * siblings. Index 0 opens home comments, 1 the MyDoURL view, 2 the missions canvas and 3 the
 * settings panel, and each asks for login first when the player is logged out.
 */
using UnityEngine;
using UnityEngine.UI;

public class BottomPanelHandler : MonoBehaviour {

	enum BottomPanel{FirstBottomPanel,SecondBottomPanel,ThirdBottomPanel,FourthBottomPanel,FifthBottomPanel}

	[SerializeField]
	GameObject m_iconImage;

	[SerializeField]
	GameObject m_rightText;

	[SerializeField]
	GameObject m_leftText;

	[SerializeField]
	MainControl m_mainControl;

	[SerializeField]
	GameObject m_settingsCanvas;

	// Use this for initialization
	void Start () {

		GetComponent<Button> ().onClick.AddListener (()=>{onClickButton();});
		m_leftText.SetActive (false);
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void AddIcon(string IconName){
		// Loads the sprite from a Resources/Icons folder; an unknown name leaves the icon with no
		// sprite.
		m_iconImage.GetComponent<Image> ().sprite = Resources.Load ("Icons/" + IconName, typeof(Sprite)) as Sprite;
	}

	public void LeftText(string label){
		m_leftText.GetComponent<Text> ().text = label;
	}

	public void RightText(string label){
		m_rightText.GetComponent<Text> ().text = label;
	}

	void onClickButton(){
		// Reordering the panels in the hierarchy changes which action a button runs.
		switch((BottomPanel)transform.GetSiblingIndex()){
		case BottomPanel.FirstBottomPanel:
			Debug.LogError (GameUtility.GetGamePlayer ().is_logged_in);
			if (GameUtility.GetGamePlayer ().is_logged_in == false) {
				ObriTro.Service.Get<PopupService> ().LoginPopup ();
			} else {
				ObriTro.Service.Get<PopupService> ().ShowHomeComments ();
			}
				break;

		case BottomPanel.SecondBottomPanel:
			if (GameUtility.GetGamePlayer ().is_logged_in == false) {
				ObriTro.Service.Get<PopupService> ().LoginPopup ();
			} else {
				ObriTro.Service.Get<PopupService> ().ShowMyDoURL();
			}
			break;

		case BottomPanel.ThirdBottomPanel:
			if (GameUtility.GetGamePlayer ().is_logged_in == false) {
				ObriTro.Service.Get<PopupService> ().LoginPopup ();
			} else {
				ObriTro.Service.Get<PopupService> ().ShowMissionsCanvas();
			}
			break;

		// The fifth and any later index do nothing.
		case BottomPanel.FourthBottomPanel:
			if (GameUtility.GetGamePlayer ().is_logged_in == false) {
				ObriTro.Service.Get<PopupService> ().LoginPopup ();
			} else {
				m_settingsCanvas.SetActive (true);
				m_settingsCanvas.GetComponent<ScrollCanvasSlide> ().SlideIn ();
			}
			break;


		default:
			break;
		}
	}
}
