/*
 * Plays the hero built by PlayerScene through timed runs of keyboard axes, held and pressed
 * buttons, screen touches and trigger boxes. It then checks the hero's position, weapons, health,
 * inventory and nav agent. Touch sets a single touch, runs for a while and clears it, while Area
 * places a damage box on the hero. Item builds an AddRemoveItem trigger whose own script shows
 * whether it fired. The constructor resets the global flags first, so tests that need mobile,
 * joystick or the nav system set them before calling Player.
 */
using StandIn;
using UnityEngine;
using Xunit;

// Job 13: player movement, combat, weapons, health and inventory.
public class PlayerTests : PlayerScene
{
	[Fact]
	public void WalksPicksUpASwordAndAttacksWithIt()
	{
		Player(new Vector3(0f, 1f, 0f));
		player.attackStrengthMultiplier = 2f;
		Weapon sword = Weapon("Sword", new Vector3(0f, 0.5f, 3.3f), WeaponType.Sword, 3f);
		Host.SetAxis("Vertical", 1f);
		Host.Run(1f);
		// After one second of walking the hero is between z 1.7 and 2, short of the sword at 3.3.
		Assert.InRange(player.transform.position.z, 1.7f, 2f);
		Host.Run(0.6f);
		Host.SetAxis("Vertical", 0f);
		Assert.False(player.hasWeapon);
		// Within half a second of stopping by the sword the hero holds it, on layer 11 under the
		// right hand.
		Host.Run(0.5f);
		Assert.True(player.hasWeapon);
		Assert.Same(sword.gameObject, player.currentWeapon1);
		Assert.Equal(11, sword.gameObject.layer);
		Assert.Same(player.itemR, sword.transform.parent);
		Host.Run(0.6f);
		Host.Press("FrontalAttack");
		Host.Step();
		// Attack strength is the sword's 3 times the multiplier of 2; it is still 6 after 0.9
		// seconds and back to 0 by 1.1.
		Assert.Equal(6f, player.GetAttackStrenght());
		Host.Run(0.9f);
		Assert.Equal(6f, player.GetAttackStrenght());
		Host.Run(0.2f);
		Assert.Equal(0f, player.GetAttackStrenght());
	}

	/// <summary>
	/// Each row gives the vertical axis, whether Run is held, and the expected units per second:
	/// walk 2, run 5.75, back -1.5.
	/// </summary>
	[Theory]
	[InlineData(1f, false, 2f)]
	[InlineData(1f, true, 5.75f)]
	[InlineData(-1f, false, -1.5f)]
	public void KeyboardWalksRunsAndBacksAtTheirSpeeds(float vertical, bool run, float speed)
	{
		Player(new Vector3(0f, 1f, 0f));
		Host.SetAxis("Vertical", vertical);
		Host.Hold("Run", run);
		// Only the movement over the second second is measured, to two decimals, after a first
		// second of the same input.
		Host.Run(1f);
		float z = player.transform.position.z;
		Host.Run(1f);
		Assert.Equal(speed, player.transform.position.z - z, 2);
		Assert.Equal(run, player.running);
	}

	[Fact]
	public void JoystickAxesAccumulate()
	{
		GlobalProperties.useJoystick = true;
		Player(new Vector3(0f, 1f, 0f));
		Host.SetAxis("Vertical", 0.2f);
		Host.Run(1f);
		// The keyboard would walk at 0.2 of the speed (about 0.37 units); the stick ramps to full.
		Assert.InRange(player.transform.position.z, 1.6f, 2f);
	}

	[Fact]
	public void TouchPadWalksAndASwipeAttacks()
	{
		GlobalProperties.mobile = true;
		GameObject pad = Make("Pad"), stick = Make("Stick");
		Host.Add<GUITexture>(pad).pixelInset = new Rect(0f, 0f, 90f, 90f);
		Host.Add<GUITexture>(stick).pixelInset = new Rect(0f, 0f, 30f, 30f);
		// The pad covers the left half of the screen and the free-gesture area the right half;
		// four hidden buttons follow.
		Player(new Vector3(0f, 1f, 0f), Button(ButtonType.OctagonalPad, 0f, 0.5f, stick, pad), Button(ButtonType.FreeGesture, 0.5f, 1f), Button(), Button(), Button(), Button());
		Weapon sword = Weapon("Sword", new Vector3(0f, 0.5f, -3f));
		Host.Step();
		player.AttachWeapon(sword.gameObject, true);
		// A 45 pixel drag up on the pad, held for one second, walks the hero forward about as far
		// as the keyboard does.
		Touch(200f, 200f, TouchPhase.Began);
		Touch(200f, 245f, TouchPhase.Moved, 1f);
		Assert.InRange(player.transform.position.z, 1.6f, 2f);
		Touch(200f, 245f, TouchPhase.Ended);
		// An upward 100 pixel swipe in the right half gives a vertical attack at the sword's
		// default strength of 1.
		Touch(1000f, 300f, TouchPhase.Began);
		Touch(1000f, 400f, TouchPhase.Ended);
		Assert.Equal(CombatMoveType.VerticalAttack, player.combatMoveType);
		Assert.Equal(1f, player.GetAttackStrenght());
	}

	[Fact]
	public void HitsRespectInvincibilityAndBlocks()
	{
		Player(new Vector3(0f, 1f, 0f));
		Host.Step();
		Host.Press("FrontalAttack");
		Host.Hold("Block", true);
		Host.Step();
		// Attack and block pressed on the same step with no weapon give no attack strength and no
		// block.
		Assert.Equal(0f, player.GetAttackStrenght());
		Assert.False(player.IsBlocking());
		GameObject area = Area(2f);
		// The area hits for 2 by 0.4 seconds and again by 0.6, taking health from 10 to 8 to 6.
		Host.Run(0.4f);
		Assert.Equal(8f, player.health);
		Host.Run(0.2f);
		Assert.Equal(6f, player.health);
		area.SetActive(false);
		player.AttachWeapon(Weapon("Sword", default).gameObject, true);
		Host.Step();
		// With a weapon held the block takes hold; hits from the same area then cost no health and
		// throw sparks.
		Assert.True(player.IsBlocking());
		area.SetActive(true);
		Host.Run(0.6f);
		Assert.Equal(6f, player.health);
		Assert.NotNull(GameObject.Find("Spark(Clone)"));
		// A tagged area with no DamageArea hurts by 1 through the block.
		Area(0f);
		Host.Run(0.1f);
		Assert.Equal(5f, player.health);
	}

	[Fact]
	public void ASecondWeaponIsSwappedInAndAThirdDropsOne()
	{
		Player(new Vector3(0f, 1f, 0f));
		Host.Step();
		GameObject sword = Weapon("Sword", new Vector3(5f, 0.5f, 0f)).gameObject;
		player.AttachWeapon(sword, true);
		GameObject axe = Weapon("Axe", new Vector3(0f, 1f, 0.6f), WeaponType.Axe).gameObject;
		Host.Step();
		Host.Press("DoAction");
		// DoAction beside the axe picks it up, and the sword becomes the hidden second weapon.
		Host.Run(1.1f);
		Assert.Same(axe, player.currentWeapon1);
		Assert.Same(sword, player.currentWeapon2);
		Assert.False(sword.activeSelf);
		// ChangeWeapon swaps the two, hiding the axe.
		Host.Press("ChangeWeapon");
		Host.Run(1.1f);
		Assert.Same(sword, player.currentWeapon1);
		Assert.True(sword.activeSelf && !axe.activeSelf);
		// With two weapons held, picking up the spear drops the hidden axe and moves the sword to
		// second place; the axe is unparented, back on layer 12, with its catch trigger on.
		GameObject spear = Weapon("Spear", new Vector3(0f, 1f, -0.6f), WeaponType.Spear).gameObject;
		Host.Step();
		Host.Press("DoAction");
		Host.Run(1.1f);
		Assert.Same(spear, player.currentWeapon1);
		Assert.Same(sword, player.currentWeapon2);
		Assert.True(axe.activeSelf && axe.transform.parent == null && axe.layer == 12 && axe.GetComponent<Weapon>().catchCollider.enabled);
	}

	[Fact]
	public void HealthRegeneratesUpToTheMaximumAndAPotionRaisesIt()
	{
		Player(new Vector3(0f, 1f, 0f));
		player.health = 9f;
		// Health regenerates at 0.5 a second, from 9 to 9.5 in one second, and stops at the
		// maximum of 10.
		Host.Run(1f);
		Assert.Equal(9.5f, player.health, 1);
		Host.Run(1.5f);
		Assert.Equal(10f, player.health);
		// A trigger tagged DoAction within reach is used by the DoAction button: max health and
		// health rise to 11, and the potion object is destroyed.
		GameObject potion = Make("Potion", new Vector3(0.5f, 1f, 0f), "DoAction");
		Host.Box(potion, Vector3.one * 0.4f, true);
		Host.Step();
		Host.Press("DoAction");
		Host.Run(1.1f);
		Assert.Equal(11f, player.maxHealth);
		Assert.Equal(11f, player.health);
		Assert.True(potion == null);
	}

	[Fact]
	public void DyingSpawnsARagdollAndStopsTheHero()
	{
		Player(new Vector3(0f, 1f, 0f));
		// A 20 point hit exceeds the 10 health, so within 0.1 seconds the hero is dead, a ragdoll
		// copy exists, and the controllers and model are switched off.
		Area(20f);
		Host.Run(0.1f);
		Assert.True(player.dead);
		Assert.NotNull(GameObject.Find("Ragdoll(Clone)"));
		Assert.False(player.enabled || player.GetComponent<CombatController>().enabled || player.GetComponent<CharacterController>().enabled);
		Assert.False(player.transform.Find("Theseus").gameObject.activeSelf);
	}

	[Fact]
	public void ItemsAreAddedOnceAndRemovedOnlyIfHeld()
	{
		Player(new Vector3(0f, 1f, 0f));
		GameObject key = Make("Key");
		MonoBehaviour add = Item(3f, key, ItemAction.Add), again = Item(6f, Make("Key"), ItemAction.Add);
		MonoBehaviour absent = Item(9f, Make("Gem"), ItemAction.Remove), remove = Item(12f, key, ItemAction.Remove);
		// Visits the triggers at x 3, 6, 9 and 12 in turn, for 0.1 seconds each.
		for (float x = 3f; x < 13f; x += 3f)
		{
			player.transform.position = new Vector3(x, 1f, 0f);
			Host.Run(0.1f);
		}
		// Adding the key fires its trigger, but a second object also named Key is refused.
		// Removing a never-held Gem does nothing, and removing the key fires and empties the
		// inventory.
		Assert.True(add.enabled && remove.enabled);
		Assert.False(again.enabled || absent.enabled);
		Assert.Empty(player.inventory);
	}

	// A trigger that adds or removes the item and then enables a script of its own.
	static MonoBehaviour Item(float x, GameObject item, ItemAction action)
	{
		GameObject go = Make("ItemTrigger", new Vector3(x, 1f, 0f));
		Host.Box(go, Vector3.one, true);
		AddRemoveItem a = Host.Add<AddRemoveItem>(go);
		a.item = item;
		a.action = action;
		// The trigger's script starts disabled, and its enabled flag tells whether the add or
		// remove took place.
		a.trigger = Host.Add<MonoBehaviour>(Make("Cutscene"));
		a.trigger.enabled = false;
		return a.trigger;
	}

	GameObject Area(float strength)
	{
		GameObject go = Make("Area", player.transform.position, "DamageArea");
		Host.Box(go, Vector3.one * 0.5f, true);
		// A strength of 0 leaves the box tagged but without DamageArea.
		if (strength > 0f) Host.Add<DamageArea>(go).attackStrength = strength;
		return go;
	}

	static void Touch(float x, float y, TouchPhase phase, float seconds = 0.02f)
	{
		// The touch is live only for this run; clearing it afterwards means the next call starts
		// with no touch held.
		Host.SetTouches(Host.Touch(new Vector2(x, y), phase));
		Host.Run(seconds);
		Host.SetTouches();
	}

	[Fact]
	public void NavTargetsSteerTheHeroOnMobile()
	{
		GlobalProperties.mobile = GlobalProperties.useNavSys = true;
		Player(new Vector3(0f, 1f, 0f), Button(), Button(), Button());
		NavTarget a = NavPoint(new Vector3(0f, 0.5f, 0f)), b = NavPoint(new Vector3(3f, 0.5f, 3f));
		a.connectedPoints = new[] { b.gameObject };
		a.passThrough = true;
		b.connectedPoints = new[] { a.gameObject };
		b.endPoint = true;
		// Half a second in, the agent already has b as its next target.
		Host.Run(0.5f);
		Assert.Same(b.gameObject, player.GetComponent<NavAgent>().nextNavTarget);
		Host.Run(4f);
		// It walked into B, the end point, which released it there.
		Vector3 p = player.transform.position;
		Assert.InRange(new Vector2(p.x - 3f, p.z - 3f).magnitude, 0f, 1.5f);
		Assert.False(player.GetComponent<NavAgent>().mazeNavigation);
	}

	[Fact]
	public void AtAJunctionATapOnABranchSendsTheHeroDownItToTheDeadEndAndBack()
	{
		GlobalProperties.mobile = GlobalProperties.useNavSys = true;
		Player(new Vector3(0f, 1f, 0f), Button(), Button(), Button());
		NavAgent agent = player.GetComponent<NavAgent>();
		NavTarget a = NavPoint(new Vector3(0f, 0.5f, 0f)), b = NavPoint(new Vector3(0f, 0.5f, 4f));
		NavTarget dead = NavPoint(new Vector3(4f, 0.5f, 4f)), other = NavPoint(new Vector3(-4f, 0.5f, 4f));
		a.connectedPoints = new[] { b.gameObject };
		a.passThrough = true;
		b.connectedPoints = new[] { a.gameObject, dead.gameObject, other.gameObject };
		dead.connectedPoints = other.connectedPoints = new[] { b.gameObject };
		// The camera looks down on the dead-end branch, so a tap at the screen's centre lands on it.
		Host.Add<Camera>(Make("Camera", new Vector3(4f, 20f, 4f), "MainCamera")).transform.rotation = Quaternion.Euler(90f, 0f, 0f);
		// Four seconds take the hero from a to the junction b, where it stands with no next
		// target.
		Host.Run(4f);
		Assert.Same(b.gameObject, agent.curNavTarget);
		Assert.Null(agent.nextNavTarget);
		// The tap at (640, 360), the screen's centre, picks dead as the next target at once.
		Touch(640f, 360f, TouchPhase.Began);
		Assert.Same(dead.gameObject, agent.nextNavTarget);
		Host.Run(2f);
		Assert.True(agent.deadEnd && dead.disposed);
		Assert.Same(b.gameObject, agent.nextNavTarget);
		// After the idle-dead-end clip it walks back to the junction.
		Host.Run(2f);
		Assert.False(agent.deadEnd);
		Assert.Same(b.gameObject, agent.curNavTarget);
	}
}
