  /*
   * Binds an options screen of uGUI toggles and scrollbars to the shared settings in
   * GlobalProperties. OnEnable copies each current setting into its control. Each public Set
   * method reads its control back and writes the value to PlayerPrefs and GlobalProperties, then
   * saves PlayerPrefs. Gamma, sound and frame rate, and graphics outside mobile, are also applied
   * to an engine setting. On mobile the graphics mode is only stored and a warning dialog opens.
   * The joystick toggle is re-checked on every render, so it follows controllers that connect or
   * disconnect while the screen is open.
   */
  using UnityEngine;
  using UnityEngine.UI;

  [System.Serializable]
  public class OptionsUIController : MonoBehaviour
  {
    public Toggle[] langToggles;
    
    public Toggle[] graphicsToggles;
    
    public CallDialogBox mobileGfxWarnDialogBox;
    
    public Scrollbar gammaScrollbar;

    public Scrollbar soundScrollbar;

    public Scrollbar musicScrollbar;

    public Scrollbar sensitivityScrollbar;

    public Toggle useNavVJoystickToggle;

    public Toggle invertYToggle;

    public Toggle useJoystickMobileToggle;

    public Toggle bloomEnabledToggle;

    public Scrollbar fieldOfViewScrollbar;

    public Scrollbar frameRateScrollbar;
    
    
    public void OnEnable()
    {
        LoadLangUIToggles();
        LoadGraphicsUIToggles();
        LoadGamma();
        LoadSound();
        LoadMusic();
        LoadSensitivity();
        LoadJoystickMobile();
        LoadNavVJoystick();
        LoadBloomEnabled();
        LoadFieldOfView();
        LoadFrameRate();
        LoadInvertY();
    }
    
    private void LoadLangUIToggles()
    {
        int id = 0;
        
        // Each toggle's index is its language id, so only the toggle equal to
        // GlobalProperties.lang is on; an id outside the array leaves all of them off.
        for (id = 0; id < langToggles.Length; id++)
        {
            langToggles[id].isOn = (id == GlobalProperties.lang);
        }
    }
    
    public void SetLang(int langId)
    {
        PlayerPrefs.SetInt("lang", langId);
        GlobalProperties.lang = langId;
        I18nTextLoader.SetLanguage(langId);
    
        PlayerPrefs.Save();
    }
    
    private void LoadGraphicsUIToggles()
    {
        int id = 0;
        
        for (id = 0; id < graphicsToggles.Length; id++)
        {
            graphicsToggles[id].isOn = (id == GlobalProperties.graphicsMode);
        }
    }

    public void SetGraphicsMode(int desiredGraphicsMode)
    {
        // Outside mobile, the mode is applied at once as the quality level whose index matches the
        // toggle index, without applying expensive changes.
        if (!GlobalProperties.mobile)
        {
            GlobalProperties.graphicsMode = desiredGraphicsMode;
            QualitySettings.SetQualityLevel(desiredGraphicsMode, false);
            PlayerPrefs.SetInt("graphics", GlobalProperties.graphicsMode);
        }
        else
        {
            // On mobile only the preference is stored; GlobalProperties.graphicsMode keeps the
            // running mode and the warning dialog opens instead.
            PlayerPrefs.SetInt("graphics", desiredGraphicsMode);

            mobileGfxWarnDialogBox.Open();

        }
        PlayerPrefs.Save();
    }
    
    private void LoadGamma()
    {
        gammaScrollbar.value = GlobalProperties.gamma;
    }

    public void SetGamma()
    {
        PlayerPrefs.SetFloat("gamma", gammaScrollbar.value);
        GlobalProperties.gamma = gammaScrollbar.value;
        // Gamma is applied as a grey ambient light: for example, 0.3 gives (0.3, 0.3, 0.3, 1).
        RenderSettings.ambientLight = new Color(gammaScrollbar.value, gammaScrollbar.value, gammaScrollbar.value, 1);

        PlayerPrefs.Save();
    }
    
    private void LoadSound()
    {
        soundScrollbar.value = GlobalProperties.soundFxVolume;
    }

    public void SetSound()
    {
        PlayerPrefs.SetFloat("soundFxVolume", soundScrollbar.value);
        GlobalProperties.soundFxVolume = soundScrollbar.value;
        // AudioListener.volume scales every audio source, not only effects.
        AudioListener.volume = soundScrollbar.value;

        PlayerPrefs.Save();
    }
    
    private void LoadMusic()
    {
        musicScrollbar.value = GlobalProperties.musicVolume;
    }

    public void SetMusic()
    {
        PlayerPrefs.SetFloat("musicVolume", musicScrollbar.value);
        GlobalProperties.musicVolume = musicScrollbar.value;

        PlayerPrefs.Save();
    }

    private void LoadSensitivity()
    {
        sensitivityScrollbar.value = GlobalProperties.inputSensitivity;
    }
    
    public void SetSensitivity()
    {
        PlayerPrefs.SetFloat("inputSensitivity", sensitivityScrollbar.value);
        GlobalProperties.inputSensitivity = sensitivityScrollbar.value;

        PlayerPrefs.Save();
    }
    
    private void LoadNavVJoystick()
    {
        if (GlobalProperties.mobile)
        {
            useNavVJoystickToggle.gameObject.SetActive(true);
            useNavVJoystickToggle.isOn = GlobalProperties.useNavSys;
        }
        else
        {
            useNavVJoystickToggle.gameObject.SetActive(false);
        }
    }

    public void SetNavVJoystick()
    {
        PlayerPrefs.SetInt(
            "useNavSys",
            (useNavVJoystickToggle.isOn == true) ? 1 : 0
        );
        GlobalProperties.useNavSys = (useNavVJoystickToggle.isOn);

        PlayerPrefs.Save();
    }
    
    private void LoadInvertY()
    {
        // Invert Y is hidden on mobile unless joystick mode is on, and shown on every other
        // platform.
        if (GlobalProperties.mobile && !GlobalProperties.useJoystick)
        {
            invertYToggle.gameObject.SetActive(false);
        }
        else
        {
            invertYToggle.gameObject.SetActive(true);
            invertYToggle.isOn = GlobalProperties.invertYLook;
        }
    }
    
    public void SetInvertY()
    {
        PlayerPrefs.SetInt(
            "invertYLook",
            (invertYToggle.isOn == true) ? 1 : 0
        );
        GlobalProperties.invertYLook = (invertYToggle.isOn);
    
        PlayerPrefs.Save();
    }
    
    private void LoadBloomEnabled()
    {
        bloomEnabledToggle.isOn = GlobalProperties.bloomEnabled;
    }
    
    public void SetBloomEnable()
    {
        PlayerPrefs.SetInt(
            "bloomEnabled",
            (bloomEnabledToggle.isOn == true) ? 1 : 0
        );
        GlobalProperties.bloomEnabled = (bloomEnabledToggle.isOn);

        PlayerPrefs.Save();
    }

    private void LoadJoystickMobile()
    {
        // The toggle can be on only while at least one joystick name is reported; otherwise it is
        // greyed out and forced off.
        if (Input.GetJoystickNames().Length > 0)
        {
            useJoystickMobileToggle.interactable = true;
            useJoystickMobileToggle.isOn = GlobalProperties.useJoystick;
        }
        else
        {
            useJoystickMobileToggle.interactable = false;
            useJoystickMobileToggle.isOn = false;
        }
    }

    public void SetJoystickMobile()
    {
        // Without a joystick, useJoystick is stored as 0 whatever the toggle shows.
        if (Input.GetJoystickNames().Length > 0)
        {
            PlayerPrefs.SetInt(
                "useJoystick",
                (useJoystickMobileToggle.isOn == true) ? 1 : 0
            );
            GlobalProperties.useJoystick = (useJoystickMobileToggle.isOn);
        }
        else
        {
            PlayerPrefs.SetInt("useJoystick", 0);
            GlobalProperties.useJoystick = (false);

            useJoystickMobileToggle.interactable = false;
            useJoystickMobileToggle.isOn = false;
        }

        PlayerPrefs.Save();
    }
    
    private void LoadFieldOfView()
    {
        // The scrollbar's 0..1 range maps linearly to 55..120 degrees: for example, a field of
        // view of 90 gives (90 - 55) / 65 ≈ 0.54.
        fieldOfViewScrollbar.value = (GlobalProperties.fieldOfView - 55f) / 65f;
    }

    public void SetFieldOfView()
    {
        // Inverse of LoadFieldOfView: a position of 0.54 gives 55 + 0.54 * 65 ≈ 90.
        float fieldOfView = Mathf.Lerp(55, 120, fieldOfViewScrollbar.value);
        PlayerPrefs.SetFloat("fieldOfView", fieldOfView);
        GlobalProperties.fieldOfView = fieldOfView;

        PlayerPrefs.Save();
    }
    
    private void LoadFrameRate()
    {
        // Maps 30..60 frames per second to 0..1: for example, a target of 45 gives 0.5.
        frameRateScrollbar.value = (Application.targetFrameRate - 30f) / 30f;
    }

    public void SetFrameRate()
    {
        float targetFrameRate = Mathf.Lerp(30, 60, frameRateScrollbar.value);
        PlayerPrefs.SetFloat("targetFrameRate", targetFrameRate);
        // The stored value keeps its fraction while the engine gets it truncated: a position of
        // 0.51 stores 45.3 and applies 45.
        Application.targetFrameRate = (int)targetFrameRate;

        PlayerPrefs.Save();
    }

    /// <summary>
    /// OnRenderObject runs after each camera renders, so the joystick toggle is refreshed at least
    /// once per frame while this object is active.
    /// </summary>
    public void OnRenderObject()
    {
        LoadJoystickMobile();
    }
  }
