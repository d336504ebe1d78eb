/*
 * Checks level exits, the save file and the carrying of the player's state into the next level.
 * Helpers build a disabled hero, a scene loader with a tagged container prefab, a fade object and
 * a trigger exit. A destination level is registered as a builder that stores its new player in a
 * static field when loaded. The tests then trigger or force an exit and compare the loaded level
 * list, the carried stats and weapons, and the save contents. They also check that no container
 * object is left a step after loading.
 */
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

// Job 5: level exits with a fade-out. Job 6: the save file, Continue, and the player's state carried to the next level.
public class LevelLoadingTests : Scene
{
	/// <summary>
	/// Split on spaces into the clip names given to the hero's child animation, each 1 s long.
	/// </summary>
	static readonly string[] UpperBodyClips = ("FrontalAttackSword1 FrontalAttackSword2 HorizontalAttackSword1 HorizontalAttackSword2 VerticalAttackSword1 VerticalAttackSword2 Throw "
		+ "FrontalAttackAxe1 FrontalAttackAxe2 HorizontalAttackAxe1 HorizontalAttackAxe2 VerticalAttackAxe1 VerticalAttackAxe2 FrontalAttackSpear1 FrontalAttackSpear2 HorizontalAttackSpear1 "
		+ "HorizontalAttackSpear2 VerticalAttackSpear1 VerticalAttackSpear2 Block BlockHit Hurt IdleDeadEnd1 IdleDeadEnd2 ChangeWeapon").Split(' ');

	// The hero as a level holds it; its script is switched off, so only its stats matter here.
	static PlayerController Player(float maxHealth)
	{
		Host.Add<GlobalProperties>(Make("GlobalProperties"));
		Make("VirtualJoystick");
		GameObject go = Make("Player", tag: "Player");
		PlayerController player = Host.Add<PlayerController>(go);
		Host.AddClips(Host.Add<Animation>(Make("Theseus", parent: go.transform)), UpperBodyClips.Select(n => Host.Clip(n, 1f)).ToArray());
		player.itemR = Make("ItemR", parent: go.transform).transform;
		player.maxHealth = maxHealth;
		player.enabled = false;
		return player;
	}

	static SceneLoader Loader(GameObject go)
	{
		// The tag lets tests check that no container is left behind once the next level has
		// loaded.
		GameObject container = Host.Prefab(Make("NextSceneContainer", tag: "NextSceneContainer"));
		// The Continue button at level 1 is given its own loader; an existing loader on the object
		// is reused.
		SceneLoader loader = go.GetComponent<SceneLoader>() ?? Host.Add<SceneLoader>(go);
		loader.nextSceneContainerPrefab = Host.Add<NextSceneContainer>(container);
		loader.identifiedPrefabs = new IdentifiedPrefab[0];
		return loader;
	}

	/// <summary>
	/// Written by the destination level's builder on load, so tests read the new level's player,
	/// not the one built before the exit.
	/// </summary>
	static PlayerController found;

	// A level whose loader applies what was carried to it; its sword prefab has id 7.
	static void Destination(int level, float maxHealth = 1f, bool loadWeapons = true, bool persist = false)
	{
		// The builder runs only when level `level` is loaded, so the hero and sword exist only in
		// that level.
		Host.RegisterLevel(level, () =>
		{
			found = Player(maxHealth);
			GameObject sword = Host.Prefab(Make("Sword"));
			Weapon weapon = Host.Add<Weapon>(sword);
			weapon.targetGO = Make("Target", parent: sword.transform);
			weapon.catchCollider = Host.Box(sword, Vector3.one, true);
			weapon.damageCollider = Host.Box(sword, Vector3.one);
			SceneLoader loader = Loader(Make("SceneLoader"));
			loader.identifiedPrefabs = new[] { new IdentifiedPrefab { id = 7, prefab = sword } };
			loader.loadPlayerPropertiesOnAwake = true;
			loader.loadWeapons = loadWeapons;
			loader.persistGameOnAwake = persist;
		});
	}

	static GameObject Fade()
	{
		GameObject fade = Make("Fade");
		// With a fade speed of 1, alpha is about 0.5 at 0.5 s. The level load follows after the
		// 1.1 s mark in the first test.
		Host.Add<FadeInOutScene>(fade).speed = 1f;
		fade.SetActive(false);
		return fade;
	}

	static LoadLevel Exit(int levelID, SceneLoader loader)
	{
		LoadLevel exit = Host.Add<LoadLevel>(Make("Exit", new Vector3(10f, 0f, 0f)));
		Host.Box(exit.gameObject, new Vector3(2f, 2f, 2f), true);
		exit.levelID = levelID;
		exit.sceneLoader = loader;
		return exit;
	}

	[Fact]
	public void ExitFadesOutThenLoadsTheNextLevelWithThePlayersStats()
	{
		Destination(2);
		PlayerController player = Player(30f);
		LoadLevel exit = Exit(2, Loader(Make("SceneLoader")));
		exit.@event = ActivationEvent.OnTriggerEnter;
		exit.fadeOutGameObject = Fade();
		exit.sceneLoader.savePlayerPropertiesOnLoadLevel = true;
		Host.Step();
		// The exit's trigger box is 2 wide at x 10, so this puts the hero inside it.
		player.transform.position = new Vector3(10f, 0f, 0f);
		Host.Step();
		Assert.True(exit.fadeOutGameObject.activeSelf);
		Host.Run(0.5f);
		Assert.InRange(exit.fadeOutGameObject.GetComponent<GUITexture>().color.a, 0.4f, 0.6f);
		// Nothing loads while the fade is still running.
		Assert.Empty(Host.LoadedLevels);
		Host.Run(0.6f);
		Assert.Equal(2, Application.loadedLevel);
		Assert.Equal(30f, found.maxHealth);
	}

	[Fact]
	public void ExitIgnoresOthersLoadsAtOnceWithoutFadeAndRetriesTheSaveWithALoader()
	{
		// Level 4's exit targets -1 and has no loader.
		Host.RegisterLevel(4, () => Exit(-1, null).@event = ActivationEvent.OnTriggerEnter);
		Host.LoadLevel(4);
		// An Enemy-tagged box inside the exit does not set it off.
		Host.Box(Make("Enemy", new Vector3(10f, 0f, 0f), "Enemy"), Vector3.one);
		Host.Run(0.5f);
		Assert.Equal(new[] { 4 }, Host.LoadedLevels);
		GameObject.Find("Exit").GetComponent<LoadLevel>().ForceLoad();
		Host.Step();
		// Without a loader, -1 reloads the current level 4.
		Assert.Equal(new[] { 4, 4 }, Host.LoadedLevels);
		// With a loader, -1 loads the save, and with no save file LoadGame throws.
		Exit(-1, Loader(Make("SceneLoader"))).ForceLoad();
		Assert.Throws<FileNotFoundException>(() => Host.Step());
	}

	[Fact]
	public void CheckpointSavesAndContinueRestoresIt()
	{
		GameObject button = null;
		Host.RegisterLevel(1, () =>
		{
			button = Make("Continue");
			Host.Add<LoadSavedGame>(button);
			Host.Add<InactivateIfHasNoSavedFile>(button);
			Loader(button);
		});
		// Level 3 persists the game on awake. Its max health of 12.7 is read back from the save as
		// 12.
		Destination(3, 12.7f, persist: true);
		MinotaurusVelocityMultiplier.multiplier = 0.3f;
		Host.LoadLevel(1);
		Host.Step();
		// No save file yet, so the Continue button hides itself.
		Assert.False(button.activeSelf);
		Host.LoadLevel(3);
		SerializableContainer saved = (SerializableContainer)SaveLoadFile.Load(Application.persistentDataPath, "savedGame.gd", null);
		Assert.Equal((3, 12, 0.3f), (saved.levelID, saved.maxHealth, saved.minotaurusVelocity));

		Host.LoadLevel(1);
		Host.Step();
		Assert.True(button.activeSelf);
		button.SendMessage("OnClick", Vector2.zero, SendMessageOptions.DontRequireReceiver);
		Host.Step();
		// Continue loads the saved level 3 after level 1.
		Assert.Equal(new[] { 1, 3, 1, 3 }, Host.LoadedLevels);
		Assert.Equal(12f, found.maxHealth);
		Assert.Equal(1.25f, MinotaurusVelocityMultiplier.multiplier);
		Host.Step();
		Assert.Empty(GameObject.FindGameObjectsWithTag("NextSceneContainer"));
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void OnlyTheMatchingContainerIsAppliedAndOnlyIdentifiedWeaponsAreRebuilt(bool loadWeapons)
	{
		Destination(2, loadWeapons: loadWeapons);
		PlayerController player = Player(99f);
		player.hasWeapon = true;
		player.currentWeapon1 = Make("Sword");
		// Id 7 matches the destination's sword prefab. The club has no PrefabID and is not
		// rebuilt.
		Host.Add<PrefabID>(player.currentWeapon1).id = 7;
		player.currentWeapon2 = Make("Club");
		LoadLevel exit = Exit(2, Loader(Make("SceneLoader")));
		exit.sceneLoader.savePlayerPropertiesOnLoadLevel = true;
		Host.Step();
		// This stores a container for level 5. Loading level 2 must ignore it, so the carried
		// health is the later 30, not 99.
		exit.sceneLoader.OnLoadLevel(5);
		player.maxHealth = 30f;
		exit.ForceLoad();
		Host.Step();
		Assert.Equal(30f, found.maxHealth);
		Assert.Equal(loadWeapons, found.hasWeapon);
		Assert.Equal(loadWeapons ? "Sword(Clone)" : null, found.currentWeapon1?.name);
		// With weapons loaded, the rebuilt sword is parented under the new hero's right-hand item
		// transform.
		Assert.Equal(loadWeapons ? found.itemR : null, found.currentWeapon1?.transform.parent);
		Assert.Null(found.currentWeapon2);
		Host.Step();
		Assert.Empty(GameObject.FindGameObjectsWithTag("NextSceneContainer"));
	}
}
