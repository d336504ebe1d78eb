/*
 * Tests the trigger-driven scene scripts: EnableOrDisable, the destroy scripts,
 * InstanciateObjects, LockPlayer, RandomEnable and ReplaceByPrefab. Small helpers make 2-unit
 * trigger zones, 1-unit solid bodies, inactive objects and OnClick messages. Tests move bodies
 * into or out of zones between steps, then check which objects are active, destroyed or spawned.
 * Hero builds a disabled PlayerController with its clips and is internal, so other test classes
 * can use it too.
 */
using System;
using StandIn;
using UnityEngine;
using Xunit;

// Job 42: trigger-driven scene scripting (enable/disable, destroy, spawn, lock the player).
public class TriggerScriptTests : Scene
{
	/// <summary>The Player with its controller, disabled so that only its fields and trigger messages take part.</summary>
	internal static PlayerController Hero(Vector3 position)
	{
		Make("VirtualJoystick");
		GameObject player = Make("Player", position, "Player");
		Animation anim = Host.Add<Animation>(Make("Theseus", default, null, player.transform));
		// Eighteen attack clips, one per move and weapon pair, plus the seven named below.
		foreach (string move in new[] { "Frontal", "Horizontal", "Vertical" })
			foreach (string weapon in new[] { "Sword1", "Sword2", "Axe1", "Axe2", "Spear1", "Spear2" })
				Host.AddClips(anim, Host.Clip(move + "Attack" + weapon, 1f));
		foreach (string clip in "Throw Block BlockHit Hurt IdleDeadEnd1 IdleDeadEnd2 ChangeWeapon".Split(' '))
			Host.AddClips(anim, Host.Clip(clip, 1f));
		PlayerController controller = Host.Add<PlayerController>(player);
		controller.enabled = false;
		return controller;
	}

	static GameObject Zone(string name, Vector3 position)
	{
		GameObject zone = Make(name, position);
		Host.Box(zone, Vector3.one * 2f, true);
		return zone;
	}

	static GameObject Body(string name, Vector3 position, string tag = null)
	{
		GameObject body = Make(name, position, tag);
		Host.Box(body, Vector3.one);
		return body;
	}

	static GameObject Off(string name)
	{
		GameObject go = Make(name);
		go.SetActive(false);
		return go;
	}

	/// <summary>
	/// DontRequireReceiver keeps the message from raising an error on an object that has no OnClick
	/// handler.
	/// </summary>
	static void Click(Component c) { c.SendMessage("OnClick", Vector2.zero, SendMessageOptions.DontRequireReceiver); }

	[Theory]
	[InlineData(0f)]
	[InlineData(2f)]
	public void PlayerEnteringOpensDoorAndRemovesWall(float wait)
	{
		GameObject door = Off("Door"), wall = Make("Wall");
		EnableOrDisable zone = Host.Add<EnableOrDisable>(Zone("Gate", Vector3.zero));
		zone.@event = ActivationEvent.OnTriggerEnter;
		zone.enableGameObjects = new[] { door };
		zone.disableGameObjects = new[] { wall };
		zone.wait = wait;
		// The player starts outside the zone and is moved in after a step, so the enter event
		// happens in a later frame.
		GameObject player = Body("Player", new Vector3(5f, 0f, 0f), "Player");
		Host.Step();
		player.transform.position = Vector3.zero;
		Host.Step();
		// With wait 0, both changes land in the entering step. With wait 2, neither has happened
		// yet, and both are done within 2.04 s.
		Assert.Equal(wait == 0f, door.activeSelf);
		Assert.Equal(wait != 0f, wall.activeSelf);
		Host.Run(wait + 0.04f);
		Assert.True(door.activeSelf);
		Assert.False(wall.activeSelf);
	}

	[Fact]
	public void EnableOrDisableSkipsNullsDemoOtherTagsAndLostWaits()
	{
		// Each zone enables a null and then its own door. The plain zone shows nulls are skipped.
		// Demo is demoOnly. Tagged fires only on trigger enter, and only the untagged Crate lies
		// in it. Late's one-second wait is cut short by deactivating its zone at 0.5 s. Only the
		// plain door is expected on.
		GameObject[] doors = { Off("Plain"), Off("Demo"), Off("Tagged"), Off("Late") };
		EnableOrDisable[] zones = new EnableOrDisable[doors.Length];
		for (int i = 0; i < doors.Length; i++)
		{
			zones[i] = Host.Add<EnableOrDisable>(Zone("Zone" + i, new Vector3(10f * i, 0f, 0f)));
			zones[i].enableGameObjects = new[] { null, doors[i] };
		}
		zones[1].demoOnly = true;
		zones[2].@event = ActivationEvent.OnTriggerEnter;
		zones[3].wait = 1f;
		Body("Crate", new Vector3(20f, 0f, 0f));
		Host.Step();
		foreach (EnableOrDisable z in zones) Click(z);
		Host.Run(0.5f);
		zones[3].gameObject.SetActive(false);
		Host.Run(1f);
		Assert.Equal(new[] { true, false, false, false }, Array.ConvertAll(doors, d => d.activeSelf));
	}

	[Theory]
	[InlineData(ActivationEvent.OnDisable)]
	[InlineData(ActivationEvent.OnDestroy)]
	public void ADelayedChangeOnLeavingOutlivesTheObject(ActivationEvent when)
	{
		// The delayed enable is expected to happen even after the lever that set it up is disabled
		// or destroyed.
		Host.Add<GameController>(Make("GameController", tag: "GameController"));
		GameObject door = Off("Door");
		EnableOrDisable lever = Host.Add<EnableOrDisable>(Make("Lever"));
		lever.@event = when;
		lever.enableGameObjects = new[] { door };
		lever.wait = 1f;
		Host.Step();
		if (when == ActivationEvent.OnDisable) lever.gameObject.SetActive(false);
		else UnityEngine.Object.Destroy(lever.gameObject);
		Host.Run(1.1f);
		Assert.True(door.activeSelf);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void MobileOnlyAppliesOnlyOnMobile(bool mobile)
	{
		// mobile is static, so finally resets it for other tests. It is flipped after the first
		// step, and the door's state is expected to follow the value the script started with, not
		// the one at click time.
		GlobalProperties.mobile = mobile;
		try
		{
			GameObject door = Off("Door");
			EnableOrDisable zone = Host.Add<EnableOrDisable>(Make("Button"));
			zone.enableGameObjects = new[] { door };
			zone.mobileOnly = true;
			Host.Step();
			GlobalProperties.mobile = !mobile;
			Click(zone);
			Assert.Equal(mobile, door.activeSelf);
		}
		finally
		{
			GlobalProperties.mobile = false;
		}
	}

	[Fact]
	public void DestroyScriptsRemoveTargetsTheTouchedAndTheLeaving()
	{
		GameObject rock = Make("Rock");
		// DestroyBefore acts after its 1 s interval from the click. The coin goes when the player
		// touches it. DestroyOnExit removes the Enemy-tagged body leaving its zone. The crate that
		// rests on the coin from the start is expected to survive.
		DestroyBefore before = Host.Add<DestroyBefore>(Make("Lever"));
		before.targets = new[] { rock };
		before.interval = 1f;
		GameObject coin = Zone("Coin", Vector3.zero);
		Host.Add<DestroyOnTouch>(coin);
		Host.Add<DestroyOnExit>(Zone("Exit", new Vector3(10f, 0f, 0f))).colliderTag = "Enemy";
		GameObject crate = Body("Crate", Vector3.zero), enemy = Body("Enemy", new Vector3(10f, 0f, 0f), "Enemy");
		GameObject player = Body("Player", new Vector3(5f, 0f, 0f), "Player");
		Host.Step();
		Click(before);
		Host.Run(0.5f);
		// Unity's object-to-bool conversion is false for destroyed objects, so these checks test
		// existence. Half a second after the click, nothing is gone yet.
		Assert.True(rock && coin);
		player.transform.position = Vector3.zero;
		enemy.transform.position = new Vector3(15f, 0f, 0f);
		Host.Run(0.6f);
		Assert.False(rock || coin || enemy);
		Assert.True(crate && player);
	}

	[Fact]
	public void PlayerEnteringSpawnsClonesThatKeepThePrefabName()
	{
		GameObject prefab = Make("Skeleton", new Vector3(0f, 0f, 50f), "Enemy"), spawn = Make("Spawn", new Vector3(3f, 0f, 0f));
		// The crate entering first leaves a single Enemy, the prefab itself. The player's entry
		// spawns a clone at the spawn transform, expected to carry the prefab's name without a
		// "(Clone)" suffix.
		InstanciateObjects zone = Host.Add<InstanciateObjects>(Zone("Ambush", Vector3.zero));
		zone.@event = ActivationEvent.OnTriggerEnter;
		zone.objects = new[] { new InstanciateObject { gameObject = prefab, transform = spawn.transform } };
		GameObject crate = Body("Crate", new Vector3(5f, 0f, 0f)), player = Body("Player", new Vector3(-5f, 0f, 0f), "Player");
		Host.Step();
		crate.transform.position = Vector3.zero;
		Host.Step();
		Assert.Single(GameObject.FindGameObjectsWithTag("Enemy"));
		player.transform.position = Vector3.zero;
		Host.Step();
		GameObject clone = Array.Find(GameObject.FindGameObjectsWithTag("Enemy"), e => e != prefab);
		Assert.Equal("Skeleton", clone.name);
		Assert.Equal(spawn.transform.position, clone.transform.position);
	}

	[Fact]
	public void LockPlayerLocksOnEntryAndUnlocksOnClick()
	{
		PlayerController player = Hero(new Vector3(5f, 0f, 0f));
		LockPlayer trap = Host.Add<LockPlayer>(Zone("Trap", Vector3.zero));
		trap.@event = ActivationEvent.OnTriggerEnter;
		LockPlayer release = Host.Add<LockPlayer>(Make("Lever"));
		release.unlock = true;
		Host.Step();
		player.transform.position = Vector3.zero;
		Host.Step();
		Assert.False(player.isControllable);
		// Unlocking is expected to take effect on the click itself, with no step in between.
		Click(release);
		Assert.True(player.isControllable);
	}

	[Fact]
	public void RandomEnableKeepsOneObjectActiveAndRotates()
	{
		// The null slot has to be tolerated. Over 250 steps, at most one torch may be on at a
		// time, and the lit one (or none) changes between 3 and 10 times.
		GameObject[] torches = { Off("A"), null, Off("B"), Off("C") };
		RandomEnable random = Host.Add<RandomEnable>(Make("Torches"));
		random.gameObjects = torches;
		random.minDelay = 0.5f;
		random.maxDelay = 1f;
		int changes = 0;
		GameObject last = null;
		for (int frame = 0; frame < 250; frame++)
		{
			Host.Step();
			GameObject[] on = Array.FindAll(torches, t => t != null && t.activeSelf);
			Assert.True(on.Length <= 1);
			GameObject now = on.Length == 1 ? on[0] : null;
			if (now != last) changes++;
			last = now;
		}
		Assert.InRange(changes, 3, 10);
	}

	[Fact]
	public void ReplaceByPrefabSwapsItselfUnderTheSameParent()
	{
		GameObject prefab = Make("Statue", new Vector3(0f, 0f, 50f)), room = Make("Room", new Vector3(1f, 0f, 0f));
		GameObject slot = Make("Slot", new Vector3(2f, 0f, 0f), null, room.transform);
		Host.Add<ReplaceByPrefab>(slot).prefab = prefab;
		Host.Step();
		// The slot is expected to be destroyed. Its replacement, under Unity's default "(Clone)"
		// name, sits under Room at the slot's world position.
		Assert.False(slot);
		Transform statue = room.transform.Find("Statue(Clone)");
		Assert.Equal(new Vector3(2f, 0f, 0f), statue.position);
	}
}
