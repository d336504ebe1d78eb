/*
 * Builds the options screen controller with its toggles and scrollbars, calls each setter as a
 * control callback would, and checks PlayerPrefs, live engine settings and the GlobalProperties
 * statics. Options creates the settings object before the controller, then assigns three language
 * toggles, three graphics toggles and one control for each other setting. A Host.Reset followed by
 * a fresh Options and a step checks that the saved values are read back into the statics, the
 * engine and the controls.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Job 3: the uGUI options screen saves to PlayerPrefs, applies live, and is read back at the next start.
public class OptionsScreenTests : Scene
{
	/// <summary>
	/// Each control sits on its own object, named after its type.
	/// </summary>
	private static T Ui<T>() where T : Component { return Host.Add<T>(Make(typeof(T).Name)); }

	/// <summary>The settings object and the options screen with its controls, as the scene wires them.</summary>
	private static OptionsUIController Options()
	{
		Host.Add<GlobalProperties>(Make("GlobalProperties"));
		OptionsUIController ui = Host.Add<OptionsUIController>(Make("Options"));
		// Three toggles each for language and graphics, indexed by the value passed to SetLang and
		// SetGraphicsMode.
		ui.langToggles = Enumerable.Range(0, 3).Select(i => Ui<Toggle>()).ToArray();
		ui.graphicsToggles = Enumerable.Range(0, 3).Select(i => Ui<Toggle>()).ToArray();
		ui.gammaScrollbar = Ui<Scrollbar>();
		ui.soundScrollbar = Ui<Scrollbar>();
		ui.musicScrollbar = Ui<Scrollbar>();
		ui.sensitivityScrollbar = Ui<Scrollbar>();
		ui.fieldOfViewScrollbar = Ui<Scrollbar>();
		ui.frameRateScrollbar = Ui<Scrollbar>();
		ui.useNavVJoystickToggle = Ui<Toggle>();
		ui.invertYToggle = Ui<Toggle>();
		ui.useJoystickMobileToggle = Ui<Toggle>();
		ui.bloomEnabledToggle = Ui<Toggle>();
		return ui;
	}

	[Fact]
	public void SettingsApplyLiveAndAreReadBackAfterARestart()
	{
		OptionsUIController ui = Options();
		GameObject cam = Make("Camera");
		// The asserts below find a Camera and a FastBloom on this object, although the test adds
		// neither itself.
		Host.Add<CheckFieldOfViewAngle>(cam);
		Host.Add<CheckVFXEnabled>(cam);
		Host.Step();
		// Defaults before anything is saved: sensitivity at the middle of its scrollbar and bloom
		// on.
		Assert.Equal(0.5f, ui.sensitivityScrollbar.value);
		Assert.True(ui.bloomEnabledToggle.isOn);

		ui.fieldOfViewScrollbar.value = 0.5f;
		// A field-of-view scrollbar at 0.5 is saved as 87.5 degrees.
		ui.SetFieldOfView();
		Assert.Equal(87.5f, PlayerPrefs.GetFloat("fieldOfView", 0f));
		ui.gammaScrollbar.value = 0.4f;
		ui.SetGamma();
		ui.soundScrollbar.value = 0.3f;
		ui.SetSound();
		ui.musicScrollbar.value = 0.6f;
		ui.SetMusic();
		ui.sensitivityScrollbar.value = 0.7f;
		ui.SetSensitivity();
		ui.invertYToggle.isOn = true;
		ui.SetInvertY();
		ui.useNavVJoystickToggle.isOn = true;
		ui.SetNavVJoystick();
		ui.bloomEnabledToggle.isOn = false;
		ui.SetBloomEnable();
		ui.frameRateScrollbar.value = 1f;
		ui.SetFrameRate();
		ui.SetGraphicsMode(1);
		ui.SetLang(1);
		// After one step the camera has the new field of view of 87.5 and a near clip plane of 0.3
		// × 60 / 87.5, about 0.206, so the near plane moves closer as the view widens.
		Host.Step();
		Camera camera = cam.GetComponent<Camera>();
		Assert.Equal(87.5f, camera.fieldOfView);
		Assert.Equal(0.3f * 60f / 87.5f, camera.nearClipPlane, 5);
		Assert.False(cam.GetComponent<FastBloom>().enabled);
		// Gamma 0.4 becomes a grey ambient light of 0.4 in each colour channel, while the sound
		// scrollbar value becomes the listener volume as it is.
		Assert.Equal(new Color(0.4f, 0.4f, 0.4f, 1f), RenderSettings.ambientLight);
		Assert.Equal(0.3f, AudioListener.volume);
		// A frame-rate scrollbar at 1 gives a target of 60 frames per second.
		Assert.Equal(60, Application.targetFrameRate);
		Assert.Equal(1, QualitySettings.GetQualityLevel());
		Assert.Equal("Opções", I18nTextLoader.GetI18nText(3));

		Host.Reset();
		ui = Options();
		Host.Step();
		Assert.Equal(87.5f, GlobalProperties.fieldOfView);
		Assert.Equal(0.4f, GlobalProperties.gamma);
		Assert.Equal(0.3f, GlobalProperties.soundFxVolume);
		Assert.Equal(0.6f, GlobalProperties.musicVolume);
		Assert.Equal(new Color(0.4f, 0.4f, 0.4f, 1f), RenderSettings.ambientLight);
		Assert.Equal(0.3f, AudioListener.volume);
		Assert.Equal(0.7f, GlobalProperties.inputSensitivity);
		Assert.True(GlobalProperties.invertYLook && GlobalProperties.useNavSys);
		Assert.False(GlobalProperties.bloomEnabled);
		Assert.Equal(1, GlobalProperties.lang);
		Assert.Equal(1, GlobalProperties.graphicsMode);
		Assert.Equal(1, QualitySettings.GetQualityLevel());
		Assert.Equal(60, Application.targetFrameRate);
		// The field-of-view scrollbar is set from the saved 87.5 back to 0.5.
		Assert.Equal(0.5f, ui.fieldOfViewScrollbar.value);
		Assert.True(ui.langToggles[1].isOn && ui.graphicsToggles[1].isOn && ui.invertYToggle.isOn);
		Assert.Equal(1f, ui.frameRateScrollbar.value);
	}

	[Fact]
	public void JoystickModeNeedsAJoystickAndMobileGraphicsWaitForARestart()
	{
		// On Android, joystick mode is refused while no joystick is reported, and a graphics
		// change is saved but only applied at the next start.
		Host.SetPlatform(RuntimePlatform.Android);
		OptionsUIController ui = Options();
		// The warning spawns a copy of this prefab, named Dialog(Clone), and fills its text from
		// text id 25.
		GameObject dialog = Host.Prefab(Make("Dialog"));
		Host.Add<DialogBoxController>(dialog).uiText = Host.Add<Text>(dialog);
		CallDialogBox warn = ui.mobileGfxWarnDialogBox = Host.Add<CallDialogBox>(Make("Warn"));
		warn.dialogPrefab = dialog;
		warn.textId = 25;
		Host.Step();

		ui.useJoystickMobileToggle.isOn = true;
		ui.SetJoystickMobile();
		// Without a joystick the request is undone: nothing is saved as on, the static stays
		// false, and the toggle is switched off and locked.
		Assert.Equal(0, PlayerPrefs.GetInt("useJoystick"));
		Assert.False(GlobalProperties.useJoystick || ui.useJoystickMobileToggle.isOn || ui.useJoystickMobileToggle.interactable);
		// A pad plugged in while the screen is open unlocks the toggle at the next render.
		Host.SetJoysticks("Pad");
		Host.Step();
		Assert.True(ui.useJoystickMobileToggle.interactable);
		ui.useJoystickMobileToggle.isOn = true;
		ui.SetJoystickMobile();
		Assert.Equal(1, PlayerPrefs.GetInt("useJoystick"));
		Assert.True(GlobalProperties.useJoystick);

		// Graphics mode 0 is saved, but the quality level and GlobalProperties.graphicsMode stay
		// at 3 for this run, and the restart warning appears.
		ui.SetGraphicsMode(0);
		Assert.Equal(0, PlayerPrefs.GetInt("graphics", -1));
		Assert.Equal(3, QualitySettings.GetQualityLevel());
		Assert.Equal(3, GlobalProperties.graphicsMode);
		Assert.Equal("Restart to apply graphics", GameObject.Find("Dialog(Clone)").GetComponent<DialogBoxController>().uiText.text);
		// After a restart on the same platform the saved mode 0 takes effect and joystick mode is
		// still on.
		Host.Reset();
		Host.SetPlatform(RuntimePlatform.Android);
		Host.Add<GlobalProperties>(Make("GlobalProperties"));
		Host.Step();
		Assert.Equal(0, QualitySettings.GetQualityLevel());
		Assert.True(GlobalProperties.useJoystick);
	}
}
