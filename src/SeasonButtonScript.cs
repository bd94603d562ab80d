/*
 * A button labelled "Season N" with a message; a click opens that season's diary data and
 * initialises the diary header with 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class SeasonButtonScript : MonoBehaviour {
    [SerializeField]
    private GameObject m_subject;

    [SerializeField]
    private GameObject m_message;

    [SerializeField]
    private UIDiarySeasonScript m_seasonScript;

	[SerializeField]
	private GameObject m_diaryHeaderCanvas;

    private int m_seasonNumber;

    public void Init(int seasonNumber, string message)
    {
        // Stored so that OpenDiarySeason can pass it on later.
        m_seasonNumber = seasonNumber;
        m_subject.GetComponent<Text>().text = "Season " + seasonNumber.ToString();
        m_message.GetComponent<Text>().text = message;
    }

    public void OpenDiarySeason()
    {
        m_seasonScript.OpenDiaryData(m_seasonNumber);
		m_diaryHeaderCanvas.GetComponent<UIDiaryHeaderScript>().Init(1);
    }
}
