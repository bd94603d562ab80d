/*
 * Shows the text of a diary choice and plays a selection sound when a click lands on a toggle that
 * is interactable and not yet on.
 */
using UnityEngine;
using UnityEngine.UI;
using ObriTro;
using UnityEngine.EventSystems;
using Spine;
using Spine.Unity;

public class DiaryChoiceScript : MonoBehaviour, IPointerClickHandler
{
    [SerializeField]
    private Text m_choiceText;

    [SerializeField]
    private Toggle m_ToggleController;

    public void Init(string choice, Color color)
    {
        m_choiceText.text = choice;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // A click on a toggle that is already on or not interactable plays no sound.
        if (m_ToggleController.IsInteractable() && !m_ToggleController.isOn)
        {
            Service.Get<SoundService>().PlayOneShot("snd_choiceselected", 1.0f, 1.0f, 128);
        }
    }
}
