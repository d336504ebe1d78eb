/*
 * Shows the options panel of the PauseMenuWindow on the same object as an IMGUI window, drawn
 * while that component's show flag is true. Opening selects the options-only panel and saves and
 * disables the joystick action buttons unless already saved. Once the pause window is hidden, the
 * next OnGUI call runs HideOptionsWindow to restore them.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(PauseMenuWindow))]
public class MenuOptionsWindow : MonoBehaviour {
	public VirtualJoystick virtualJoystick;

	private PauseMenuWindow pauseMenuWindow;
	private Rect windowRect;
	private bool show = false;

	public void Awake () {
		windowRect = new Rect(Screen.width / 2 - 240, Screen.height / 2 - 200, 480, 400);
		pauseMenuWindow = this.GetComponent<PauseMenuWindow>();
	}

	public void OnGUI() {
		if(pauseMenuWindow.show) {
			GUI.skin = GlobalProperties.defaultGuiSkin;
		
			GUIScaler.Begin(true, true);
			
			windowRect = GUI.Window(0, windowRect, pauseMenuWindow.DrawOptWindow, I18nTextLoader.GetI18nText(3));
			
			GUIScaler.End();
		} else if(show) HideOptionsWindow();
	}

	public void ShowOptionsWindow() {
		Input.ResetInputAxes();
		show = true;
		this.pauseMenuWindow.currentPanel = PausePanel.OptionsOnly;
		this.pauseMenuWindow.show = true;
		if(!virtualJoystick.IsActionButtonsStatesSaved()) {
			virtualJoystick.SaveActionButtonsStates();
			virtualJoystick.DisableAllActionButtons();
		}
	}

	public void HideOptionsWindow() {
		Input.ResetInputAxes();
		show = false;
		virtualJoystick.LoadActionButtonsStates();
	}

	public void OnClick(Vector2 touchPosition) {
		if(!show) {
			ShowOptionsWindow();
		}
	}
}
