/*
 * Keeps a toggle's pressed look while it is on: after normal click handling, it tints its image
 * with the pressed or the normal colour.
 */
using UnityEngine;
using UnityEngine.UI;


public class RadButton :Toggle {
	public RadButton()
		: base()
	{
	}

	public override void OnPointerClick (UnityEngine.EventSystems.PointerEventData eventData)
	{
		base.OnPointerClick (eventData);
		if (isOn) {
			image.color = colors.pressedColor;
		} else {			
			image.color = colors.normalColor;
		}
	}
}
