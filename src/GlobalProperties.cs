using UnityEngine;

/// <summary>
/// Sits on the "GlobalProperties" object. Its Awake loads the saved settings into the static
/// fields that the rest of the game reads; the PlayerPrefs keys are the ones the options screens
/// write.
/// </summary>
[System.Serializable]
public class GlobalProperties : MonoBehaviour {
	public GUISkin guiSkin;

	public static bool mobile;
	public static bool useJoystick;
	public static bool useNavSys;
	public static bool invertYLook;
	public static bool bloomEnabled;
	public static float soundFxVolume;
	public static float musicVolume;
	public static float inputSensitivity;
	public static float gamma;
	public static float fieldOfView;
	public static int lang;
	public static int graphicsMode;
	public static int desiredGraphicsMode;
	public static GUISkin defaultGuiSkin;

	// The graphics mode last stored, so a choice made in the pause menu is stored once.
	private static int storedGraphicsMode;

	public virtual void Awake() {
		defaultGuiSkin = guiSkin;

		// "mobile" is saved only by the debug panel; without it the platform decides.
		bool mobilePlatform = Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android;
		mobile = PlayerPrefs.GetInt("mobile", mobilePlatform ? 1 : 0) == 1;

		invertYLook = PlayerPrefs.GetInt("invertYLook") == 1;
		bloomEnabled = PlayerPrefs.GetInt("bloomEnabled", 1) == 1;
		soundFxVolume = PlayerPrefs.GetFloat("soundFxVolume", 1);
		musicVolume = PlayerPrefs.GetFloat("musicVolume", 1);
		inputSensitivity = PlayerPrefs.GetFloat("inputSensitivity", 0.5f);
		// 0.2 is the engine's default grey ambient light, which the gamma value stands for.
		gamma = PlayerPrefs.GetFloat("gamma", 0.2f);
		fieldOfView = PlayerPrefs.GetFloat("fieldOfView", 60);

		// A mode chosen on mobile is only stored by the options screens, so it takes effect here.
		graphicsMode = PlayerPrefs.GetInt("graphics", QualitySettings.GetQualityLevel());
		desiredGraphicsMode = graphicsMode;
		storedGraphicsMode = graphicsMode;
		QualitySettings.SetQualityLevel(graphicsMode, true);

		// Without a saved rate the platform default stays.
		Application.targetFrameRate = (int)PlayerPrefs.GetFloat("targetFrameRate", Application.targetFrameRate);

		UpdateStaticVariables();
	}

	/// <summary>
	/// Reads back what the pause menu's options panel has written to PlayerPrefs, stores and
	/// applies the values it has set directly and sets the language.
	/// </summary>
	public static void UpdateStaticVariables() {
		lang = PlayerPrefs.GetInt("lang");
		useNavSys = PlayerPrefs.GetInt("useNavSys") == 1;
		useJoystick = PlayerPrefs.GetInt("useJoystick") == 1;

		PlayerPrefs.SetFloat("gamma", gamma);
		PlayerPrefs.SetFloat("soundFxVolume", soundFxVolume);
		PlayerPrefs.SetFloat("musicVolume", musicVolume);
		// Applied as OptionsUIController.SetGamma and SetSound do.
		RenderSettings.ambientLight = new Color(gamma, gamma, gamma, 1);
		AudioListener.volume = soundFxVolume;

		// As OptionsUIController.SetGraphicsMode: applied at once on desktop, stored until the
		// next start on mobile.
		if (desiredGraphicsMode != storedGraphicsMode) {
			storedGraphicsMode = desiredGraphicsMode;
			PlayerPrefs.SetInt("graphics", desiredGraphicsMode);
			if (!mobile) {
				graphicsMode = desiredGraphicsMode;
				QualitySettings.SetQualityLevel(graphicsMode, false);
			}
		}

		// Reloads the texts only when the language has changed.
		I18nTextLoader.SetLanguage(lang);
	}
}
