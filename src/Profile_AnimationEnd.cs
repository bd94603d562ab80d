/*
 * On entering its state, calls ForceCloseProfile on the UIProfileCanvas of the Profile screen,
 * found through UniversalController.
 */
using UnityEngine;

public class Profile_AnimationEnd : StateMachineBehaviour {
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        UniversalController.m_UniversalGameController.m_GameScreen[(int)UniversalController.ScreensList.Profile].GetComponent<UIProfileCanvas>().ForceCloseProfile();
    }
}
