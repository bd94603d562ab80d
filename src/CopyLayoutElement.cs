/*
 * Copies a referenced LayoutElement's preferred width and height onto this object's own
 * LayoutElement once, at Start, so later changes to the source are not followed.
 */
using UnityEngine;
using UnityEngine.UI;

public class CopyLayoutElement : MonoBehaviour 
{
	[SerializeField] LayoutElement m_parent;
		
	void Start ()
	{
		LayoutElement layoutElement	= GetComponent<LayoutElement>();
		layoutElement.preferredHeight= m_parent.preferredHeight;
		layoutElement.preferredWidth	= m_parent.preferredWidth;
	}
	
	void Update () 
	{
		
	}
}
