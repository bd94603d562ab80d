/*
 * UI component whose Start, Update and OnClick handlers have empty bodies.
 */
using UnityEngine;

public class ShareScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void OnClick()
	{
	}
}
