/*
 * On entering its state, runs DoAction on the WholeStory screen's UIWholeStory through
 * UniversalController.
 */
using UnityEngine;

public class Story_AnimationEnd : StateMachineBehaviour {

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        UniversalController.m_UniversalGameController.m_GameScreen[(int)UniversalController.ScreensList.WholeStory].GetComponent<UIWholeStory>().DoAction();
    }
}
