/*
 * Popup that shows a message and plays its in and out animations by setting TransitionOut on every
 * listed animator.
 */
using UnityEngine;
using UnityEngine.UI;
using ObriTro;

public class UISeasonInfoPopup : MonoBehaviour 
{
    [SerializeField]
    Text m_TitleText;
    [SerializeField]
    Text m_MessageText;
    [SerializeField]
    Button m_Button;

    [SerializeField]
    Animator[] m_PopupAnimators;

    public void Init(string message)
    {
        m_MessageText.text = message;
        SetAnimatorsBool(false);
    }

    public void SetAnimatorsBool(bool _ToOut)
    {
        // Sets the shared transition flag on every call; CloseButtonClicked ignores clicks while
        // it is true, so a close only works once the flag has been cleared.
        UniversalController.m_UniversalGameController.m_isTransitioning = true;
        foreach(var anim in m_PopupAnimators)
        {
            anim.SetBool("TransitionOut", _ToOut);
        }
    }

    public void CloseButtonClicked()
    {
        if(UniversalController.m_UniversalGameController.m_isTransitioning == false)
        {
            SetAnimatorsBool(true);
            Service.Get<SoundService>().PlayOneShot("snd_backto", 1.0f, 1.0f, 128);
        }
        
    }


}
