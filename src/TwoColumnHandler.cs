/*
 * Backs one row of ToggleList's form: it labels its toggle or checkbox, reports whether it is on,
 * and carries the id ToggleList assigns. The same component serves toggle rows and checkbox rows,
 * each using its matching pair of fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class TwoColumnHandler : MonoBehaviour {
	[SerializeField] GameObject m_toggle;
	[SerializeField] GameObject m_toggleLabel;

	[SerializeField] GameObject m_checkbox;
	[SerializeField] GameObject m_checkboxLabel;

	public int id;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void ToggleLabel(string label)
	{
		m_toggleLabel.GetComponent<Text>().text = label;
	}

	public void CheckboxLabel(string label)
	{
		m_checkboxLabel.GetComponent<Text>().text = label;
	}

	public bool ToggleStatus()
	{
		if(m_toggle.GetComponent<Toggle>().isOn)
		{
			return true;
		}

		return false;
	}

	public bool CheckboxStatus()
	{
		if(m_checkbox.GetComponent<Toggle>().isOn)
		{
			return true;
		}
		
		return false;
	}
}
