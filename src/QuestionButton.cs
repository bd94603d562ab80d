/*
 * Reports a click by passing this button's id to the ClickedAction shared by every QuestionButton.
 */
using UnityEngine;

public class QuestionButton : MonoBehaviour {
    public static BELRENEXAction ClickedAction;
    /// <summary>
    /// Unity serializes this public value per button; nothing keeps ids unique.
    /// </summary>
    public int id = 1;

    void Start() {

    }


    public void OnClick() {
        ClickedAction.InvokeEvent(id);
    }

    public void RadioButtonOnClick() {

    }
	
    void Update() {
        
    }
}
