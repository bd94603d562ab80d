using UnityEngine;
using ObriTro;
using UnityEngine.UI;

/// <summary>
/// Placeholder component with no behaviour.
/// </summary>
public class FetchMoreThreads : MonoBehaviour {
	// Use this for initialization
	void Start () {
	}
		
	// Update is called once per frame
	void Update () {
	}
}
