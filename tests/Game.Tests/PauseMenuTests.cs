/*
 * Builds a level around the object tagged GameController and opens the pause menu with the Cancel
 * button. The menu is then driven by pressed buttons and clicked labels, with checks on time
 * scale, PlayerPrefs, loaded levels, quit calls and spawned prefabs. Level adds the settings, a
 * main camera, an optional player whose own behaviour is off, a sword prefab registered under id
 * 1, and the menu components. Press and Click each end with a step so the menu reacts before the
 * next assert. The inventory and debug panels are also driven directly through their uGUI
 * controllers, built with Ui and DebugPanel.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Job 4: the in-game pause menu opened through GameController, its panels, and the uGUI inventory and debug panels.
public class PauseMenuTests : Scene
{
	private PlayerController player;
	private PauseMenuWindow pause;
	private SceneLoader loader;
	private GameObject sword;

	/// <summary>A level: settings, main camera, the player (its own behaviour off), a sword prefab
	/// (id 1) and the "GameController" object with SceneLoader, PauseMenuWindow and GameController.</summary>
	private void Level(bool withPlayer = true)
	{
		Host.Add<GlobalProperties>(Make("GlobalProperties"));
		Host.Add<Camera>(Make("Camera", tag: "MainCamera"));
		if (withPlayer)
		{
			Make("VirtualJoystick");
			GameObject p = Make("Player", new Vector3(1f, 0f, 2f), "Player");
			Animation theseus = Host.Add<Animation>(Make("Theseus", parent: p.transform));
			// Eighteen attack clip names: each of the three attack moves crossed with sword, axe
			// and spear and with variants 1 and 2.
			string[] attacks = (from w in new[] { "Sword", "Axe", "Spear" } from a in new[] { "Frontal", "Horizontal", "Vertical" }
				from n in new[] { "1", "2" } select a + "Attack" + w + n).ToArray();
			Host.AddClips(theseus, attacks.Concat(new[] { "Throw", "Block", "BlockHit", "Hurt", "IdleDeadEnd1", "IdleDeadEnd2", "ChangeWeapon" })
				.Select(n => Host.Clip(n, 1f)).ToArray());
			player = Host.Add<PlayerController>(p);
			// Disabling the controller stops its own Update from running, while its fields still
			// serve as the player state the menus read and change.
			player.enabled = false;
		}
		sword = Host.Prefab(Make("Sword"));
		GameObject gc = Make("GameController", tag: "GameController");
		loader = Host.Add<SceneLoader>(gc);
		// Id 1 is the id that SetWeapon(1) spawns in the debug tests below.
		loader.identifiedPrefabs = new[] { new IdentifiedPrefab { id = 1, prefab = sword } };
		pause = Host.Add<PauseMenuWindow>(gc);
		pause.confirmButtonTexture = Host.Texture("ok");
		pause.backButtonTexture = Host.Texture("back");
		Host.Add<GameController>(gc);
	}

	private static void Press(string button)
	{
		Host.Press(button);
		Host.Step();
	}

	private static void Click(string text)
	{
		Host.Click(text);
		Host.Step();
	}

	private static T Ui<T>(GameObject panel) where T : Component { return Host.Add<T>(Make(typeof(T).Name, parent: panel.transform)); }

	[Fact]
	public void CancelPausesAndTheMenuShowsStatsSetsLanguageResumesAndLeavesToTheMainMenu()
	{
		Level();
		Host.Step();
		player.inventory.Add(Make("Key"));
		Press("Cancel");
		Assert.True(pause.show);
		// Pausing sets timeScale to 0, and it stays there while the menu is open.
		Assert.Equal(0f, Time.timeScale);
		Assert.Contains("Pause", Host.Labels);
		Click("Inventory");
		// One more step later the inventory shows max health 10, none of 13 hostages rescued, and
		// the key added above listed by name.
		Host.Step();
		Assert.Contains("Max Health Points: 10", Host.Labels);
		Assert.Contains("Hostages Rescued: 0/13", Host.Labels);
		Assert.Contains("Key", Host.Labels);
		// Cancel inside a sub-panel goes back to the default panel and leaves the menu open.
		Press("Cancel");
		Assert.Equal(PausePanel.Default, pause.currentPanel);
		Assert.True(pause.show);

		Click("Options");
		// Picking the second language saves 1 to the lang pref and switches the translated texts
		// at once.
		Click("Por");
		Assert.Equal(1, PlayerPrefs.GetInt("lang"));
		Assert.Equal(1, GlobalProperties.lang);
		Assert.Equal("Opções", I18nTextLoader.GetI18nText(3));
		// The gamma slider, the panel's first, lights the scene at once.
		Host.Slide(0, 0.45f);
		Host.Step();
		Assert.Equal(new Color(0.45f, 0.45f, 0.45f, 1f), RenderSettings.ambientLight);
		Press("Confirm");
		Assert.False(pause.show);
		Host.Step();
		Assert.Equal(1f, Time.timeScale);

		Press("Cancel");
		Assert.Equal(0f, Time.timeScale);
		// The button labelled with text 22 loads level 1 and restores timeScale to 1.
		Click(I18nTextLoader.GetI18nText(22));
		Assert.Equal(new[] { 1 }, Host.LoadedLevels);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void QuitLoadAndTheDebugPanelOnlyInDebugBuilds()
	{
		Level();
		Host.Step();
		Press("Cancel");
		// Outside a debug build the [D] button leaves the menu on its default panel.
		Click("[D]");
		Assert.Equal(PausePanel.Default, pause.currentPanel);
		Click("Options");
		Click("Deu");
		Press("Cancel");
		// Text 23 quits; the third language picked just before is saved as 2 and survives the
		// reset.
		Click(I18nTextLoader.GetI18nText(23));
		Assert.Equal(1, Host.QuitCalls);
		// The language chosen is there at the next start.
		Host.Reset();
		Assert.Equal(2, PlayerPrefs.GetInt("lang"));

		Level();
		loader.nextSceneContainerPrefab = Host.Add<NextSceneContainer>(Host.Prefab(Make("Container", tag: "NextSceneContainer")));
		loader.persistGameOnAwake = true;
		// In a debug build [D] opens the debug panel.
		Host.SetDebugBuild(true);
		Host.Step();
		Press("Cancel");
		Click("[D]");
		Assert.Equal(PausePanel.Debug, pause.currentPanel);
		// SWR then ok spawns a copy of the sword at the player's own position, closes the menu and
		// loads no level.
		Click("SWR");
		Click("ok");
		Assert.False(pause.show);
		GameObject copy = GameObject.Find("Sword(Clone)");
		Assert.Equal(player.transform.position, copy.transform.position);
		Assert.Empty(Host.LoadedLevels);

		Press("Cancel");
		// Text 24 closes the menu and loads level 0.
		Click(I18nTextLoader.GetI18nText(24));
		Assert.False(pause.show);
		Assert.Equal(new[] { 0 }, Host.LoadedLevels);
	}

	[Fact]
	public void InventoryPanelShowsStatsWavesAndItemNames()
	{
		Level();
		GameObject panel = Make("InventoryPanel");
		// No step follows SetActive(true), so the texts checked below are filled at the moment the
		// panel is enabled, from the state set just before.
		panel.SetActive(false);
		InventoryUIController inv = Host.Add<InventoryUIController>(panel);
		inv.maxHealthValue = Ui<Text>(panel);
		inv.attackStrengthValue = Ui<Text>(panel);
		inv.attackSpeedValue = Ui<Text>(panel);
		inv.hostagesValue = Ui<Text>(panel);
		inv.wavesValue = Ui<Text>(panel);
		inv.itemsValue = Ui<Text>(panel);
		// The saved maxWaveIndex of 4 is shown as 5 waves, one more than the index.
		PlayerPrefs.SetInt("maxWaveIndex", 4);
		Host.Step();
		player.currentWeapon1 = (GameObject)Object.Instantiate(sword);
		player.inventory.Add(Make("Key"));
		player.hostagesRescued = 3;
		panel.SetActive(true);
		Assert.Equal("5", inv.wavesValue.text);
		Assert.Equal("10", inv.maxHealthValue.text);
		Assert.Equal("1x", inv.attackStrengthValue.text);
		Assert.Equal("3/13", inv.hostagesValue.text);
		// Items list the held weapon and then the inventory, each name followed by a newline.
		Assert.Equal("Sword\nKey\n", inv.itemsValue.text);
	}

	private static DebugUIController DebugPanel()
	{
		GameObject panel = Make("DebugPanel");
		DebugUIController ui = Host.Add<DebugUIController>(panel);
		ui.maxHealthScrollbar = Ui<Scrollbar>(panel);
		ui.maxHealthValue = Ui<Text>(panel);
		ui.attackStrengthScrollbar = Ui<Scrollbar>(panel);
		ui.attackStrengthValue = Ui<Text>(panel);
		ui.attackSpeedScrollbar = Ui<Scrollbar>(panel);
		ui.attackSpeedValue = Ui<Text>(panel);
		ui.levelScrollbar = Ui<Scrollbar>(panel);
		ui.levelValue = Ui<Text>(panel);
		ui.mobileToggle = Ui<Toggle>(panel);
		return ui;
	}

	[Fact]
	public void DebugPanelSetsStatsSpawnsAWeaponAboveThePlayerAndChangesLevel()
	{
		// Five levels, 0 to 4, are registered so that the chosen level 2 can be loaded.
		for (int i = 0; i < 5; i++) Host.RegisterLevel(i, () => { });
		Level();
		DebugUIController ui = DebugPanel();
		Host.Step();
		// The scrollbar starts at 0.2 for the default max health of 10, and at 0.5 it gives 25;
		// both fit a scale of 50.
		Assert.Equal(0.2f, ui.maxHealthScrollbar.value);
		ui.maxHealthScrollbar.value = 0.5f;
		ui.SetMaxHealth();
		Assert.Equal(25f, player.maxHealth);
		Assert.Equal("25", ui.maxHealthValue.text);
		ui.attackStrengthScrollbar.value = 0.4f;
		ui.SetAttackStrength();
		// Attack strength 0.4 gives a multiplier of 2, a scale of 5.
		Assert.Equal(2f, player.attackStrengthMultiplier);

		ui.Apply(); // no weapon chosen, same level
		Host.Step();
		Assert.Null(GameObject.Find("Sword(Clone)"));
		Assert.Empty(Host.LoadedLevels);
		ui.SetWeapon(1);
		ui.Apply();
		// The debug panel spawns the weapon one unit above the player, unlike the pause menu's SWR
		// entry, which uses the player's own position.
		Assert.Equal(player.transform.position + Vector3.up, GameObject.Find("Sword(Clone)").transform.position);
		ui.levelScrollbar.value = 0.7f;
		ui.SetLevel();
		// A level scrollbar at 0.7 selects level 2, which the next Apply loads.
		Assert.Equal("2", ui.levelValue.text);
		ui.Apply();
		Host.Step();
		Assert.Equal(new[] { 2 }, Host.LoadedLevels);
	}

	[Fact]
	public void PanelsWithoutAPlayerKeepTheirTexts()
	{
		// With no player, the setters and Apply leave the panel texts as they were and spawn
		// nothing.
		Level(withPlayer: false);
		DebugUIController ui = DebugPanel();
		ui.maxHealthValue.text = "-";
		InventoryUIController inv = Host.Add<InventoryUIController>(Make("InventoryPanel"));
		inv.wavesValue = Ui<Text>(inv.gameObject);
		inv.wavesValue.text = "-";
		Host.Step();
		ui.SetMaxHealth();
		ui.SetWeapon(1);
		ui.Apply();
		Host.Step();
		Assert.Equal("-", ui.maxHealthValue.text);
		Assert.Equal("-", inv.wavesValue.text);
		Assert.Null(GameObject.Find("Sword(Clone)"));
	}
}
