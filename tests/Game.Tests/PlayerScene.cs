/*
 * Sets up the hero for the player and navigation tests on a floor, with a VirtualJoystick holding
 * the given buttons. The hero is a Player-tagged object with PlayerController, NavAgent,
 * CombatController, an AudioSource and a Theseus animation holding every clip in Clips. It also
 * gets two hand transforms, blood and spark effect prefabs and a ragdoll prefab. The constructor
 * resets the GlobalProperties statics these tests read, since static fields carry over from one
 * test to the next. Weapon, NavPoint and Button build the pickups, waypoints and on-screen buttons
 * that subclasses place around the hero.
 */
using System.Linq;
using StandIn;
using UnityEngine;

/// <summary>The hero on a floor, as a level holds it (jobs 13-16).</summary>
public abstract class PlayerScene : Scene
{
	/// <summary>
	/// Every clip name the hero's animation needs; the query adds the 18 attack clips, one for each
	/// move, weapon and variant, with the last clause walking the two characters of the string 12.
	/// </summary>
	static readonly string[] Clips = ("Walk Run WalkBack SideWalkLeft SideWalkRight SideRunLeft SideRunRight SwimWalk Idle1 Idle2 Idle3 IdleAxe IdleBow IdleSpear "
		+ "Falling GrabItem GrabWeapon GrabArrow Drink Hurt HurtThrownFront HurtThrownBack ChangeWeapon Block BlockHit IdleDeadEnd1 IdleDeadEnd2 Throw").Split(' ')
		.Concat(from m in new[] { "Frontal", "Horizontal", "Vertical" } from w in new[] { "Sword", "Axe", "Spear" } from n in "12" select m + "Attack" + w + n).ToArray();

	protected PlayerController player;
	protected VirtualJoystick joystick;

	protected PlayerScene()
	{
		GlobalProperties.mobile = GlobalProperties.useJoystick = GlobalProperties.useNavSys = false;
		GlobalProperties.inputSensitivity = 0.5f;
	}

	protected PlayerController Player(Vector3 position, params ActionButton[] buttons)
	{
		// The floor is a 100 by 100 box whose top lies at y 0.
		Host.Box(Make("Floor", new Vector3(0f, -0.5f, 0f)), new Vector3(100f, 1f, 100f));
		joystick = Host.Add<VirtualJoystick>(Make("VirtualJoystick"));
		joystick.actionButtons = buttons;
		GameObject go = Make("Hero", position, "Player");
		player = Host.Add<PlayerController>(go);
		Host.Add<NavAgent>(go);
		Host.Add<CombatController>(go);
		player.audioSource = Host.Add<AudioSource>(go);
		Animation animation = Host.Add<Animation>(Make("Theseus", position, null, go.transform));
		foreach (string clip in Clips) Host.AddClips(animation, Host.Clip(clip, 1f));
		// The hands sit 0.8 units to the right and 0.3 units to the left of the hero; the tests
		// expect a picked-up weapon under itemR.
		player.itemR = Make("HandR", position + new Vector3(0.8f, 0f, 0f), null, go.transform).transform;
		player.itemL = Make("HandL", position + new Vector3(-0.3f, 0f, 0f), null, go.transform).transform;
		player.bloodFxPrefab = Fx("Blood");
		player.sparkFxPrefab = Fx("Spark");
		GameObject ragdoll = Make("Ragdoll");
		// The Rigidbody sits three levels below the ragdoll object.
		Host.Add<Rigidbody>(Make("Coluna", default, null, Make("Root", default, null, Make("ArmaduraTheseus", default, null, ragdoll.transform).transform).transform));
		player.ragdollPrefab = Host.Prefab(ragdoll);
		return player;
	}

	static GameObject Fx(string name)
	{
		GameObject fx = Make(name);
		Host.Add<ParticleSystem>(fx);
		return Host.Prefab(fx);
	}

	/// <summary>A weapon lying on the ground, tagged to be picked up.</summary>
	protected static Weapon Weapon(string name, Vector3 position, WeaponType type = WeaponType.Sword, float strength = 1f)
	{
		GameObject go = Make(name, position, "PlayerWeapon");
		// Layer 12 is the layer of a weapon lying on the ground; the tests expect 11 once it is
		// held and 12 again after it is dropped.
		go.layer = 12;
		Weapon w = Host.Add<Weapon>(go);
		w.type = type;
		w.attackStrenght = strength;
		// Both boxes are triggers: the larger catch box and the smaller damage box, which starts
		// disabled.
		w.catchCollider = Host.Box(go, Vector3.one * 0.4f, true);
		w.damageCollider = Host.Box(go, Vector3.one * 0.2f, true);
		w.damageCollider.enabled = false;
		w.targetGO = Make(name + "Marker", position, null, go.transform);
		return w;
	}

	/// <summary>A waypoint of the auto-navigation graph.</summary>
	protected static NavTarget NavPoint(Vector3 position)
	{
		GameObject go = Make("NavPoint", position, "NavTarget");
		Host.Box(go, Vector3.one, true);
		return Host.Add<NavTarget>(go);
	}

	/// <summary>A VirtualJoystick button over a part of the screen (fractions), or a hidden one.</summary>
	protected static ActionButton Button(ButtonType type = ButtonType.None, float minX = 0f, float maxX = 0f, GameObject icon = null, GameObject @base = null)
	{
		// Only a typed button is visible; its screen area spans minX to maxX across and the full
		// height.
		ActionButton b = new ActionButton(type.ToString(), icon, @base, type, new Rect(), type != ButtonType.None);
		b.relativeScreenLimits = new RelativeScreenLimits { minX = minX, maxX = maxX, maxY = 1f };
		return b;
	}
}
