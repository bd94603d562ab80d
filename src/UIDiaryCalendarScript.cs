/*
 * Shows one season at a time as a single button, moves between seasons with previous and next
 * arrows, and opens the claim canvas for the season on screen. Each change of season runs the same
 * three steps: clear the panel, add a fresh button and set the header text, then show or hide the
 * arrows. m_seasonNumber is the only state, and hiding an arrow at each end stops the arrows
 * moving it below 1 or past the last finished season plus one.
 */
using ObriTro;
using UnityEngine;
using UnityEngine.UI;

public class UIDiaryCalendarScript : MonoBehaviour
{
    [SerializeField] private UIClaimScript m_claimkeyCanvas;
    [SerializeField] private GameObject m_seasonPanel;
    [SerializeField] private GameObject m_seasonButton;
    [SerializeField] private GameObject m_footerCanvas;
    [SerializeField] private Button m_previousButton;
    [SerializeField] private Button m_nextButton;
    [SerializeField] private Text m_monthText;

    /// <summary>
    /// Init does not reset this, so reopening the calendar shows the season last viewed.
    /// </summary>
    private int m_seasonNumber = 1;

    public void Init()
    {
        DestroyButtons();
        InstantiateButtons();
        PrevNextButtonInteractable();
    }

    void PrevNextButtonInteractable()
    {
        m_previousButton.gameObject.SetActive(m_seasonNumber == 1 ? false : true);
        // For example, with lastFinishedSeason 2 the next arrow disappears at season 3.
        m_nextButton.gameObject.SetActive(m_seasonNumber == GameUtility.GetGamePlayer().lastFinishedSeason+1 ? false : true);
    }

    void DestroyButtons()
    {
        foreach(Transform child in m_seasonPanel.transform)
        {
            // Destroy takes effect at the end of the frame, so the old button is still a child
            // while InstantiateButtons adds the new one.
            Destroy(child.gameObject);
        }
    }

    public void InstantiateButtons()
    {
        // One button, for the season shown, named as the season picker's are.
        GameObject obj = Instantiate(m_seasonButton);
        obj.transform.SetParent(m_seasonPanel.transform, false);
        obj.SetActive(true);
        m_monthText.text = "Season " + m_seasonNumber.ToString();
    }

    public void PreviousButton()
    {
        Service.Get<SoundService>().PlayOneShot("snd_changecalendar");
        m_seasonNumber--;
        DestroyButtons();
        InstantiateButtons();
        PrevNextButtonInteractable();
    }

    public void NextButton()
    {
        Service.Get<SoundService>().PlayOneShot("snd_changecalendar");
        m_seasonNumber++;
        DestroyButtons();
        InstantiateButtons();
        PrevNextButtonInteractable();
    }

    public void OpenDiaryData()
    {
        Service.Get<SoundService>().PlayOneShot("snd_viewentries");       
        m_footerCanvas.SetActive(true);
        m_footerCanvas.GetComponent<UIFooterScript>().ToggleChildImages(true); 
        m_claimkeyCanvas.gameObject.SetActive(true);
        m_claimkeyCanvas.Init(m_seasonNumber);
        Service.Get<PopupService>().FadeOut(0.5f);
        this.gameObject.SetActive(false);
    }
}
