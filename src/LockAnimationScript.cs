/*
 * Drives a Spine lock animation through three stages while a download runs, and every frame fades
 * in a canvas group and spins a lace image. Init starts the sequence and hooks LockAnimation1_End
 * on the state's End event. When the state reads ANIMATION_DOWNLOADING1, the looping second stage
 * starts and LockAnimation2_End is hooked on Complete. After DLCOver has been called and a loop
 * count of at least 3 arrives, the third stage plays and the unlocked image replaces the unlocking
 * one. When the third stage ends, the animation resets to stage one, the optional callback runs
 * and the End handler is removed.
 */
using UnityEngine;
using Spine;
using Spine.Unity;
using ObriTro;
using UnityEngine.UI;
using UnityExtensions;

public class LockAnimationScript : MonoBehaviour {

    [SerializeField]
    private SkeletonAnimation m_lockAnimation;

    [SerializeField]
    private Image m_unlockingImage;

    [SerializeField]
    private Image m_unlockedImage;

    [SerializeField]
    private GameObject m_laceImage;

    [SerializeField]
    private CanvasGroup m_CanvasGroup;

    private BELRENEXAction m_callback;

    private bool m_isDLCOver;

    public void Init(BELRENEXAction callback = null)
    {
        // Alpha starts at 0 so that LateUpdate fades the canvas in.
        m_CanvasGroup.alpha = 0;
        Service.Get<SoundService>().PlayOneShot("snd_starttounlock", 1.0f, 1.0f, 128);
        m_isDLCOver = false;
        m_callback = callback;
        m_unlockingImage.gameObject.SetActive(true);
        m_unlockedImage.gameObject.SetActive(false);
        // Slots 1 and 5 are emptied here, and again after every animation change below.
        m_lockAnimation.skeleton.slots.Items[1].attachment = null;
        m_lockAnimation.skeleton.slots.Items[5].attachment = null;
        m_lockAnimation.state.End += LockAnimation1_End;
    }

    public void DLCOver()
    {
        m_isDLCOver = true;
    }

    public void LostConnection()
    {
        // Puts the animation back to the first stage, not looping.
        m_lockAnimation.AnimationName = "ANIMATION_DOWNLOADING1";
        m_lockAnimation.loop = false;
        m_lockAnimation.Reset();
    }

    private void LockAnimation1_End(Spine.AnimationState state, int trackIndex)
    {
        if (state.ToString() == "ANIMATION_DOWNLOADING1")
        {
            m_lockAnimation.AnimationName = "ANIMATION_DOWNLOADING2";
            m_lockAnimation.loop = true;
            m_lockAnimation.Reset();
            
            m_lockAnimation.skeleton.slots.Items[1].attachment = null;
            m_lockAnimation.skeleton.slots.Items[5].attachment = null;
            // Stage two loops, so its progress is checked on Complete, which also reports the loop
            // count.
            m_lockAnimation.state.Complete += LockAnimation2_End;
        }

        if(state.ToString() == "ANIMATION_DOWNLOADING3")
        {
            m_lockAnimation.AnimationName = "ANIMATION_DOWNLOADING1";
            m_lockAnimation.loop = false;
            m_lockAnimation.Reset();
            m_lockAnimation.skeleton.slots.Items[1].attachment = null;
            m_lockAnimation.skeleton.slots.Items[5].attachment = null;
            if (m_callback != null)
            {
                m_callback.InvokeEvent();
            }
            m_lockAnimation.state.End -= LockAnimation1_End;
        }
    }

    private void LockAnimation2_End(Spine.AnimationState state, int trackIndex,int numOfLoop)
    {
        // Stage two keeps looping until the download has finished and at least three loops have
        // completed.
        if (m_isDLCOver && numOfLoop >= 3)
        {
            // Clears the shared transition flag that the buttons in UIBuyKeysScript and
            // UIClaimScript check before they act.
            UniversalController.m_UniversalGameController.m_isTransitioning = false;
            Service.Get<SoundService>().PlayOneShot("snd_pageunlocked", 1.0f, 1.0f, 128);
            m_lockAnimation.AnimationName = "ANIMATION_DOWNLOADING3";
            m_lockAnimation.loop = false;
            m_lockAnimation.Reset();
            m_lockAnimation.skeleton.slots.Items[1].attachment = null;
            m_lockAnimation.skeleton.slots.Items[5].attachment = null;
            m_unlockingImage.gameObject.SetActive(false);
            m_unlockedImage.gameObject.SetActive(true);
            // End is hooked again so that the end of stage three reaches the second check in
            // LockAnimation1_End.
            m_lockAnimation.state.End += LockAnimation1_End;
        }
    }

    private void LateUpdate()
    {
        // Alpha rises by 2 per second, so a fade from 0 to 1 takes half a second.
        m_CanvasGroup.alpha = Mathf.MoveTowards(m_CanvasGroup.alpha, 1, Time.deltaTime * 2);
        // With a float second argument this is the axis-angle overload: it turns 0.5 degrees per
        // frame about the z axis, whatever the frame time.
        m_laceImage.transform.Rotate(new Vector3(0, 0, 10 * Time.deltaTime),0.5f);
    }
}
