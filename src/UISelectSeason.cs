using UnityEngine;
using ObriTro;
using System.Collections.Generic;

/// <summary>
/// Season selection menu; it starts a transition and acts on m_ToDoNext once DoAction is called
/// mid-animation.
/// </summary>
public class UISelectSeason : MonoBehaviour 
{
    [SerializeField]
    GameObject m_UIDiaryStartObject;

    [SerializeField]
    GameObject m_DiaryClaimObj;

    [SerializeField]
    GameObject m_footerObj;
    //This determines what to do when the transition is over
    enum SelectSeasonToDo
    {
        DoNothing,
        OpenSeason,
        BackHome
    }
    SelectSeasonToDo m_ToDoNext;

    //Reference to the buttons
    [SerializeField]
    UISeasonButton[] m_SeriesButtons;

    int selectedSeasonID;

    void Start () 
    {    
    }


    void Update () 
    {
    }

    public void Init()
    {
        Service.Get<SoundService>().PlayOneShot("snd_pageswoosh", 1.0f, 1.0f, 128);
        CreateSeriesList();
    }

    private void CreateSeriesList()
    {
        //Toggling the lock/unlock view of the series button.
        Dictionary<string, object> unlockedDiary = GameUtility.GetGamePlayer().unlockedDID;
        for(int i = 0; i < m_SeriesButtons.Length; ++i)
        {
            // Button i shows season i+1. The first is always unlocked; another is unlocked if its
            // id is a key in unlockedDID or lastFinishedSeason is at least i.
            if(i == 0 || unlockedDiary.ContainsKey((i + 1).ToString()) || GameUtility.GetGamePlayer().lastFinishedSeason >= i)
            {
                m_SeriesButtons[i].Init(i + 1, true, this);
            }
            else
            {
                m_SeriesButtons[i].Init(i + 1, false, this);
            }
        }
    }

    /************/
    /* BUTTONS  */
    /************/

    /*
     * This function is called when one of the 2 buttons from each season is clicked - new season or previous season 
     * buttons.
     */
    public void OpenSeason(int seasonID)
    {
        // Clicks during a running transition are ignored, so only one pending action is ever
        // queued.
        if(UniversalController.m_UniversalGameController.m_isTransitioning == false)
        {
            selectedSeasonID = seasonID;
            m_ToDoNext = SelectSeasonToDo.OpenSeason;
            //Setting the bools for animation to do its thing
            UniversalController.m_UniversalGameController.SelectSeasonAnimationBoolSet(true);
            //Flagging transition so buttons don't get pressed for destroy
            UniversalController.m_UniversalGameController.m_isTransitioning = true;
            Service.Get<SoundService>().PlayOneShot("snd_startdiary", 1.0f, 1.0f, 128);
        }
    }

    /*
     * forcefully opens the season and initialize it.
     */
    public void ForceOpenSeason()
    {
        //open the next daiary(cliam);
        m_DiaryClaimObj.SetActive(true);
        m_DiaryClaimObj.GetComponent<UIClaimScript>().Init(selectedSeasonID);

        m_footerObj.SetActive(true);
        UIFooterScript footer = m_footerObj.GetComponent<UIFooterScript>();
        footer.Init();
        // SeasonID is set after Init, so it keeps this value whatever Init does to it.
        footer.SeasonID = selectedSeasonID;
        footer.ToggleChildImages(true);

        gameObject.SetActive(false);
    }

    public void HomeClicked()
    {
        if(UniversalController.m_UniversalGameController.m_isTransitioning == false)
        {
            m_ToDoNext = SelectSeasonToDo.BackHome;
            Service.Get<SoundService>().PlayOneShot("snd_backto", 1.0f, 1.0f, 128);
            //Setting the bools for animation to do its thing
            UniversalController.m_UniversalGameController.SelectSeasonAnimationBoolSet(true);
            //Flagging transition so buttons don't get pressed for destroy
            UniversalController.m_UniversalGameController.m_isTransitioning = true;
            UniversalController.m_UniversalGameController.m_StoryListToDo = UniversalController.StoryListToDo.BackHome;
        }
            
    }


    /*
     * This function is called in between animation transitions after animation out state is called from inspector.
     */
    public void DoAction()
    {
        // DoNothing is the enum default, so DoAction does nothing until a button has chosen an
        // action.
        switch(m_ToDoNext)
        {
            case SelectSeasonToDo.DoNothing:
                break;

            case SelectSeasonToDo.OpenSeason:
                ForceOpenSeason();
                break;

            case SelectSeasonToDo.BackHome:
                ForceBackHome();
                break;
        }

    }

    public void ForceBackHome()
    {
        Debug.LogError("LOL");
        m_UIDiaryStartObject.SetActive(true);
        m_UIDiaryStartObject.GetComponent<UIDiaryStart>().ResetMenu();
        gameObject.SetActive(false);
    }
}
