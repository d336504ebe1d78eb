/*
 * Tests the tutorial pieces against a live PlayerController moved with the Vertical axis. The
 * constructor resets the static GlobalProperties flags and the language so each test starts alike.
 * Player builds the hero on a large floor with the joystick and combat controller its Awake needs
 * and a one-second clip for every name in Clips. Objectives come from Step and trigger zones from
 * Trigger. The tests walk the hero into zones, hostages, Nisos and rats, then check objective
 * numbers, confirm flags, animations, facing and positions.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

// Jobs 17-18: the tutorial's objectives, confirm-triggers and Nisos; hostages, look-at, random idles, the rat.
public class TutorialTests : Scene
{
	const string Clips = "FrontalAttackSword1 FrontalAttackSword2 HorizontalAttackSword1 HorizontalAttackSword2 VerticalAttackSword1 VerticalAttackSword2 Throw FrontalAttackAxe1 FrontalAttackAxe2 HorizontalAttackAxe1 HorizontalAttackAxe2 VerticalAttackAxe1 VerticalAttackAxe2 FrontalAttackSpear1 FrontalAttackSpear2 HorizontalAttackSpear1 HorizontalAttackSpear2 VerticalAttackSpear1 VerticalAttackSpear2 Block BlockHit Hurt IdleDeadEnd1 IdleDeadEnd2 ChangeWeapon Walk WalkBack Idle1 Idle2 Idle3";

	public TutorialTests()
	{
		// These fields are static, so without this reset a value left by another test would carry
		// over.
		GlobalProperties.mobile = GlobalProperties.useJoystick = GlobalProperties.useNavSys = false;
		I18nTextLoader.SetLanguage(0);
	}

	// The hero on a floor, with the joystick object and combat controller its Awake looks for.
	static PlayerController Player(Vector3 position)
	{
		Host.Add<VirtualJoystick>(Make("VirtualJoystick")).actionButtons = new ActionButton[0];
		Host.Box(Make("Floor", new Vector3(0f, -0.5f, 0f)), new Vector3(100f, 1f, 100f));
		GameObject go = Make("Player", position, "Player");
		PlayerController player = Host.Add<PlayerController>(go);
		Host.Add<CombatController>(go);
		Host.AddClips(Host.Add<Animation>(Make("Theseus", parent: go.transform)), Clips.Split(' ').Select(n => Host.Clip(n, 1f)).ToArray());
		// itemR is a child 0.6 units in front of the hero, and handed weapons are expected to be
		// parented to it.
		player.itemR = Make("ItemR", position + new Vector3(0f, 0f, 0.6f), parent: go.transform).transform;
		return player;
	}

	static T Trigger<T>(string name, Vector3 position, float size) where T : Component
	{
		GameObject go = Make(name, position);
		Host.Box(go, Vector3.one * size, true);
		return Host.Add<T>(go);
	}

	/// <summary>
	/// Holds the Vertical axis for the given time, then zeroes it so later steps stand still.
	/// </summary>
	static void Walk(float vertical, float seconds)
	{
		Host.SetAxis("Vertical", vertical);
		Host.Run(seconds);
		Host.SetAxis("Vertical", 0f);
	}

	/// <summary>
	/// Builds an objective that shows textId and enables the given objects once its inputs confirm;
	/// it disables nothing.
	/// </summary>
	static Objective Step(int textId, GameObject[] inputs, params GameObject[] enable)
	{
		return new Objective { textId = textId, eventInputs = inputs, enableObjects = enable, disableObjects = new GameObject[0] };
	}

	[Fact]
	public void WalkingIntoTheTriggerCompletesTheObjective()
	{
		PlayerController player = Player(new Vector3(0f, 1f, 0f));
		// The zone is 2.5 units ahead: half a second of walking is expected not to reach it, and a
		// further second is.
		ConfirmCollision zone = Trigger<ConfirmCollision>("Zone", new Vector3(0f, 1f, 2.5f), 1f);
		GameObject gate = Make("Gate");
		gate.SetActive(false);
		GUIText text = Host.Add<GUIText>(Make("CurrentObjective"));
		Objectives objectives = Host.Add<Objectives>(Make("Objectives"));
		objectives.objectives = new[] { Step(3, new[] { zone.gameObject }, gate), Step(4, new GameObject[0]) };
		// On completion, the first objective is expected to enable the gate, take control from the
		// player and show the next text.
		objectives.objectives[0].lockPlayer = true;
		objectives.objectiveTextStartPosition = new Vector3(0f, 1f, 0f);
		// The objective text is expected to slide from y 1 to y 0.8 within the 1-second interval;
		// it is checked 1.5 s later.
		objectives.objectiveTextEndPosition = new Vector3(0f, 0.8f, 0f);
		objectives.objectiveTextInterval = 1f;
		Walk(1f, 0.5f);
		Assert.Equal(0, objectives.currentObjectiveNumber);
		Walk(1f, 1f);
		Assert.True(zone.confirm);
		Assert.Equal(1, objectives.currentObjectiveNumber);
		Assert.True(gate.activeSelf);
		Assert.False(player.isControllable);
		Assert.Equal("Options", text.text);
		Host.Run(1.5f);
		Assert.Equal(new Vector3(0f, 0.8f, 0f), text.transform.localPosition);
		Assert.Equal(1, objectives.currentObjectiveNumber);
	}

	[Theory, InlineData(true), InlineData(false)]
	public void ObjectivesSkipOtherInputModesAndWaitOnUnknownInputs(bool withText)
	{
		Player(Vector3.up);
		GUIText text = withText ? Host.Add<GUIText>(Make("CurrentObjective")) : null;
		if (withText) text.text = "old";
		GameObject gate = Make("Gate");
		gate.SetActive(false);
		ConfirmCollision done = Trigger<ConfirmCollision>("Done", new Vector3(9f, 1f, 9f), 1f);
		done.confirm = true;
		Objectives objectives = Host.Add<Objectives>(Make("Objectives"));
		// With mobile off, the touch-only objective is expected to be skipped at once, without
		// enabling its gate or touching the text. The -1 objective then passes on the
		// already-confirmed Done zone. The third waits on Plain, which has no ConfirmCollision.
		// The false case checks that a missing CurrentObjective text is tolerated.
		Objective touchOnly = Step(3, new[] { done.gameObject }, gate);
		touchOnly.inputMode = InputMode.Touch;
		objectives.objectives = new[] { touchOnly, Step(-1, new[] { done.gameObject }), Step(4, new[] { Make("Plain") }) };
		Host.Step();
		Assert.Equal(1, objectives.currentObjectiveNumber);
		Assert.False(gate.activeSelf);
		if (withText) Assert.Equal("old", text.text);
		Host.Run(1f);
		Assert.Equal(2, objectives.currentObjectiveNumber);
		if (withText) Assert.Equal("", text.text);
	}

	[Fact]
	public void ConfirmCollisionFiltersByTagAndRepeatClearsOnExitOrDisable()
	{
		ConfirmCollision any = Trigger<ConfirmCollision>("Zone", Vector3.zero, 1f);
		any.colliderTag = null;
		any.repeat = true;
		// The second ConfirmCollision keeps its default colliderTag and repeat. The untagged rock
		// confirms only the untagged, repeating one, and leaving clears it. The Player-tagged hero
		// confirms both, and only the non-repeating one stays set after he leaves. Disabling the
		// repeating one clears it at once.
		ConfirmCollision once = Host.Add<ConfirmCollision>(any.gameObject);
		GameObject rock = Make("Rock", new Vector3(5f, 0f, 0f)), hero = Make("Hero", new Vector3(-5f, 0f, 0f), "Player");
		Host.Box(rock, Vector3.one);
		Host.Box(hero, Vector3.one);
		Host.Step();
		rock.transform.position = Vector3.zero;
		Host.Step();
		Assert.True(any.confirm);
		Assert.False(once.confirm);
		rock.transform.position = new Vector3(5f, 0f, 0f);
		Host.Step();
		Assert.False(any.confirm);
		hero.transform.position = Vector3.zero;
		Host.Step();
		Assert.True(any.confirm && once.confirm);
		hero.transform.position = new Vector3(-5f, 0f, 0f);
		Host.Step();
		Assert.False(any.confirm);
		Assert.True(once.confirm);
		hero.transform.position = Vector3.zero;
		Host.Step();
		any.enabled = false;
		Assert.False(any.confirm);
	}

	// A wooden sword prefab: a trigger blade on a body that the hand makes kinematic.
	static GameObject Sword()
	{
		// Kept far away and inactive as a prefab; one object carries a small trigger damage
		// collider and a larger solid catch collider.
		GameObject go = Make("Sword", new Vector3(50f, 1f, 50f), "PlayerWeapon");
		Weapon weapon = Host.Add<Weapon>(go);
		Host.Add<Rigidbody>(go);
		weapon.damageCollider = Host.Box(go, Vector3.one * 0.4f, true);
		weapon.catchCollider = Host.Box(go, Vector3.one);
		weapon.targetGO = Make("Target", parent: go.transform);
		go.SetActive(false);
		return go;
	}

	[Fact]
	public void NisosHandsASwordAndTheTutorialConfirmsAttackAndBlock()
	{
		PlayerController player = Player(new Vector3(0f, 1f, 0f));
		ConfirmCollision talk = Trigger<ConfirmCollision>("Talk", new Vector3(0f, 1f, 0f), 2f);
		// The hero starts inside this talk trigger, so the first step is expected to hand him a
		// Sword clone parented to itemR.
		Host.Add<TutorialTalkWithNisos>(talk.gameObject).woodenSwordPrefab = Sword();
		GameObject nisos = Make("Nisos", new Vector3(0f, 1f, 6f));
		NisosAI ai = Host.Add<NisosAI>(nisos);
		ai.objectiveCollision = talk.gameObject;
		ai.visionRange = 10f;
		ai.rotationSpeed = 5f;
		Animation anim = nisos.GetComponent<Animation>();
		Host.AddClips(anim, Host.Clip("Idle1", 1f), Host.Clip("Idle2", 1f), Host.Clip("TurnAndHug", 1f), Host.Clip("Block", 0.5f));
		PlayRandomAnimations idles = nisos.GetComponent<PlayRandomAnimations>();
		idles.animationNames = new[] { "Idle1", "Idle2" };
		// Idle1 has weight zero, so only Idle2 is expected to play after TurnAndHug, with Nisos
		// turned to face -z toward the hero.
		idles.animationWeights = new[] { 0f, 1f };
		idles.fixedLength = 1f;
		ConfirmAttack frontal = Trigger<ConfirmAttack>("Dummy", new Vector3(0f, 1f, 2.5f), 1f);
		frontal.combatMoveType = CombatMoveType.FrontalAttack;
		ConfirmAttack vertical = Host.Add<ConfirmAttack>(frontal.gameObject);
		ConfirmBlock walkedIn = Host.Add<ConfirmBlock>(frontal.gameObject);
		// Only the frontal ConfirmAttack is expected to confirm when the hero attacks into the
		// dummy. The default ConfirmAttack and the ConfirmBlock there stay unset, and Nisos
		// answers with Block. The Pad needs the hero to walk in while holding Block.
		ConfirmBlock blocked = Trigger<ConfirmBlock>("Pad", new Vector3(0f, 1f, 5f), 1f);

		Host.Step();
		GameObject first = player.currentWeapon1;
		Assert.Equal("Sword(Clone)", first.name);
		Assert.Same(player.itemR, first.transform.parent);
		Assert.True(anim.IsPlaying("TurnAndHug"));
		Host.Run(1.2f);
		Assert.True(idles.enabled && anim.IsPlaying("Idle2"));
		Assert.True(Vector3.Dot(nisos.transform.forward, new Vector3(0f, 0f, -1f)) > 0.9f);

		Walk(1f, 0.4f);
		Host.Press("FrontalAttack");
		Walk(1f, 0.6f);
		Assert.True(anim.IsPlaying("Block"));
		Assert.False(idles.enabled);
		Assert.True(frontal.confirm);
		Assert.False(vertical.confirm || walkedIn.confirm);

		Host.Hold("Block", true);
		Walk(1f, 1.5f);
		Assert.True(blocked.confirm);
		Host.Hold("Block", false);
		// Walking back into the talk trigger is expected to hand over a new Sword clone in place
		// of the first.
		Walk(-1f, 3f);
		Assert.NotSame(first, player.currentWeapon1);
		Assert.Equal("Sword(Clone)", player.currentWeapon1.name);
	}

	static HostageAI Hostage(bool destroy)
	{
		// Placed 2.5 units ahead of the hero with a 0.5-radius trigger sphere. The FX starts as an
		// inactive child with a 2-second particle duration, and no audio clips are given.
		GameObject go = Make("Hostage", new Vector3(0f, 1f, 2.5f));
		Host.Sphere(go, 0.5f, true);
		HostageAI hostage = Host.Add<HostageAI>(go);
		Host.AddClips(go.GetComponent<Animation>(), Host.Clip("Idle1", 20f), Host.Clip("Idle2", 20f), Host.Clip("Idle3", 20f), Host.Clip("Rescued", 1f));
		hostage.rescuedFX = Make("FX", go.transform.position, parent: go.transform);
		Host.SetDuration(Host.Add<ParticleSystem>(hostage.rescuedFX), 2f);
		hostage.rescuedFX.SetActive(false);
		hostage.idleAudioClips = hostage.rescuedAudioClips = new AudioClip[0];
		hostage.destroy = destroy;
		return hostage;
	}

	[Fact]
	public void WalkingIntoAHostageRescuesIt()
	{
		PlayerController player = Player(new Vector3(0f, 1f, 0f));
		HostageAI hostage = Hostage(true);
		GameObject fx = hostage.rescuedFX;
		Host.SetAxis("Vertical", 1f);
		// Steps one frame at a time, for at most 150 steps, so the checks run on the frame the
		// rescue counts.
		for (int i = 0; i < 150 && player.hostagesRescued == 0; i++) Host.Step();
		Host.SetAxis("Vertical", 0f);
		Assert.Equal(1, player.hostagesRescued);
		Assert.True(hostage.GetComponent<Animation>().IsPlaying("Rescued"));
		// On rescue, the FX is detached and shown. With destroy set, the hostage is expected to be
		// gone between 0.9 and 1.1 s, matching its one-second Rescued clip. The FX outlives it and
		// goes within its 2-second duration.
		Assert.True(fx.activeSelf && fx.transform.parent == null);
		Host.Run(0.9f);
		Assert.True(hostage != null);
		Host.Run(0.2f);
		Assert.True(hostage == null);
		Assert.True(fx != null);
		Host.Run(1f);
		Assert.True(fx == null);
	}

	[Fact]
	public void AHostageIdlesAtRandomAndCountsOnlyOnce()
	{
		PlayerController player = Player(new Vector3(0f, 1f, 0f));
		HostageAI hostage = Hostage(false);
		Animation anim = hostage.GetComponent<Animation>();
		// 15.1 s is expected to be enough for one of the 20-second idle clips to be playing.
		Host.Run(15.1f);
		Assert.True(anim.IsPlaying("Idle1") || anim.IsPlaying("Idle2") || anim.IsPlaying("Idle3"));
		// Walking in, back out and in again is expected to count one rescue. The hostage, which is
		// not destroyed, ends up facing -z toward the hero.
		Walk(1f, 1.5f);
		Walk(-1f, 1.2f);
		Walk(1f, 1f);
		Assert.Equal(1, player.hostagesRescued);
		Assert.True(Vector3.Dot(hostage.transform.forward, new Vector3(0f, 0f, -1f)) > 0.9f);
	}

	[Fact]
	public void AHeadTurnsToANearbyPlayerAndBackAndIdlesPlayByWeight()
	{
		Player(new Vector3(0f, 1f, 0f));
		// On a statue, so its local position is not its world one.
		GameObject head = Make("Head", new Vector3(2f, 1f, 0f), null, Make("Statue", new Vector3(1f, 0f, 0f)).transform);
		Animation anim = Host.Add<Animation>(head);
		AnimationClip left = Host.Clip("TurnLeft", 5f);
		Host.AddClips(anim, left, Host.Clip("TurnRight", 5f));
		LookPlayer look = Host.Add<LookPlayer>(head);
		look.rotationSpeed = 5f;
		look.turnLeftClip = left;
		// The hero at the origin lies along -x from the head. TurnLeft is expected on the first
		// step, and the head is expected to face -x within 1.5 s.
		look.turnClipAngleLimit = 30f;
		look.turnClipDelay = 0.5f;
		PlayRandomAnimations idles = Host.Add<PlayRandomAnimations>(Make("Bird"));
		Host.AddClips(idles.GetComponent<Animation>(), Host.Clip("A", 1f), Host.Clip("B", 1f));
		idles.animationNames = new[] { "A", "B" };
		// Weights of 1 and 0 leave only clip A to be chosen.
		idles.animationWeights = new[] { 1f, 0f };
		idles.lengthBasedOnClip = true;
		idles.crossFadeBetwenAnimations = 0.4f;
		Host.Step();
		Assert.True(anim.IsPlaying("TurnLeft"));
		Host.Run(1.5f);
		Assert.True(Vector3.Dot(head.transform.forward, new Vector3(-1f, 0f, 0f)) > 0.99f);
		Assert.True(idles.GetComponent<Animation>().IsPlaying("A"));
		// After the hero walks off along +z for 3 s and another second passes, the head is
		// expected to face +z.
		Walk(1f, 3f);
		Host.Run(1f);
		Assert.True(head.transform.forward.z > 0.99f);
	}

	static SmallRatAI Rat(Vector3 position, float visionRange)
	{
		GameObject go = Make("Rat", position);
		go.layer = 9;
		Host.Box(go, Vector3.one * 0.3f);
		Host.Add<Rigidbody>(go);
		Host.AddClips(Host.Add<Animation>(go), Host.Clip("Walk", 1f), Host.Clip("Idle", 1f));
		SmallRatAI rat = Host.Add<SmallRatAI>(go);
		rat.visionRange = visionRange;
		rat.walkSpeed = 1f;
		rat.runSpeed = 3f;
		rat.updateAIInterval = 0.1f;
		return rat;
	}

	static GameObject Wall(Vector3 position, Vector3 size)
	{
		GameObject go = Make("Wall", position);
		Host.Box(go, size);
		go.layer = 8;
		return go;
	}

	[Fact]
	public void ARatFleesWhileItSeesThePlayerAndTurnsAwayFromWalls()
	{
		Player(new Vector3(0f, 1f, 0f));
		Transform rat = Rat(new Vector3(0f, 0.15f, 3f), 20f).transform;
		// The cornered rat sees only 1 unit, so the hero 10 units away is out of its sight. Walls
		// on its +z and +x sides are expected to turn it toward -x.
		Transform cornered = Rat(new Vector3(10f, 0.15f, 0f), 1f).transform;
		Wall(new Vector3(10f, 0.15f, 0.5f), new Vector3(1f, 1f, 0.2f));
		Wall(new Vector3(10.5f, 0.15f, 0f), new Vector3(0.2f, 1f, 1f));
		Host.Run(0.2f);
		// Fleeing at runSpeed 3 for 0.2 s moves the near rat about 0.6 units from z 3. The Walk
		// clip is expected to play at speed 3 while it runs.
		Assert.InRange(rat.position.z, 3.5f, 3.7f);
		Assert.Equal(3f, rat.GetComponent<Animation>()["Walk"].speed);
		Assert.True(cornered.forward.x < -0.3f);
		// A tall wall at z 1.5 comes between the hero and the rat. The rat keeps going for another
		// 0.2 s, then is expected to slow to under 0.25 units in 0.2 s.
		Wall(new Vector3(0f, 1f, 1.5f), new Vector3(10f, 10f, 0.2f));
		Host.Run(0.2f);
		Assert.InRange(rat.position.z, 4.1f, 4.3f);
		Host.Run(0.4f);
		float z = rat.position.z;
		Host.Run(0.2f);
		Assert.True(rat.position.z - z < 0.25f);
	}
}
