/*
 * Checks the harpy's found-player behaviour as a flying and ground fighter. A shared builder sets
 * up one harpy with fixed ranges, 3 s mode intervals and a solid child ground collider. Each test
 * places a player, advances the simulated clock in chosen steps and reads the tag, gravity,
 * playing clip, collider state, altitude and vertical force. The first test traces a full cycle:
 * take-off, flight at a set height above the player, landing and ground combat. The others cover
 * holding altitude after losing the player, and backing away when grounded too close.
 */
using StandIn;
using UnityEngine;
using Xunit;

// Job 32: the harpy takes off when it finds the player, fights in the air, then lands and fights on the ground.
public class HarpyTests : Scene
{
	/// <summary>An untagged harpy at z (moves 0-2, clips ToFly and ToGround of 1 s), flying 2 above the player, 3 s in each mode,
	/// with a "GroundCollider" it stands on when grounded.</summary>
	static EnemyBasicAI Harpy(float z, out HarpyFoundPlayerBehavior found)
	{
		EnemyBasicAI ai = Fighters.Enemy(new Vector3(0f, 0f, z), 3f, false);
		// The tag starts cleared so the first test can see that finding the player sets it to
		// "Enemy".
		ai.tag = "Untagged";
		// Turned 180° about y so it faces -z, toward the player at the origin.
		ai.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
		Fighters.Moves(ai, 1f, 1f, 1f);
		Fighters.Clips(ai, 1f, "ToFly", "ToGround", "Flight1", "IdleGround", "IdleDown");
		ai.idleScript = Host.Add<HarpyIdleBehavior>(ai.gameObject);
		((HarpyIdleBehavior)ai.idleScript).flightAltitude = 4f;
		ai.playerFoundScript = found = Host.Add<HarpyFoundPlayerBehavior>(ai.gameObject);
		found.attackRange = 1.5f;
		found.attackRangeY = 2.5f;
		found.attackInterval = 1f;
		// The third test grounds the harpy at distance 2, inside this range of 3, to make it back
		// away.
		found.secureRange = 3f;
		// Fly mode lasts 3 s. In the first test the height check at 3.0 s still finds it flying,
		// and the check at 3.5 s finds it landing.
		found.flyCombatModeInterval = found.groundCombatModeInterval = 3f;
		found.flyYDistance = 2f;
		found.flyUpForce = found.flyDownForce = 2.5f;
		found.groundWalkSpeed = 3f;
		found.groundedHurtClip = Host.Clip("Hurt", 0.5f);
		found.groundCollider = Host.Create("GroundCollider", ai.transform);
		// A solid box 0.2 high, centred 0.1 up, so it spans from the feet (y 0) to 0.2.
		Host.SetCollider(Host.Box(found.groundCollider, new Vector3(1f, 0.2f, 1f)), new Vector3(0f, 0.1f, 0f), false);
		return ai;
	}

	[Fact]
	public void FoundTheHarpyTakesOffKeepsAboveThePlayerAndLandsAfterItsFlightInterval()
	{
		PlayerController player = Fighters.Player(Vector3.zero);
		EnemyBasicAI ai = Harpy(8f, out HarpyFoundPlayerBehavior found);
		// At 0.5 s it has found the player, but the 1 s ToFly clip is still playing, so the ground
		// collider is still on.
		Host.Run(0.5f);
		Assert.Equal("Enemy", ai.tag);
		Assert.True(!ai.rigidbody.useGravity && ai.meshAnimation.IsPlaying("ToFly") && found.groundCollider.activeSelf);
		// At 1.5 s, ToFly has ended and the ground collider is off.
		Host.Run(1f);
		Assert.False(found.groundCollider.activeSelf);
		Host.Run(1.5f);
		Assert.Equal(2f, ai.transform.position.y - player.transform.position.y, 0.2f);
		Host.Run(0.5f);
		Assert.True(ai.rigidbody.useGravity && found.groundCollider.activeSelf && ai.meshAnimation.IsPlaying("ToGround"));
		// At 5.7 s, the 1 s ToGround clip has ended, the grounded hurt clip is in use and the
		// harpy fights with its moves.
		Host.Run(2.2f);
		Assert.Equal(found.groundedHurtClip, ai.hurtClip);
		Assert.True(ai.transform.position.y < 0.1f && (ai.meshAnimation.IsPlaying("Move1") || ai.meshAnimation.IsPlaying("Move2")), "it fights on the ground");
	}

	[Fact]
	public void HavingLostThePlayerItHoldsItsAltitudeAndWithNoGroundBelowNoVerticalForce()
	{
		PlayerController player = Fighters.Player(Vector3.zero);
		EnemyBasicAI ai = Harpy(3f, out HarpyFoundPlayerBehavior found);
		// Keeps it in fly mode for the whole test.
		found.flyCombatModeInterval = 100f;
		// The player at distance 3 starts inside this vision range of 4, then walks out of it.
		ai.visionRange = 4f;
		ai.checkForPlayerInterval = 1f;
		// A slow chase of 0.2, so walking back for 3 s leaves the harpy behind.
		ai.walkSpeed = 0.2f;
		Host.Run(2.5f);
		Host.SetAxis("Vertical", -1f);
		Host.Run(3f);
		Host.SetAxis("Vertical", 0f);
		Host.Run(2.5f);
		Assert.True(ai.idleScript.enabled && ai.lostPlayer);
		Assert.Equal((4f - ai.transform.position.y) * Time.fixedDeltaTime, ai.yForce, 0.002f);
		Assert.NotEqual(0f, ai.yForce);
		// With the floor gone there is no ground below, and the idle force drops to zero.
		GameObject.Find("Floor").SetActive(false);
		Host.Run(0.1f);
		Assert.Equal(0f, ai.yForce);
	}

	[Fact]
	public void GroundedInsideItsSecureRangeItBacksAwayWhenTheWayBehindIsClear()
	{
		PlayerController player = Fighters.Player(Vector3.zero);
		EnemyBasicAI ai = Harpy(2f, out HarpyFoundPlayerBehavior found);
		found.attackRange = 1f;
		// With a fly interval of 0 it lands at once. The ground interval of 100 keeps it grounded
		// while it backs away.
		found.flyCombatModeInterval = 0f;
		found.groundCombatModeInterval = 100f;
		Host.Run(1.9f);
		Fighters.Strike(player, -Fighters.Reach);
		Host.Run(0.2f);
		// Backing away shows as z growing past 2.2 with the Walk clip played in reverse (speed
		// -1).
		Assert.True(ai.transform.position.z > 2.2f && ai.meshAnimation["Walk"].speed == -1f);
	}
}
