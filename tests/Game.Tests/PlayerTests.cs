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
		Assert.InRange(player.transform.position.z, 1.7f, 2f);
		Host.Run(0.6f);
		Host.SetAxis("Vertical", 0f);
		Assert.False(player.hasWeapon);
		Host.Run(0.5f);
		Assert.True(player.hasWeapon);
		Assert.Same(sword.gameObject, player.currentWeapon1);
		Assert.Equal(11, sword.gameObject.layer);
		Assert.Same(player.itemR, sword.transform.parent);
		Host.Run(0.6f);
		Host.Press("FrontalAttack");
		Host.Step();
		Assert.Equal(6f, player.GetAttackStrenght());
		Host.Run(0.9f);
		Assert.Equal(6f, player.GetAttackStrenght());
		Host.Run(0.2f);
		Assert.Equal(0f, player.GetAttackStrenght());
	}

	[Theory]
	[InlineData(1f, false, 2f)]
	[InlineData(1f, true, 5.75f)]
	[InlineData(-1f, false, -1.5f)]
	public void KeyboardWalksRunsAndBacksAtTheirSpeeds(float vertical, bool run, float speed)
	{
		Player(new Vector3(0f, 1f, 0f));
		Host.SetAxis("Vertical", vertical);
		Host.Hold("Run", run);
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
		Player(new Vector3(0f, 1f, 0f), Button(ButtonType.OctagonalPad, 0f, 0.5f, stick, pad), Button(ButtonType.FreeGesture, 0.5f, 1f), Button(), Button(), Button(), Button());
		Weapon sword = Weapon("Sword", new Vector3(0f, 0.5f, -3f));
		Host.Step();
		player.AttachWeapon(sword.gameObject, true);
		Touch(200f, 200f, TouchPhase.Began);
		Touch(200f, 245f, TouchPhase.Moved, 1f);
		Assert.InRange(player.transform.position.z, 1.6f, 2f);
		Touch(200f, 245f, TouchPhase.Ended);
		Touch(1000f, 300f, TouchPhase.Began);
		Touch(1000f, 400f, TouchPhase.Ended);
		Assert.Equal(CombatMoveType.VerticalAttack, player.combatMoveType);
		Assert.Equal(1f, player.GetAttackStrenght());
	}

	static void Touch(float x, float y, TouchPhase phase, float seconds = 0.02f)
	{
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
		Host.Run(0.5f);
		Assert.Same(b.gameObject, player.GetComponent<NavAgent>().nextNavTarget);
		Host.Run(4f);
		// It walked into B, the end point, which released it there.
		Vector3 p = player.transform.position;
		Assert.InRange(new Vector2(p.x - 3f, p.z - 3f).magnitude, 0f, 1.5f);
		Assert.False(player.GetComponent<NavAgent>().mazeNavigation);
	}

	static NavTarget NavPoint(Vector3 position)
	{
		GameObject go = Make("NavPoint", position, "NavTarget");
		Host.Box(go, Vector3.one, true);
		return Host.Add<NavTarget>(go);
	}
}
