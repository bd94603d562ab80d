/*
 * Fills one thread row with its picture url, subject, message and view count. On click it opens
 * the thread popup with the stored id and the subject text as currently shown.
 */
using UnityEngine;
using UnityEngine.UI;
using ObriTro;

public class MyThreadPanelHandler : MonoBehaviour {
	
	[SerializeField] GameObject m_imageFromUrl;
	[SerializeField] GameObject m_subjectText;
	[SerializeField] GameObject m_messageText;
	[SerializeField] GameObject m_viewsText;

	int m_id;
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void MyTextsContent(int id, string url ,string Subject, string Message, string Views)
	{
		m_id = id;
		m_imageFromUrl.GetComponent<SelfDownloadingImage>().Init(url);
		m_subjectText.GetComponent<Text>().text = Subject; 
		m_messageText.GetComponent<Text>().text = Message; 
		m_viewsText.GetComponent<Text>().text = Views; 
	}

	public void OnClick()
	{
		Service.Get<PopupService>().ShowThreadPopup(m_id, m_subjectText.GetComponent<Text>().text);
	}
}
