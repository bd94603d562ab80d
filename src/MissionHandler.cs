/*
 * Fills one mission row: it picks the task image by index, sets the subject and message texts, and
 * shows the credit count followed by a fixed suffix.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionHandler : MonoBehaviour
{ 
	[SerializeField] GameObject m_subjectText;
	[SerializeField] GameObject m_messageText;
    [SerializeField] private Text m_credits;
    [SerializeField] private Image m_taskImage;
    [SerializeField] private Sprite[] m_taskImageList;

    public void MyTextsContent (string Subject , string Message , int numOfCredits , int tasknum)
	{
        // tasknum indexes m_taskImageList directly, so it must be less than the list length.
        m_taskImage.sprite = m_taskImageList[tasknum];
        m_subjectText.GetComponent<Text> ().text = (Subject);
		m_messageText.GetComponent<Text> ().text = (Message);
        m_credits.text = numOfCredits.ToString() + " 贝壳";
    }
}
