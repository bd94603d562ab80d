/*
 * When a new story page state is entered, moves the WholeStory screen one entry, using the
 * direction stored by UniversalController.SetNextPreviousStoryEntryBool.
 */
using UnityEngine;

public class StoryNextPrevNormalize : StateMachineBehaviour {

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Debug.LogError("New page initiated");
        // Clears the click trigger so the transition does not fire again; false in the direction
        // flag means previous, true means next.
        animator.SetBool("PrevNextClicked", false);
        bool _ToNext = UniversalController.m_UniversalGameController.m_StoryScrollRect_ToNext;
        if (!_ToNext)
        {
            UniversalController.m_UniversalGameController.m_GameScreen[(int)UniversalController.ScreensList.WholeStory].GetComponent<UIWholeStory>().ForcePreviousEntry();
        }
        else if (_ToNext)
        {
            UniversalController.m_UniversalGameController.m_GameScreen[(int)UniversalController.ScreensList.WholeStory].GetComponent<UIWholeStory>().ForceNextEntry();
        }
    }
}
