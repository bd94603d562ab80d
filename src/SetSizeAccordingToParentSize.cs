/*
 * Sizes this object's LayoutElement once at Start to the sum of two referenced RectTransforms'
 * sizeDelta values.
 */
using UnityEngine;                                   
using UnityEngine.UI;                                
                                                     
public class SetSizeAccordingToParentSize: MonoBehaviour                   
{                                                    
	[SerializeField]    
	private RectTransform parent;
	[SerializeField]
	private RectTransform canvas;

	LayoutElement elem;
                                                     
	void Start ()               
	{
		elem = GetComponent<LayoutElement> ();
		
		// sizeDelta is the size beyond the anchors, so stretched rects may contribute negatives;
		// for example canvas (0, 0) plus parent (300, 120) gives 300 by 120.
		Vector2 new_sizeDelta = canvas.sizeDelta + parent.sizeDelta;
		elem.preferredWidth = new_sizeDelta.x;
		elem.preferredHeight = new_sizeDelta.y;
	}
	                        
	void Update ()                          
	{
		
	}                          
}
