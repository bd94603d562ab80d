/*
 * Moves the transform from fromPosition to toPosition each time the component is enabled, then
 * disables itself and invokes finishAction.
 */
using UnityEngine;
using System.Collections;

public class TweenMove : MonoBehaviour {
		public Vector2 objectPosition
		{
			get{ return (Vector2)transform.position; }
			set{ transform.position = value; }
		}
		public Vector2 fromPosition;
		public Vector2 toPosition;
		public float objSpeed = 0.5f;
		public BELRENEXAction finishAction;

		float LerpT;

		void OnEnable()
		{
			LerpT = 0;
			StartCoroutine( Movement() );
		}

		IEnumerator Movement()
		{
		while(true){
			yield return new WaitForEndOfFrame();

			// With the default objSpeed of 0.5, LerpT reaches 1 after about two seconds, whatever
			// the frame rate.
			LerpT += objSpeed*Time.deltaTime;
			if(LerpT>=1)
			{
					// Snaps exactly onto toPosition on the last step so overshoot never shows; the
					// Vector2 setter also sets z to 0.
					objectPosition = toPosition;
					OnceFinished();
				break;
			}
			objectPosition = Vector2.Lerp( fromPosition, toPosition, LerpT );
			}
			yield return (null);
		}

		void OnceFinished()
		{
			enabled = false;
			if(finishAction != null)
				finishAction.Invoke(new object[0]);
		}

	void Update () {
	
	}
}
