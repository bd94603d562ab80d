/*
 * Error popup component whose Init takes a button action, a title, a message, a button label and
 * an error type.
 */
using UnityEngine;
using ObriTro;

public class ErrorPopupHandler : MonoBehaviour {

	public void Init(BELRENEXAction buttonAction, string title, string message, string buttonName, GameErrorType errorType)
	{
	}

	private void OnButtonAction1Clicked()
	{
	}
}
