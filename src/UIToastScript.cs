/*
 * Shows a toast message at full opacity, waits two seconds, then enables the fade tween, and
 * OnFadeDone hides the object.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityExtensions;

public class UIToastScript : MonoBehaviour
{
    [SerializeField] private TweenFade m_Fade;
	[SerializeField] private Text m_Text;
	[SerializeField] private CanvasGroup m_alpha;
	private ObriTro.Task m_WaitTask;

    public void OnFadeDone()
    {
        gameObject.SetActive(false);
    }
    public void Init(string text)
    {
		m_alpha.alpha = 1;
        m_Fade.StopFading();
        m_Fade.enabled = false;
        m_Text.text = text;
		// A new message kills the previous wait, so the two-second timer starts again.
		if(m_WaitTask!=null)
			m_WaitTask.Kill ();
		m_WaitTask = this.StartTask(waitTillFade ());
    }

	IEnumerator waitTillFade()
	{
		yield return new WaitForSeconds (2);
		m_Fade.enabled = true;
	}
}
