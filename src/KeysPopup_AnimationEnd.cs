/*
 * When its animator state is entered, clears the shared transitioning flag and closes every popup
 * through PopupService.
 */
using UnityEngine;
using ObriTro;

public class KeysPopup_AnimationEnd : StateMachineBehaviour {

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        UniversalController.m_UniversalGameController.m_isTransitioning = false;
        Service.Get<PopupService>().CloseAllPopups();
    }
}
