/*
 * Fades a scrollbar out after it sits idle for m_durationBeforeFade seconds and fades it back in
 * when ScrollBarMoved is called, driving the required TweenFade.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(TweenFade))]
[RequireComponent(typeof(Scrollbar))]
public class ScrollBarDisappear : MonoBehaviour {

	private float m_timeCounter = 0.0f;
	[SerializeField]
	private float m_durationBeforeFade = 0.7f;
	private bool isShowing = true;
	private TweenFade fadeScript = null;
	void Awake(){
		fadeScript = GetComponent<TweenFade> ();
		// Starting the counter at the full delay makes the bar fade on the first frame instead of
		// after 0.7 s.
		m_timeCounter = m_durationBeforeFade;
	}

	void Update(){
		if (isShowing) {
			m_timeCounter += Time.deltaTime;
			if (m_timeCounter >= m_durationBeforeFade) {
				isShowing = false;
				fadeScript.isInverse = true;
				fadeScript.enabled = true;
			}
		}
	}

	public void ScrollBarMoved(){
		if (!isShowing) {
			isShowing = true;
			fadeScript.isInverse = false;
			fadeScript.DoFade ();
		}
		// Every move restarts the idle delay, even while the bar is already showing.
		m_timeCounter = 0.0f;
	}
}
