/*
 * Fills one thread entry in the list and opens that thread's popup when clicked.
 */
using UnityEngine.UI;
using UnityEngine;
using JsonFx.Json;
using ObriTro;

public class ThreadButtonHandler : MonoBehaviour
{
    [SerializeField] private Text subjectText;
    [SerializeField] private Text messageText;
    [SerializeField] private Text viewsText;
    [SerializeField] private SelfDownloadingImage image;
    private int m_id;


    // Use this for initialization
    public void Init(int id, string url, string Subject, string Message, string Views)
    {
        image.Init(url);
		// Only the subject is HTML-decoded; OnClick passes this decoded text to the popup together
		// with the stored id.
		subjectText.text = GameUtility.HtmlDecode(Subject);
        messageText.text = Message;
        viewsText.text = Views+"查看";
        m_id = id;
    }

    public void OnClick()
    {
        Service.Get<PopupService>().ShowThreadPopup(m_id, subjectText.text);
    }
}
