/*
 * Shows or hides a UI object as an options window. While it is open, the MenuController is locked
 * and the virtual joystick's action buttons are saved and disabled.
 */
using UnityEngine;

[System.Serializable]
public class MenuOptionsCreditsWindow : MonoBehaviour {
	public VirtualJoystick virtualJoystick;
	public GameObject menuUI;
	private MenuController menuController;
	private bool show = false;
	private float reOpenDelay = -1.0f;

	public void Awake () {
		menuController = GameObject.Find("MenuController").GetComponent<MenuController>();
	}

	public void ShowOptionsWindow() {
		Input.ResetInputAxes();
		show = true;
		menuController.Lock();
		menuUI.SetActive(true);
		// Saving is skipped when states are already saved, so the earlier saved states are not
		// replaced.
		if(!virtualJoystick.IsActionButtonsStatesSaved()) {
			virtualJoystick.SaveActionButtonsStates();
			virtualJoystick.DisableAllActionButtons();
		}
	}

	public void HideOptionsWindow() {
		Input.ResetInputAxes();
		show = false;
		menuController.Unlock();
		menuUI.SetActive(false);
		virtualJoystick.LoadActionButtonsStates();
		// Clicks within half a second of closing are ignored; unscaled time keeps this working
		// when the time scale is zero.
		this.reOpenDelay = Time.unscaledTime + 0.5f;
	}

	public void OnClick(Vector2 touchPosition) {
		if(!show && !(reOpenDelay >= Time.unscaledTime)) {
			ShowOptionsWindow();
		}
	}
}
