/*
 * Scales the object between two sizes, starting each time the component is enabled. At the end it
 * disables itself and raises the static finishAction shared by all TweenScale objects.
 */
using UnityEngine;
using System.Collections;
using ObriTro;
using UnityExtensions;

public class TweenScale : MonoBehaviour {

	public float scaleSpeed = 1f;
	private float LerpT;
	public Vector2 fromScale;
	public Vector2 toScale;
	public bool  isInverse;
	private float currentSpeed;
	private Vector2 fromScaleValue;
	private Vector2 toScaleValue;

	public static BELRENEXAction finishAction;

	public Vector2 objectScale
	{
		get {
			return this.transform.localScale;
		}
		set {
			this.transform.localScale = value;
		}

	}

	void OnEnable()
	{

		LerpT = 0f;

		// isInverse swaps the endpoints, so the tween runs from toScale to fromScale.
		if(isInverse)
		{
			fromScaleValue =  toScale;
			toScaleValue = fromScale;
		} else {
			fromScaleValue =  fromScale;
			toScaleValue = toScale;
		}

		StartCoroutine(Scale());
		
	}

	IEnumerator Scale()
	{
		while (true)
		{
			yield return new WaitForSeconds(0f);
			// The tween takes 1/scaleSpeed seconds, so a scaleSpeed of 2 finishes in about half a
			// second.
			LerpT += scaleSpeed * Time.deltaTime;
			
			if (LerpT >= 1f)
			{
				objectScale = toScaleValue;
				OnceFinished();	
				break;
			}
			
			objectScale = Vector2.Lerp(fromScaleValue, toScaleValue, LerpT);

		}
		
		yield return null;
		
	}

	void OnceFinished()
	{
		enabled = false;
		finishAction.InvokeEvent();
	}

	void Start () {

	}

	void Update () {
	
	}
}
