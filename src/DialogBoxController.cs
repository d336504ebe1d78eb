/*
 * Fills a dialog instance with its text and stores a target transform plus two method names.
 * Confirm and Cancel send the matching name to that transform, then destroy the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class DialogBoxController : MonoBehaviour 
{
    public Text uiText;
	public Button confirmButton;
	public Button cancelButton;
	public Button informationButton;
	
	private Transform callbackTransform;
	private string callbackConfirm;
	private string callbackCancel;

	public void DialogBox (string text, Transform callbackTransform_, string callbackConfirm_, string callbackCancel_, bool infoOnly) 
	{
		uiText.text = text;
		callbackTransform = callbackTransform_;
		callbackConfirm = callbackConfirm_;
		callbackCancel = callbackCancel_;
        
        // Info-only dialogs swap the two choice buttons for the single information button.
        // Otherwise the prefab's button states are left as they are.
        if (infoOnly) {
        	confirmButton.gameObject.SetActive(false);
			cancelButton.gameObject.SetActive(false);
        	informationButton.gameObject.SetActive(true);
        }
	}
	
	public void Confirm () 
	{
		// Resetting the input axes keeps the press that closed the dialog from also reaching other
		// scripts.
		Input.ResetInputAxes();
		// Without a receiver the message is dropped, and the dialog is still destroyed.
		if (callbackTransform != null) callbackTransform.SendMessage(callbackConfirm, null, SendMessageOptions.DontRequireReceiver);
		Destroy(gameObject);
	}
	
	public void Cancel () 
	{
		Input.ResetInputAxes();
		if (callbackTransform != null) callbackTransform.SendMessage(callbackCancel, null, SendMessageOptions.DontRequireReceiver);
		Destroy(gameObject);
	}
}
