/*
 * Central screen hub reached through a static instance set in Awake. It holds screen objects and
 * animators in arrays indexed by the ScreensList and AnimatorsList enums, so their order in the
 * inspector must match those enums. It also holds the flags and the queued story that the
 * animation-state scripts read when their states are entered.
 */
using UnityEngine;

public class UniversalController : MonoBehaviour {
    public static UniversalController m_UniversalGameController;
    public GameObject[] m_GameScreen;
    public enum ScreensList
    {
        DiaryMenu,
        StoryList,
        Profile,
        WholeStory,
        Footer,
        SelectSeason,
        PromotionalBanner
    }

    public Animator[] m_Animators;
    public enum AnimatorsList
    {
        AppClaim_Anim,
        UNUSED_Anim,
        Profile_Anim,
        Story_Anim,
        StoryScrollRect_Anim,
        Seasons_Anim,
        Banner_Anim
    }
    [HideInInspector]
    public bool m_isTransitioning;
    [HideInInspector]
    public bool m_StoryScrollRect_ToNext;

    [SerializeField] private UnityEngine.UI.Image m_Background;
    /// <summary>
    /// Chooses what Storylist_AnimationEnd does once the story list has finished animating out.
    /// </summary>
    public enum StoryListToDo { LoadNone, LoadProfile, LoadStory, BackHome }
    public StoryListToDo m_StoryListToDo;

    private UIStoryValues m_storyToLoad;

    void Awake()
    {
        m_UniversalGameController = this;
        SetActiveBackground(false);
    }
	
	void Update () {
	
	}

    public void SetActiveBackground(bool _ToActive)
    {
        m_Background.gameObject.SetActive(_ToActive);
    }
    #region Animation Bool Controllers
    /// <summary>
    /// Uses animator index 0, which is AppClaim_Anim. State goes to 1 when active and 0 otherwise;
    /// NormalizeIsTransitioning later sets it to 2.
    /// </summary>
    public void StoryListAnimationBoolSet(bool _ToActive, StoryListToDo _WhatToDoNext)
    {
        m_StoryListToDo = _WhatToDoNext;
        m_Animators[0].SetBool("TransitionOut", _ToActive);
        if (_ToActive)
        {
            m_Animators[0].SetInteger("State", 1);
        }
        else
        {
            m_Animators[0].SetInteger("State", 0);
        }
    }
    public void BannerAnimationBoolSet(bool _ToActive)
    {
        m_Animators[(int)AnimatorsList.Banner_Anim].SetBool("TransitionOut", _ToActive);
    }
    public void SelectSeasonAnimationBoolSet(bool _ToActive)
    {
        m_Animators[(int)AnimatorsList.Seasons_Anim].SetBool("TransitionOut", _ToActive);
    }
    public void ProfileAnimationBoolSet(bool _ToActive)
    {
        m_Animators[(int)AnimatorsList.Profile_Anim].SetBool("TransitionOut", _ToActive);
    }
    public void StoryAnimationBoolSet(bool _ToActive)
    {
        m_Animators[(int)AnimatorsList.Story_Anim].SetBool("TransitionOut", _ToActive);
    }
    #endregion

    public void SetStoryToLoad(UIStoryValues storyValues)
    {
        m_storyToLoad = storyValues;
    }

    /// <summary>
    /// m_storyToLoad stays null until SetStoryToLoad is called, so that call must come
    /// first.
    /// </summary>
    public void LoadNewStory()
    {
        m_storyToLoad.ForceOpenStory();
    }

    /// <summary>
    /// The direction is stored on this object as well as in the animator, because
    /// StoryNextPrevNormalize reads it from here.
    /// </summary>
    public void SetNextPreviousStoryEntryBool(bool _ToNext)
    {
        m_StoryScrollRect_ToNext = _ToNext;
        m_Animators[(int)AnimatorsList.StoryScrollRect_Anim].SetBool("ToNext", _ToNext);
        m_Animators[(int)AnimatorsList.StoryScrollRect_Anim].SetBool("PrevNextClicked", true);
    }
}
