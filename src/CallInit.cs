/*
 * Waits two seconds after Start, then calls Init(5) on the CommentsHandler component of
 * m_initObject2. GetComponent runs only after the wait, so that object needs the component by
 * then.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ObriTro;

public class CallInit : MonoBehaviour {
	[SerializeField]private GameObject m_initObject;
	[SerializeField]private GameObject m_initObject2;

	void Start () {
		StartCoroutine(CallInitDelay2());
	}

	void Update () {
	
	}
	IEnumerator CallInitDelay (){
		yield return new WaitForSeconds (2f);
		Debug.Log ("CallInitDelay");
		m_initObject.GetComponent<MyThreadMainScript>().Init();
	}
	IEnumerator CallInitDelay2 (){
		yield return new WaitForSeconds (2f);
		m_initObject2.GetComponent<CommentsHandler>().Init(5);
	}
}
