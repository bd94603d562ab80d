/*
 * Fills one video list entry with its subject, author and thumbnail URL, and keeps the video URL
 * and tid for its click handlers. A video click goes back to VideoMainScript to open the URL, and
 * an info click opens the thread popup for the tid. The vid argument is not stored.
 */
using UnityEngine;
using UnityEngine.UI;
using ObriTro;

public class VideoValueHandler : MonoBehaviour {
	[SerializeField]private Text m_videoText;
	[SerializeField]private Text m_videoAuthor;
	[SerializeField]private VideoMainScript m_parent;
	[SerializeField]private SelfDownloadingImage m_videoButton;
	private int m_myTID;
	private string m_myVideo;
	// Use this for initialization
	private void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void OnVidClicked() 
	{
		m_parent.OnVideoClicked(m_myVideo);
	}
	
	public void AddValuesToFields(int tid,string author, string subject, int vid, string videoURL, string imageURL){
		m_videoText.text = subject;
		m_videoAuthor.text = author;
		m_videoButton.Init (imageURL);
		m_myVideo = videoURL;
		m_myTID = tid;
	}
	public void InfoClicked(){
		Service.Get<PopupService>().ShowThreadPopup(m_myTID);
	}
}
