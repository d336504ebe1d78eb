/*
 * Each frame, when the named input button goes down, acts on target according to @event: activates
 * or deactivates it, or sends it an OnClick or trigger message.
 */
using UnityEngine;

[System.Serializable]
public class ButtonPressed : MonoBehaviour 
{
	public string buttonName;
	public GameObject target;
	public ActivationEvent @event;
	
	void Update ()
	{
		if (Input.GetButtonDown(buttonName)) {
			if (@event == ActivationEvent.Start) target.SetActive(true);
			// Receivers are optional, so a target without an OnClick method ignores the press.
			if (@event == ActivationEvent.OnClick) target.transform.SendMessage("OnClick", Vector2.zero, SendMessageOptions.DontRequireReceiver);
			// The trigger messages pass this object's own collider as the argument.
			if (@event == ActivationEvent.OnTriggerEnter) target.transform.SendMessage("OnTriggerEnter", collider, SendMessageOptions.DontRequireReceiver);
			if (@event == ActivationEvent.OnTriggerExit) target.transform.SendMessage("OnTriggerExit", collider, SendMessageOptions.DontRequireReceiver);
			if (@event == ActivationEvent.OnEnable) target.SetActive(true);
			if (@event == ActivationEvent.OnDisable) target.SetActive(false);
		}
	}
}
