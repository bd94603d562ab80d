/*
 * Fills the season panel with three season buttons, each disabled until the season before it is
 * finished, and opens the claim canvas for the chosen season. Init clears the panel before
 * rebuilding so that buttons do not pile up.
 */
using UnityEngine;
using ObriTro;
using JsonFx.Json;
using UnityEngine.UI;

public class UIDiarySeasonScript : MonoBehaviour
{
    [SerializeField] private UIClaimScript m_claimkeyCanvas;
    [SerializeField] private GameObject m_startCanvas;
    [SerializeField] private GameObject m_seasonPanel;
    [SerializeField] private GameObject m_seasonButton;
    [SerializeField] private GameObject m_footerCanvas;

    public void Init()
    {
        foreach (Transform child in m_seasonPanel.transform)
        {
            Destroy(child.gameObject);
        }
        InstantiateButtons();
    }

    public void InstantiateButtons()
    {
        for (int index = 0; index < 3; index++)
        {
            GameObject obj = Instantiate(m_seasonButton);
            obj.transform.SetParent(m_seasonPanel.transform, false);
            obj.SetActive(true);
            // Seasons are numbered from 1, and every button gets the same description text.
            obj.GetComponent<SeasonButtonScript>().Init(index + 1, "Description");

            // Season index+1 needs lastFinishedSeason to be at least index: with
            // lastFinishedSeason 1, seasons 1 and 2 are enabled and season 3 is not.
            if (GameUtility.GetGamePlayer().lastFinishedSeason < index)
                obj.GetComponent<Button>().interactable = false;
        }
    }

    public void OpenDiaryData(int seasonNumber)
    {
        this.gameObject.SetActive(false);
        m_footerCanvas.SetActive(true);
        m_claimkeyCanvas.gameObject.SetActive(true);
        m_claimkeyCanvas.Init(seasonNumber);
        m_footerCanvas.GetComponent<UIFooterScript>().Init();
        Service.Get<PopupService>().FadeOut(0.5f);
    }
}
