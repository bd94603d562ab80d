/*
 * Runs a five-tab footer: each toggle, when switched on, shows its screen through SetCanvasActive,
 * which hides the others and paints the chosen toggle gray and the rest white. Moving to any
 * screen except the post screen empties the image gallery built for a post. m_footerToggle needs
 * at least five entries, in order: main tabs, videos, post, two-column, home.
 */
using UnityEngine;
using UnityEngine.UI;
using ObriTro;

public class FooterMainScript : MonoBehaviour {

	enum CanvasName{MainTabsCanvas, HomeCanvas,TwoColumnToggle,PostCanvas,VideoCanvas}

	[SerializeField]
	GameObject[] m_footerToggle;

	[SerializeField]
	GameObject m_mainTabsCanvas;

	[SerializeField]
	GameObject m_videosCanvas;

	[SerializeField]
	GameObject m_homeCanvas;

	[SerializeField]
	GameObject m_twoColumnToggle;

	[SerializeField]
	GameObject m_postCanvas;

	[SerializeField]
	GameObject m_mainTabsHeaderCanvas;

	[SerializeField]
	OpenGalleryforImage  m_openGallery;

	Color m_grayColor;

	// Use this for initialization
	void Start () {

		// isOn is set before the listeners are added, so Footer1 does not fire for this initial
		// selection.
		m_footerToggle [0].GetComponent<Toggle> ().isOn = true;
		m_grayColor = new Color(0.85f,0.85f,0.85f);
		m_footerToggle [0].gameObject.GetComponent<Image> ().color = m_grayColor;

		m_footerToggle [0].GetComponent<Toggle> ().onValueChanged.AddListener (Footer1);
		m_footerToggle [1].GetComponent<Toggle> ().onValueChanged.AddListener (Footer2);
		m_footerToggle [2].GetComponent<Toggle> ().onValueChanged.AddListener (Footer3);
		m_footerToggle [3].GetComponent<Toggle> ().onValueChanged.AddListener (Footer4);
		m_footerToggle [4].GetComponent<Toggle> ().onValueChanged.AddListener (Footer5);
	}

	void Footer1(bool value){
		// Acting only on a switch to on while the screen is hidden ignores the off event from the
		// tab being left and avoids rebuilding a screen already shown.
		if (m_mainTabsCanvas.activeSelf == false && value == true) {
			SetCanvasActive (CanvasName.MainTabsCanvas);
		}
	}

	void Footer2(bool value){
		if (m_videosCanvas.activeSelf == false && value == true) {
			SetCanvasActive (CanvasName.VideoCanvas);
		}
	}

	void Footer3(bool value){
		if (m_postCanvas.activeSelf == false && value == true) {
			SetCanvasActive (CanvasName.PostCanvas);
		}
	}

	void Footer4(bool value){
		if (m_twoColumnToggle.activeSelf == false && value == true) {
			SetCanvasActive (CanvasName.TwoColumnToggle);
		}
	}

	void Footer5(bool value){
		if (m_homeCanvas.activeSelf == false && value == true) {
			SetCanvasActive (CanvasName.HomeCanvas);
		}
	}



	void SetCanvasActive(CanvasName canvas){
		
		// Everything, header included, is hidden first and only the chosen screen is shown again,
		// so exactly one screen stays active.
		m_mainTabsCanvas.SetActive (false);
		m_homeCanvas.SetActive (false);
		m_twoColumnToggle.SetActive (false);
		m_postCanvas.SetActive (false);
		m_mainTabsHeaderCanvas.SetActive (false);
		m_videosCanvas.SetActive (false);

		for(int i =0; i<m_footerToggle.Length; i++){
			m_footerToggle [i].GetComponent<Image> ().color = Color.white;
		}

		switch (canvas) {
		case CanvasName.MainTabsCanvas:
			m_mainTabsCanvas.SetActive (true);
			// Only the main tabs screen uses the separate header canvas.
			m_mainTabsHeaderCanvas.SetActive (true);
			ClearImages ();
			m_footerToggle [0].GetComponent<Image> ().color = m_grayColor;
			break;

		case CanvasName.VideoCanvas:
			m_videosCanvas.SetActive (true);
			ClearImages ();
			m_footerToggle [1].GetComponent<Image> ().color = m_grayColor;
			break;


		case CanvasName.PostCanvas:
			// The post screen keeps its gallery images, so switching here never clears them.
			m_postCanvas.SetActive (true);
			m_footerToggle [2].GetComponent<Image> ().color = m_grayColor;
			break;

		case CanvasName.TwoColumnToggle:
			m_twoColumnToggle.SetActive (true);
			ClearImages ();
			m_footerToggle [3].GetComponent<Image> ().color = m_grayColor;
			break;

		case CanvasName.HomeCanvas:
			m_homeCanvas.SetActive (true);
			ClearImages ();
			m_footerToggle [4].GetComponent<Image> ().color = m_grayColor;
			break;

		default:
			break;
		}
	}

	void ClearImages(){
		// Resets the gallery count to 1, destroys and forgets every picked image, then lets the
		// gallery update its add button.
		m_openGallery.m_numImages = 1;
		foreach (var obj in m_openGallery.m_images) {
			Destroy (obj);
		}
		m_openGallery.m_images.Clear();
		m_openGallery.ControlAddButton ();
	}
}
