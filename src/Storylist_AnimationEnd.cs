/*
 * Runs the step that was queued when the story list animated out, then deactivates the story list
 * screen.
 */
using UnityEngine;

public class Storylist_AnimationEnd : StateMachineBehaviour {

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // m_StoryListToDo is set by UniversalController.StoryListAnimationBoolSet. LoadStory needs
        // SetStoryToLoad to have been called first.
        switch (UniversalController.m_UniversalGameController.m_StoryListToDo)
        {
            case UniversalController.StoryListToDo.LoadNone:
                Debug.LogError("Loaded Nothing");
                break;

            case UniversalController.StoryListToDo.LoadProfile:
                UniversalController.m_UniversalGameController.m_GameScreen[(int)UniversalController.ScreensList.Footer].GetComponent<UIFooterScript>().ForceShowProfile();
                break;

            case UniversalController.StoryListToDo.LoadStory:
                UniversalController.m_UniversalGameController.LoadNewStory();
                break;

            case UniversalController.StoryListToDo.BackHome:
                UniversalController.m_UniversalGameController.m_GameScreen[(int)UniversalController.ScreensList.StoryList].GetComponent<UIClaimScript>().ForceBackHome();
                break;
        }

        // Runs after every branch, LoadNone included, so the story list is always hidden when this
        // state is entered.
        UniversalController.m_UniversalGameController.m_GameScreen[(int)UniversalController.ScreensList.StoryList].SetActive(false);
    }
}
