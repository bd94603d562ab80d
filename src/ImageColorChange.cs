/*
 * Tints this GameObject's Image once in Awake with the ColorDefinitions.Colors entry at the enum's
 * ordinal, so PrimaryColor reads index 0.
 */
using UnityEngine;

public class ImageColorChange : MonoBehaviour
{
	public enum ColorEnum
	{
		PrimaryColor
	}

	[SerializeField]
	private ColorEnum colorToChange = default(ColorEnum);

	private void Awake()
	{
		GetComponent<UnityEngine.UI.Image>().color = ColorDefinitions.Colors[(int)colorToChange];
	}

	private void Update()
	{
	}
}
