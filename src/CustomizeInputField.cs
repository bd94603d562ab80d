/*
 * The post editor's subject field. Besides the text it keeps the forum that a new thread goes to,
 * which the forum selector sets through OnForumChanged.
 */
using UnityEngine.UI;

public class CustomizeInputField : InputField
{
	private int m_fid;

	/// <summary>
	/// The chosen forum's id; 0 until one is chosen.
	/// </summary>
	public int fid
	{
		get { return m_fid; }
	}

	public void OnForumChanged(int fid)
	{
		m_fid = fid;
	}
}
