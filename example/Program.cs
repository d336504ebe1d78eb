// The start: does the engine's part, as Unity would load the main menu (build index 1) and then the
// level that New game loads, and plays them with scripted input, printing a line a step.
using System;
using System.IO;
using StandIn;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// Build index under which BuildLevel is registered and which the New game item's LoadLevel
	/// gets as levelID.
	/// </summary>
	const int FirstLevel = 2;

	public static void Main()
	{
		// Reset has to come before RegisterLevel, because it empties the level table and returns
		// the scripts' static fields to their first values.
		Host.Reset();
		Host.RegisterLevel(1, BuildMainMenu);
		Host.RegisterLevel(FirstLevel, BuildLevel);
		// LoadLevel runs the builder at once and wakes its new root objects, so Find works next;
		// Start waits for the first Step.
		Host.LoadLevel(1);
		MenuController menu = GameObject.Find("MenuController").GetComponent<MenuController>();
		string save = Path.Combine(Application.persistentDataPath, "savedGame.gd");
		Host.Step();
		Console.WriteLine("main menu: level " + Application.loadedLevel + ", item " + menu.currentIndex + " (" + menu.menuItens[menu.currentIndex].name
			+ "); save file exists: " + File.Exists(save));

		foreach (float step in new[] { 1f, -1f })
		{
			Host.SetAxis("Horizontal", step);
			Host.Step();
			// The axis stays set for a single frame, so each pass is one tap; frames then run
			// until the carousel stops turning.
			Host.SetAxis("Horizontal", 0f);
			while (menu.isRotating) Host.Step();
			Console.WriteLine("menu step " + (step > 0 ? "right" : "left") + ": item " + menu.currentIndex + " (" + menu.menuItens[menu.currentIndex].name + ")");
		}

		Host.Press("Confirm");
		// Confirm is down only in the next frame; Run(0.1f) gives round(0.1 / 0.02) = 5 frames,
		// and a requested level loads at a frame's end.
		Host.Run(0.1f);
		Console.WriteLine("confirm New game: level " + Application.loadedLevel + " loaded");

		PlayerController player = GameObject.FindWithTag("Player").GetComponent<PlayerController>();
		EnemyBasicAI enemy = GameObject.FindWithTag("Enemy").GetComponent<EnemyBasicAI>();
		// Vertical stays at 1 for all four seconds; each Run(1f) is 50 frames of 0.02 s.
		Host.SetAxis("Vertical", 1f);
		for (int second = 1; second <= 4; second++)
		{
			Host.Run(1f);
			Vector3 p = player.transform.position;
			Console.WriteLine("walk " + second + " s: player at (" + p.x.ToString("0.0") + ", " + p.y.ToString("0.0") + ", " + p.z.ToString("0.0")
				+ "), health " + player.health + "; enemy found the player: " + enemy.playerFound + "; save file exists: " + File.Exists(save));
		}
	}

	static void BuildMainMenu()
	{
		// Made first: after a builder, the host wakes new root objects in creation order, so
		// settings load before other scripts' Awake.
		Host.Add<GlobalProperties>(Host.Create("GlobalProperties"));
		Host.Create("Tips");
		VirtualJoystick joystick = Host.Add<VirtualJoystick>(Host.Create("VirtualJoystick"));
		GameObject camera = Host.Create("Main Camera", null, "MainCamera");
		Host.Add<Camera>(camera);

		GameObject newGame = Item("New game", 0f);
		Host.Add<LoadLevel>(newGame).levelID = FirstLevel;
		GameObject continueGame = Item("Continue", 90f);
		Host.Add<LoadSavedGame>(continueGame);
		Host.Add<InactivateIfHasNoSavedFile>(continueGame);
		Host.Add<MenuOptionsCreditsWindow>(Item("Options", 180f));
		Host.Add<MenuCreditsWindow>(Item("Credits", 270f));

		MenuController menu = Host.Add<MenuController>(Host.Create("MenuController"));
		menu.virtualJoystick = joystick;
		menu.cameraTransform = camera.transform;
		menu.speed = 5f;
		// Options and Credits are found by name, as Item's result was not kept for them; the array
		// follows their angles.
		menu.menuItens = new[] { newGame, continueGame, GameObject.Find("Options"), GameObject.Find("Credits") };
	}

	// The menu's items stand around the camera; the carousel turns to each one's angle.
	static GameObject Item(string name, float angle)
	{
		GameObject item = Host.Create(name);
		// For 90 degrees the rotated forward (0, 0, 1) becomes (1, 0, 0), so the item stands at
		// (5, 0, 0).
		item.transform.position = Quaternion.Euler(0f, angle, 0f) * Vector3.forward * 5f;
		return item;
	}

	const string PlayerClips = "Idle1 Idle2 Idle3 IdleDeadEnd1 IdleDeadEnd2 Walk WalkBack Run SideWalkLeft SideWalkRight SideRunLeft SideRunRight"
		+ " SwimWalk Falling Block BlockHit Hurt HurtThrownFront HurtThrownBack ChangeWeapon GrabWeapon GrabItem GrabArrow Drink Throw"
		+ " FrontalAttackSword1 FrontalAttackSword2 HorizontalAttackSword1 HorizontalAttackSword2 VerticalAttackSword1 VerticalAttackSword2"
		+ " FrontalAttackAxe1 FrontalAttackAxe2 HorizontalAttackAxe1 HorizontalAttackAxe2 VerticalAttackAxe1 VerticalAttackAxe2 FrontalAttackSpear1"
		+ " FrontalAttackSpear2 HorizontalAttackSpear1 HorizontalAttackSpear2 VerticalAttackSpear1 VerticalAttackSpear2";

	// A floor, the player, the camera that follows them, one enemy ahead, and the object named and tagged
	// "GameController" whose SceneLoader saves the game on arrival.
	static void BuildLevel()
	{
		// A 100 x 1 x 100 box centred at y = -0.5 has its top face at y = 0.
		Host.Box(Host.Create("Floor"), new Vector3(100f, 1f, 100f)).transform.position = new Vector3(0f, -0.5f, 0f);
		Host.Add<VirtualJoystick>(Host.Create("VirtualJoystick"));

		GameObject player = Host.Create("Player", null, "Player");
		player.transform.position = Vector3.up;
		Host.Add<PlayerController>(player);
		Host.Add<CombatController>(player);
		Animation body = Host.Add<Animation>(Host.Create("Theseus", player.transform));
		foreach (string clip in PlayerClips.Split(' ')) Host.AddClips(body, Host.Clip(clip, 1f));
		Host.Create("CameraTarget", player.transform, "CameraTarget").transform.localPosition = Vector3.up;

		GameObject camera = Host.Create("Main Camera", null, "MainCamera");
		// GameController's Awake copies the height and distance set below as the values it
		// restores outside any near-camera area.
		camera.transform.position = new Vector3(0f, 2f, -3f);
		Host.Add<Camera>(camera);
		HackAndSlashCamera follow = Host.Add<HackAndSlashCamera>(camera);
		follow.distance = 3f;
		follow.height = 2f;

		GameObject skeleton = Host.Create("Skeleton", null, "Enemy");
		// The enemy starts 12 units from the player's start on z, farther than its vision range of
		// 8.
		skeleton.transform.position = new Vector3(0f, 0f, 12f);
		skeleton.layer = 9;
		// The centre raises the 2-high box to span y 0 to 2; being neither trigger nor on a body,
		// it only gets contacts from those that are.
		Host.SetCollider(Host.Box(skeleton, new Vector3(1f, 2f, 1f)), Vector3.up, false);
		EnemyBasicAI enemy = Host.Add<EnemyBasicAI>(skeleton);
		AnimationClip attack = Host.Clip("Attack", 1f), death = Host.Clip("Death", 1f);
		enemy.walkClip = Host.Clip("Walk", 1f);
		enemy.runClip = Host.Clip("Run", 1f);
		enemy.hurtClip = Host.Clip("Hurt", 0.5f);
		// No Animation was added by hand: Host.Add put one on with EnemyBasicAI through
		// RequireComponent.
		Host.AddClips(enemy.GetComponent<Animation>(), Host.Clip("Idle", 1f), enemy.walkClip, enemy.runClip, enemy.hurtClip, attack, death);
		enemy.health = 3f;
		enemy.visionRange = 8f;
		enemy.walkSpeed = 1f;
		enemy.runSpeed = 2f;
		enemy.rotationSpeed = 5f;
		enemy.combatMoves = new[] { new CombatMove { animationClip = attack, strength = 1f } };
		enemy.idleScript = Host.Add<DefaultIdleBehavior>(skeleton);
		enemy.playerFoundScript = Host.Add<DefaultFoundPlayerBehavior>(skeleton);
		DefaultDeadBehavior dead = Host.Add<DefaultDeadBehavior>(skeleton);
		dead.deathClip = death;
		enemy.deathScript = dead;

		GameObject controller = Host.Create("GameController", null, "GameController");
		// The flag is set before Awake, which the host runs only after the builder returns.
		Host.Add<SceneLoader>(controller).persistGameOnAwake = true;
		Host.Add<PauseMenuWindow>(controller);
		Host.Add<GameController>(controller);
	}
}
