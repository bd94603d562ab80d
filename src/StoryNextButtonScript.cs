/*
 * Plays a refusal sound when the Button on the same GameObject is clicked while it is not
 * interactable.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ObriTro;

public class StoryNextButtonScript : MonoBehaviour, IPointerClickHandler
{
    private Button m_ButtonFunction;

    private void Start()
    {
        // The Button must be on the same GameObject as this script.
        m_ButtonFunction = gameObject.GetComponent<Button>();
    }

    void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
    {
        if (!m_ButtonFunction.IsInteractable())
        {
            Service.Get<SoundService>().PlayOneShot("snd_noconfirm", 1.0f, 1.0f, 128);
        }
    }
}
