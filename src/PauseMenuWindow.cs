  /*
   * Draws an immediate-mode pause window while show is true, and currentPanel chooses which panel
   * it holds: the main menu, options, player stats and inventory, or debug. Awake finds the player
   * controller and scene loader by tag. Update samples the Confirm button each frame, so the
   * window functions run from OnGUI can treat it like their confirm button. The options panel
   * writes each control's value straight into PlayerPrefs or GlobalProperties on every draw. Show
   * and Hide both clear input and return to the main panel.
   */
  using UnityEngine;

  [System.Serializable]
  public class PauseMenuWindow : MonoBehaviour
  {
    public bool show = false;

    private PlayerController player;

    private SceneLoader sceneLoader;

    private Rect windowRect;

    public PausePanel currentPanel;
    
    private int level;
    
    /// <summary>
    /// Index of the weapon picked in the debug panel, or -1 when none is pending.
    /// </summary>
    private int addWeapon = -1;

    public Texture confirmButtonTexture;

    public Texture backButtonTexture;

    private bool confirmButton;
    
    public void Awake()
    {
        GameObject playerGO = GameObject.FindWithTag("Player");
        if (playerGO != null)
        {
            this.player = playerGO.GetComponent<PlayerController>();
        }
        GameObject gameController = GameObject.FindWithTag("GameController");
        if (gameController != null)
        {
            this.sceneLoader = gameController.GetComponent<SceneLoader>();
        }
        // A 480 x 400 rect centred on the screen size at Awake: for example, x 400 and y 160 on a
        // 1280 x 720 screen.
        windowRect = new Rect(Screen.width / 2 - 240, Screen.height / 2 - 200, 480, 400);
        currentPanel = PausePanel.Default;
        this.level = Application.loadedLevel;
    }
    
    public void Update()
    {
        confirmButton = (show && Input.GetButtonDown("Confirm"));
    }

    public void OnGUI()
    {
        if (show)
        {
            GUI.skin = GlobalProperties.defaultGuiSkin;
            GUIScaler.Begin(true, true);
            if (currentPanel == PausePanel.Default)
            {
                // Every panel reuses window ID 0 and the same rect, so one window is drawn. Any
                // panel value not tested here, such as Inventory, shows the stats and inventory
                // window.
                windowRect = GUI.Window(0, windowRect, DrawDefaultWindow, I18nTextLoader.GetI18nText(20));
            }
            else if (currentPanel == PausePanel.Options || currentPanel == PausePanel.OptionsOnly)
            {
                windowRect = GUI.Window(0, windowRect, DrawOptWindow, I18nTextLoader.GetI18nText(3));
            }
            else if (currentPanel == PausePanel.Debug)
            {
                windowRect = GUI.Window(0, windowRect, DrawDebugWindow, "[Debug]");            
            }
            else
            {
                windowRect = GUI.Window(0, windowRect, DrawStatsInvWindow, I18nTextLoader.GetI18nText(21));
            }
            GUIScaler.End();
        }
    }
    
    public void DrawDefaultWindow(int windowID)
    {
        // The else-if chain acts on at most one button per GUI event; controls after a pressed
        // button are not drawn in that event.
        if (GUI.Button(new Rect(10, 45, 225, 175), I18nTextLoader.GetI18nText(3)))
        {
            currentPanel = PausePanel.Options;
        }
        else if (GUI.Button(new Rect(245, 45, 225, 175), I18nTextLoader.GetI18nText(21)))
        {
            currentPanel = PausePanel.Inventory;
        }
        else if (GUI.Button(new Rect(10, 230, 225, 55), I18nTextLoader.GetI18nText(22)))
        {
            // Time scale is restored before leaving, since it carries over into the next scene.
            Time.timeScale = 1;
            Application.LoadLevel(1);
        }
        else if (GUI.Button(new Rect(245, 230, 225, 55), I18nTextLoader.GetI18nText(24)))
        {
            Time.timeScale = 1;
            // Uses the SceneLoader on this object, not the one cached from the GameController in
            // Awake.
            this.GetComponent<SceneLoader>().LoadGame();
            Hide();
        }
        else if (GUI.Button(new Rect(10, 295, 225, 55), I18nTextLoader.GetI18nText(23)))
        {
            Application.Quit();
        }
        else if (Debug.isDebugBuild && GUI.Button(new Rect(245, 295, 55, 55), "[D]"))
        {
            currentPanel = PausePanel.Debug;
        }
        else if (GUI.Button(new Rect(420, 330, 46, 28), confirmButtonTexture) || confirmButton)
        {
            Hide();
        }
    }

    public void DrawOptWindow(int windowID)
    {

        // Rows sit at 10 + optCount * 35, starting from optCount 1. For example, the gamma row is
        // at y 115, or at 150 when the mobile notice row is inserted above it.
        int optSpacing = 35;
        int optCount = 1;
        GUI.Label(new Rect(10, 10 + optCount * optSpacing, 300, 30), I18nTextLoader.GetI18nText(26));
        // The grid's selection is written back to the lang preference on every draw, so the grid
        // index is the stored language id.
        PlayerPrefs.SetInt(
            "lang",
            GUI.SelectionGrid(new Rect(110, 5 + optCount * optSpacing, 360, 30), PlayerPrefs.GetInt("lang"), new string[] { "Eng", "Por", "Deu" }, 6)
        );
        optCount++;

        GUI.Label(new Rect(10, 10 + optCount * optSpacing, 300, 30), I18nTextLoader.GetI18nText(27));
        GlobalProperties.desiredGraphicsMode = GUI.SelectionGrid(
            new Rect(110, 10 + optCount * optSpacing, 360, 30),
            GlobalProperties.desiredGraphicsMode,
            new string[] { "---",
                "--",
                "-",
                "+",
                "++",
                "+++"
            },
            6
        );
        optCount++;

        // desiredGraphicsMode holds the choice while graphicsMode is the mode in use. On mobile, a
        // notice row appears whenever they differ and pushes the later rows down.
        if (GlobalProperties.mobile && (GlobalProperties.desiredGraphicsMode != GlobalProperties.graphicsMode))
        {
            GUI.Box(
                new Rect(10, 10 + optCount * optSpacing, 460, 30),
                I18nTextLoader.GetI18nText(25)
            );
            optCount++;
        }

        GUI.Label(new Rect(10, 10 + optCount * optSpacing, 300, 30), I18nTextLoader.GetI18nText(28));
        GlobalProperties.gamma = GUI.HorizontalSlider(new Rect(110, 10 + optCount * optSpacing, 360, 20), GlobalProperties.gamma, 0, 0.5f);
        optCount++;

        GUI.Label(new Rect(10, 10 + optCount * optSpacing, 300, 30), I18nTextLoader.GetI18nText(30));
        GlobalProperties.soundFxVolume = GUI.HorizontalSlider(new Rect(110, 10 + optCount * optSpacing, 360, 20), GlobalProperties.soundFxVolume, 0, 1);
        optCount++;

        GUI.Label(new Rect(10, 10 + optCount * optSpacing, 300, 30), I18nTextLoader.GetI18nText(29));
        GlobalProperties.musicVolume = GUI.HorizontalSlider(new Rect(110, 10 + optCount * optSpacing, 360, 20), GlobalProperties.musicVolume, 0, 1);
        optCount++;

        if (GlobalProperties.mobile)
        {
            // The navigation toggle can be changed only while joystick mode is off, and the
            // joystick toggle only while a joystick is reported.
            GUI.enabled = PlayerPrefs.GetInt("useJoystick") == 0;
            PlayerPrefs.SetInt (
                "useNavSys",
                GUI.Toggle (
                    new Rect (10, 10 + optCount * optSpacing, 300, 30),
                    (PlayerPrefs.GetInt("useNavSys") == 1) ? true : false,
                    I18nTextLoader.GetI18nText(33)
                ) ? 1 : 0
            );
            optCount++;
            
            GUI.enabled = Input.GetJoystickNames().Length > 0;
            PlayerPrefs.SetInt (
                "useJoystick",
                GUI.Toggle (
                    new Rect (10, 10 + optCount * optSpacing, 300, 30),
                    (PlayerPrefs.GetInt("useJoystick") == 1) ? true : false,
                    "Joystick Mode"
                ) ? 1 : 0
            );
            optCount++;
        }

        // Runs on every draw of this panel, after all rows have written their values.
        GlobalProperties.UpdateStaticVariables();

        // Restored so the buttons below and later GUI code are not left disabled.
        GUI.enabled = true;

        // In OptionsOnly mode there are no back or confirm buttons and Cancel is not checked, so
        // this panel cannot be left from here.
        if (currentPanel != PausePanel.OptionsOnly)
        {
          if (GUI.Button(new Rect(10, 330, 46, 28), backButtonTexture) || Input.GetButtonDown("Cancel"))
          {
            currentPanel = PausePanel.Default;
          }
          else if (GUI.Button(new Rect(420, 330, 46, 28), confirmButtonTexture) || confirmButton)
          {
            Hide();
          }
        }
    }
    
    public void DrawStatsInvWindow(int windowID)
    {
        GUI.Label(new Rect(10, 40, 200, 30), "Theseus Stats:");
        GUI.Label(new Rect(20, 70, 200, 30), "Max Health Points: " + player.maxHealth);
        GUI.Label(new Rect(20, 100, 200, 30), "Attack Strenght: " + player.attackStrengthMultiplier + "x");
        GUI.Label(new Rect(20, 130, 200, 30), "Attack Speed: " + player.attackSpeedMultiplier + "x");
    
        GUI.Label(new Rect(20, 160, 200, 30), "Hostages Rescued: " + player.hostagesRescued + "/13");
    
        GUI.Label(new Rect(10, 200, 200, 30), "Inventory:");
        
        // Items fill a column at x 20 from y 240 in 30-pixel steps. After the fifth item (i == 4,
        // at y 360), the column moves to x 220, y 240 for the rest.
        Vector2 texPos = new Vector2(20, 240);
        for (int i = 0; i < player.inventory.length; i++)
        {
            GameObject item = (GameObject)player.inventory[i];
            GUI.Label(new Rect(texPos.x, texPos.y, 200, 30), item.name);
            
            if (i == 4) {
                texPos.x = 220;
                texPos.y = 240;
                continue;
            }
            
            texPos.y = texPos.y + 30;
        }

        if (GUI.Button(new Rect(10, 330, 46, 28), backButtonTexture) || Input.GetButtonDown("Cancel"))
        {
            currentPanel = PausePanel.Default;
        }
        else if (GUI.Button(new Rect(420, 330, 46, 28), confirmButtonTexture) || confirmButton)
        {
            Hide();
        }

    }

    
    public void DrawDebugWindow(int windowID)
    {
        GUI.enabled = Debug.isDebugBuild;

        GUI.Label(new Rect(10, 45, 100, 25), "+ Weapon: ");
        // Selections 0..4 are passed as the prefab index to sceneLoader.GetPrefab on confirm.
        addWeapon = GUI.SelectionGrid(new Rect(120, 45, 340, 30), addWeapon, new string[] { "WOO", "SWR", "SCH", "AXE", "BOW" }, 5);
        
        // These sliders change the player's values live, before confirm is pressed.
        player.maxHealth = GUI.HorizontalSlider(new Rect(120, 85, 340, 20), player.maxHealth, 0, 50);
        GUI.Label(new Rect(10, 80, 400, 25), "MaxHealth: " + System.Math.Round(player.maxHealth, 1));
        
        player.attackStrengthMultiplier = GUI.HorizontalSlider(new Rect(120, 115, 340, 20), player.attackStrengthMultiplier, 0.1f, 3);
        GUI.Label(new Rect(10, 110, 400, 25), "x Atk Str: " + System.Math.Round(player.attackStrengthMultiplier, 1));
        
        player.attackSpeedMultiplier = GUI.HorizontalSlider(new Rect(120, 145, 340, 20), player.attackSpeedMultiplier, 0.1f, 2);
        GUI.Label(new Rect(10, 140, 400, 25), "x Atk Sped: " + System.Math.Round(player.attackSpeedMultiplier, 1));
        
        // The slider value is truncated to a whole level index in 0..levelCount - 1.
        this.level = (int)GUI.HorizontalSlider(new Rect(120, 175, 340, 20), this.level, 0, Application.levelCount - 1);
        GUI.Label(new Rect(10, 170, 100, 25), "Level: " + this.level);

        PlayerPrefs.SetInt (
            "mobile",
            GUI.Toggle (new Rect(10, 205, 300, 25), (PlayerPrefs.GetInt ("mobile") == 1) ? true : false, "Mobile") ? 1 : 0
        );

        if (GUI.Button(new Rect(10, 330, 46, 28), backButtonTexture) || Input.GetButtonDown("Cancel"))
        {
          currentPanel = PausePanel.Default;
        }
        else if (GUI.Button(new Rect(420, 330, 46, 28), confirmButtonTexture) || confirmButton)
        {
            Hide();
            // The level and the weapon are applied only on confirm; a level different from the
            // loaded one is loaded after the window is hidden.
            if (Application.loadedLevel != this.level)
            {
                Application.LoadLevel(this.level);
            }
            if (this.addWeapon != -1)
            {
                // The chosen weapon spawns at the player's position, and the selection is cleared
                // so it is not spawned again.
                GameObject prefab = sceneLoader.GetPrefab(this.addWeapon);
                Vector3 pos = player.transform.position;
                Object.Instantiate(prefab, pos, Quaternion.identity);
                
                this.addWeapon = -1;
            }
        }
    }

    public void Show()
    {
        // Clearing input keeps the press that opened or closed the menu from also acting in that
        // frame.
        Input.ResetInputAxes();
        show = true;
        currentPanel = PausePanel.Default;
    }

    public void Hide()
    {
        Input.ResetInputAxes();
        show = false;
        currentPanel = PausePanel.Default;
    }
  }
