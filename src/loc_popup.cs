/*
 * Component with one serialized Image field, okbutton, assigned in the Inspector.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class loc_popup : MonoBehaviour
{
	[SerializeField] Image okbutton;
	void Start()
	{
	}
}
