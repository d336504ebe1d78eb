/*
 * Draws a credits window with IMGUI while show is true, scaled by GUIScaler, and closes it on its
 * confirm button or the Confirm input. Opening saves the virtual joystick's action-button states
 * and disables the buttons, and closing restores them. OnClick opens the window only when it is
 * not already shown.
 */
using UnityEngine;

[System.Serializable]
public class MenuCreditsWindow : MonoBehaviour {
	public bool show = false;
	public VirtualJoystick virtualJoystick;

	public Texture confirmButtonTexture;

	private bool confirmButton;
	private Rect windowRect;

	public void Awake () {
		// Centers a 480 by 400 window; for example, on a 1280 by 720 screen it sits at x 400, y
		// 160.
		windowRect = new Rect(Screen.width / 2 - 240, Screen.height / 2 - 200, 480, 400);
	}

	public void Update() {
		// The press is sampled in Update and read inside the window function, so it only counts
		// while the window is shown.
		this.confirmButton = show && Input.GetButtonDown("Confirm");
	}

	public void OnGUI() {
		if(show) {
			GUI.skin = GlobalProperties.defaultGuiSkin;
		
			GUIScaler.Begin(true, true);
			
			windowRect = GUI.Window(0, windowRect, DrawCreditsWindow, I18nTextLoader.GetI18nText(4));
			
			GUIScaler.End();
		}
	}

	private void DrawCreditsWindow (int windowID) {
		GUI.Label(new Rect(10, 40, 400, 25), "Alex Jordan Sample");
		GUI.Label(new Rect(10, 70, 400, 25), "Chris Taylor Sample");
		GUI.Label(new Rect(10, 100, 400, 25), "Sam Example");
		GUI.Label(new Rect(10, 130, 400, 25), "Robin Tester");
		GUI.Label(new Rect(10, 160, 400, 25), "Casey Person");
		GUI.Label(new Rect(10, 190, 400, 25), "Morgan Demo");
		GUI.Label(new Rect(10, 220, 400, 25), "MakeHuman");
		GUI.Label(new Rect(10, 250, 400, 25), "Play On Loop");
		
		if (GUI.Button(new Rect(420, 330, 46, 28), confirmButtonTexture) || this.confirmButton) {
			HideCreditsWindow();
		}
	}

	public void ShowCreditsWindow() {
		Input.ResetInputAxes();
		show = true;
		virtualJoystick.SaveActionButtonsStates();
		virtualJoystick.DisableAllActionButtons();
	}

	public void HideCreditsWindow() {
		Input.ResetInputAxes();
		show = false;
		virtualJoystick.LoadActionButtonsStates();
	}

	public void OnClick(Vector2 touchPosition) {
		if(!show) {
			ShowCreditsWindow();
		}
	}
}
