/*
 * A two-button confirm popup. Each button closes the topmost popup first, then runs its stored
 * callback if one is set.
 */
using UnityEngine;
using ObriTro;
using UnityEngine.UI;

public class UIPopupYesNoScript : MonoBehaviour
{

	[SerializeField] private Text subjectText;
	[SerializeField] private Text descText;
	[SerializeField] private Text buttonYesText;
	[SerializeField] private Text buttonNoText;

	private BELRENEXAction m_OnYes;
	private BELRENEXAction m_OnNo;

	/// <summary>
	/// The single-callback form sets fixed labels and clears m_OnNo, so No only closes the popup.
	/// </summary>
	public void Init(BELRENEXAction onYes)
	{
		m_OnYes = onYes;
		m_OnNo = null;

		subjectText.text = "提示";
		descText.text = "您是否确定提交?";
		buttonYesText.text = "是";
		buttonNoText.text = "否";
	}

	/// <summary>
	/// The full form takes all texts and both callbacks from the caller; either callback may be
	/// null.
	/// </summary>
	public void Init(string subject, string desc, string buttonYes,string buttonNo, BELRENEXAction onYes, BELRENEXAction onNo)
	{
		m_OnYes = onYes;
		m_OnNo = onNo;

		subjectText.text = subject;
		descText.text = desc;
		buttonYesText.text = buttonYes;
		buttonNoText.text = buttonNo;
	}

	public void OnYesClicked()
	{
		//access the popup service
		Service.Get<PopupService>().CloseTopestPopup();

		if (m_OnYes != null) {
			m_OnYes.Invoke ();
		}
	}

	public void OnNoClicked()
	{
		//access the popup service
		Service.Get<PopupService>().CloseTopestPopup();

		if (m_OnNo != null) {
			m_OnNo.Invoke ();
		}
	}
}
