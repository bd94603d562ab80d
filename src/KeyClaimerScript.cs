/*
 * Flies a key icon from the claim button to a story entry, then opens that story. UpdateNewKey
 * places the key and starts a coroutine. The coroutine waits 0.75 s, lets Update pull the key
 * toward the target for one second, then calls ForceShowStory and hides the key.
 */
using UnityEngine;
using ObriTro;
using System.Collections;

public class KeyClaimerScript : MonoBehaviour {
    public static KeyClaimerScript m_KeyClaimerController;

    [SerializeField] private RectTransform m_KeyObject;
    [SerializeField] private RectTransform m_KeyNumbers;
    [SerializeField] private RectTransform m_ClaimButtonTransform;

    private UIStoryValues m_storyValues;
    private bool m_GoToPosition;
    private Vector3 m_WhereToGo;

	void Start () {
        // The static field is set in Start, not Awake, so it is still null while other scripts run
        // Awake.
        m_KeyClaimerController = this;
        m_KeyObject.gameObject.SetActive(false);
	}

    public void UpdateNewKey(RectTransform target, UIStoryValues storyValues)
    {
        Service.Get<SoundService>().PlayOneShot("snd_keysclaimed");
        m_storyValues = storyValues;

        m_GoToPosition = false;
        m_KeyObject.gameObject.SetActive(true);
        m_KeyObject.localScale = Vector3.one;
        m_KeyObject.position = m_ClaimButtonTransform.position;
        m_WhereToGo = target.position;
        // The landing point is the target's position moved 0.6 right and 0.1 down, in world units.
        m_WhereToGo += new Vector3(0.6f, -0.1f, 0);
        StartCoroutine(ToGoPosition());
        Debug.LogError(target);
    }

    IEnumerator ToGoPosition()
    {
        yield return new WaitForSeconds(0.75f);
        Service.Get<SoundService>().PlayOneShot("snd_pageswoosh");
        Debug.LogError("Fly key!");
        m_GoToPosition = true;
        yield return new WaitForSeconds(1);
        m_GoToPosition = false;
        m_WhereToGo = Vector3.zero;
        m_storyValues.ForceShowStory();

        m_KeyObject.gameObject.SetActive(false);
        m_KeyObject.localScale = Vector3.zero;
    }

    void Update()
    {
        if (m_GoToPosition)
        {
            // Each frame the key covers deltaTime × 6 of the remaining gap, about 10% at 60 fps,
            // so it slows down as it gets close; passing a Vector2 sets z to 0.
            m_KeyObject.position = Vector2.Lerp(m_KeyObject.position, m_WhereToGo, Time.deltaTime * 6);
        }
    }
}
