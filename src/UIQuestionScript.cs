/*
 * Shows one question: Init sets its text and tints the plate, its own background, the divider and
 * the text with one colour.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIQuestionScript : MonoBehaviour {

	[SerializeField] private Image m_dividerImage;
	[SerializeField] private Text m_questionText;
	[SerializeField] private Image m_bgImage;
	[SerializeField] private Image m_bgImage_self;
	public Transform m_QuestionPlateTransform;

	public void Init(string question, Color color){
		m_bgImage_self.color = color;
		m_dividerImage.color = color;
		m_questionText.color = color;
		m_bgImage.color = color;
		m_questionText.text = question;
	}

}
