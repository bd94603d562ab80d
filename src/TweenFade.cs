/*
 * Fades a UI element or sprite between two alpha values over fadeTime seconds. Enabling the
 * component, or calling DoFade, restarts the fade. The coroutine versions set a 0-to-1 or 1-to-0
 * fade at defaultFadeTime and wait for it to end. At the end the component disables itself and
 * raises both the static finishAction, shared by every TweenFade, and the per-object finishEvent.
 */
using UnityEngine;
using System.Collections;
using ObriTro;
using UnityExtensions;
using UnityEngine.UI;


public class TweenFade : MonoBehaviour {

	public float fadeTime = 0.5f;
	public float defaultFadeTime = 0.5f;
	private float LerpT;
	public float fromAlpha = 1f;
	public float toAlpha;
	public bool isInverse;
	CanvasGroup m_canvasGroup;
	MaskableGraphic m_maskableGraphic;
	SpriteRenderer m_spriteRenderer;

	public static BELRENEXAction finishAction;

	[SerializeField] UnityEngine.Events.UnityEvent finishEvent;

	public float alpha
	{
		get
		{
			// Looks the components up only while none has been found, then uses the first one
			// present in the order CanvasGroup, graphic, sprite. With none present, reads return 0
			// and writes do nothing.
			if (m_canvasGroup == null && m_maskableGraphic == null && m_spriteRenderer == null)
			{
				m_canvasGroup = GetComponent<CanvasGroup>();
				m_maskableGraphic = GetComponent<MaskableGraphic>();
				m_spriteRenderer = GetComponent<SpriteRenderer>();
			}

			if (m_canvasGroup)
			{
				return m_canvasGroup.alpha;
			}
			else if (m_maskableGraphic)
			{
				return m_maskableGraphic.color.a;
			}
			else if (m_spriteRenderer)
			{
				return m_spriteRenderer.color.a;
			}
			else
			{
				return 0;
			}
			
		}
		set
		{
			if (m_canvasGroup == null && m_maskableGraphic == null && m_spriteRenderer == null)
			{
				m_canvasGroup = GetComponent<CanvasGroup>();
				m_maskableGraphic = GetComponent<MaskableGraphic>();
				m_spriteRenderer = GetComponent<SpriteRenderer>();
			}


			if (m_canvasGroup)
			{
				m_canvasGroup.alpha = value;
				
			}
			else if (m_maskableGraphic)
			{
				Color c = m_maskableGraphic.color;
				c.a = value;
				m_maskableGraphic.color = c;
				
			}
			else if (m_spriteRenderer)
			{
				Color c = m_spriteRenderer.color;
				c.a = value;
				m_spriteRenderer.color = c;
				
			}
		}
		
	}
		
	void OnEnable()
	{
		Init();
        Debug.LogError("FADEINOUT");
		FadeInOut();
	}

	public void DoFade()
	{
		OnEnable();
	}

	void Init()
	{

		LerpT = 0f;
		enabled = true;

	}


	IEnumerator FadeSequence()
	{
		// Speed is the inverse of duration: a fadeTime of 0.5 gives 2 per second, so LerpT reaches
		// 1 after about half a second. A fadeTime of 0 gives infinite speed, and the fade ends on
		// the first frame.
		float fadingSpeed = 1.0f / fadeTime;
		while (true)
		{
			LerpT += Time.deltaTime * fadingSpeed;

			if (LerpT >= 1f)
			{
				// Snaps to the exact end value, because LerpT usually overshoots 1.
				if(isInverse)
				{
					alpha = fromAlpha;
				} else {
					alpha = toAlpha;
				}
                
				OnceFinished();
				break;
			}
			// isInverse swaps the endpoints, so the fade runs from toAlpha back to fromAlpha.
			if(isInverse)
			{
				alpha = Mathf.Lerp(toAlpha, fromAlpha, LerpT);
			} else {
				alpha = Mathf.Lerp(fromAlpha, toAlpha, LerpT);
			}

			yield return null;
		}
	}

	void OnceFinished()
	{
		// Disabling here means the next enable starts a fresh fade.
		enabled = false;
		finishAction.InvokeEvent();
		finishEvent.Invoke();
        Debug.LogError("finish");
	}

	void FadeInOut()
	{
		FadeInOut(fadeTime);
	}

	void FadeInOut(float newFadeTime)
	{

		
		// Stopping all coroutines first keeps only one fade running on this object.
		StopAllCoroutines();
		fadeTime = newFadeTime;
		StartCoroutine("FadeSequence");
	}

	public void StopFading()
	{
		StopAllCoroutines();
	}

	public IEnumerator FadeInCoroutine()
	{
		fromAlpha = 0f;
		toAlpha = 1f;
		fadeTime = defaultFadeTime;
		Init();
		// Enabling a disabled component has started a fade in OnEnable; only the one below runs.
		StopCoroutine("FadeSequence");

		yield return this.StartTask(FadeSequence()).UntilDone;
	}

	public IEnumerator FadeOutCoroutine()
	{
		fromAlpha = 1f;
		toAlpha = 0f;
		fadeTime = defaultFadeTime;
		Init();
		StopCoroutine("FadeSequence");
		yield return this.StartTask(FadeSequence()).UntilDone;
	}
}
