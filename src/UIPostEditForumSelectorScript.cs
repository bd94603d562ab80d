/*
 * Clones one template button per forum in the player's forum data, then passes the chosen forum's
 * id to the input field, shows its name and hides the list, which also hides the closer object.
 */
using UnityEngine;

public class UIPostEditForumSelectorScript : MonoBehaviour
{

	[SerializeField]
	private CustomizeInputField m_inputField;
	[SerializeField]
	private GameObject buttonContainer;
	[SerializeField]
	private GameObject m_Closer;
	[SerializeField]
	private UnityEngine.UI.Text m_text;
	[SerializeField]
	private GameObject m_ButtonTemplate;
	// Use this for initialization
	void OnEnable(){
		// The closer object is visible only while this list is enabled.
		m_Closer.SetActive (true);
	}

	void OnDisable(){
		m_Closer.SetActive (false);
	}

	void Start () {

		// Start runs once, so reopening the list does not rebuild or duplicate the buttons.
		foreach( var data in GameUtility.GetGamePlayer().forum_data ){	
			var select_view = Instantiate (m_ButtonTemplate.gameObject);
			select_view.transform.SetParent (buttonContainer.transform, false);
			select_view.SetActive (true);
			var select_detail = select_view.gameObject.GetComponent<UIPostEditForumSelectorButton> ();
			select_detail.Init (data.name, data.fid);
		}
		// The template is hidden after cloning so it does not show as an extra button.
		this.m_ButtonTemplate.gameObject.SetActive (false);
	
	}

	public void OnSelected(string value , int id){
		m_inputField.OnForumChanged (id);
		this.m_text.text = value;
		// Disabling this object triggers OnDisable, which hides the closer.
		OnClose ();
	}

	public void OnClose(){
		this.gameObject.SetActive (false);
	}
}
