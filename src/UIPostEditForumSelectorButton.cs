/*
 * One forum in the post editor's forum selector: shows the forum's name and, when tapped, hands
 * the name and id to the selector it sits under.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPostEditForumSelectorButton : MonoBehaviour
{
	[SerializeField]
	private Text m_name;

	private string m_forumName;
	private int m_fid;

	/// <summary>
	/// Called once per clone; the tap is listened for from here on.
	/// </summary>
	public void Init(string name, int fid)
	{
		m_forumName = name;
		m_fid = fid;
		m_name.text = name;
		GetComponent<Button>().onClick.AddListener(OnClick);
	}

	public void OnClick()
	{
		GetComponentInParent<UIPostEditForumSelectorScript>().OnSelected(m_forumName, m_fid);
	}
}
