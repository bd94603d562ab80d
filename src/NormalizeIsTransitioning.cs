/*
 * On entering its state, sets the animator's State integer to 2 and clears UniversalController's
 * shared transitioning flag.
 */
using UnityEngine;

public class NormalizeIsTransitioning : StateMachineBehaviour {

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Debug.LogError("Done Transitioning!");
        animator.SetInteger("State", 2);
        UniversalController.m_UniversalGameController.m_isTransitioning = false;
    }
}
