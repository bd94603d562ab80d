/*
 * The camera blur behind popups: PopupService enables it on the top popup's camera with these
 * settings and disables it again. The blur itself is the engine's drawing of that camera.
 */
using UnityEngine;

public class Blur : MonoBehaviour
{
	/// <summary>
	/// How many times the image is halved before blurring.
	/// </summary>
	public int downsample = 1;
	/// <summary>
	/// The spread of each blur pass.
	/// </summary>
	public float blurSize = 3.0f;
	public int blurIterations = 2;
}
