/*
 * Tests the Greek guard and tutor behaviours on soldiers facing a player on the ground. The guard
 * stays untagged and passive until struck, then blocks or counters and strikes back; it turns with
 * a TurnRight clip only when one is assigned and the player lies more than five degrees off. The
 * tutor attacks at once, blocks and may regenerate. Soldier builds either kind from one generic
 * helper.
 */
using StandIn;
using UnityEngine;
using Xunit;

// Job 31: the Greek guard counters and strikes back once attacked; the sparring tutor blocks and can regenerate.
public class GreekSoldierTests : Scene
{
	/// <summary>An untagged soldier (health 3, moves 0-2) at feet, turned by yaw, with the guard's or the tutor's behaviour.</summary>
	static EnemyBasicAI Soldier<T>(Vector3 feet, float yaw, float attackRange = 1.5f) where T : MonoBehaviour
	{
		EnemyBasicAI ai = Fighters.Enemy(feet, 3f, false);
		ai.tag = "Untagged";
		ai.transform.rotation = Quaternion.Euler(0f, yaw, 0f);
		Fighters.Moves(ai, 1f, 1f, 1f);
		Fighters.Clips(ai, 1f, "IdleSword", "TurnRight");
		// dynamic binds attackRange and attackInterval at run time. Any T used here must have both
		// members, or the assignment throws.
		dynamic behaviour = ai.playerFoundScript = Host.Add<T>(ai.gameObject);
		behaviour.attackRange = attackRange;
		behaviour.attackInterval = 1f;
		return ai;
	}

	[Fact]
	public void StruckTheGuardCountersIsTaggedEnemyStrikesBackAndCalmsWhenThePlayerLeaves()
	{
		PlayerController player = Fighters.Player(Vector3.zero);
		EnemyBasicAI guard = Soldier<GreekSoldierGuardFoundPlayerBehavior>(new Vector3(0f, 0f, 1.5f), 180f);
		guard.visionRange = 3f;
		guard.checkForPlayerInterval = 1f;
		Host.Run(1.2f);
		// Found but unprovoked, the guard idles and stays untagged.
		Assert.True(guard.playerFoundScript.enabled && guard.meshAnimation.IsPlaying("Idle") && guard.tag == "Untagged");
		Fighters.Strike(player);
		Assert.True(guard.blocking && guard.meshAnimation.IsPlaying("Move1"));
		Assert.Equal(3f, guard.health);
		// The first strike is blocked with Move1, costs no health, and tags the guard Enemy.
		Assert.Equal("Enemy", guard.tag);
		Host.Run(1f);
		Assert.True(guard.attacking && guard.meshAnimation.IsPlaying("Move0"));
		Host.SetAxis("Vertical", -1f);
		Host.Run(3f);
		Assert.False(guard.playerFoundScript.enabled);
		// After 3 s of the player backing away, the guard drops its found-player behaviour and is
		// untagged again.
		Assert.Equal("Untagged", guard.tag);
	}

	[Fact]
	public void AGuardHitOutOfItsRangeHealsAndHuntsAndTurnClipsPlayOnlyBeyondFiveDegreesIfAssigned()
	{
		PlayerController player = Fighters.Player(Vector3.zero);
		// At 1.8 m with attackRange 1.2 this guard stands out of its range, yet the default sword
		// reach of 1.5 still hits it.
		EnemyBasicAI hit = Soldier<GreekSoldierGuardFoundPlayerBehavior>(new Vector3(0f, 0f, 1.8f), 180f, 1.2f);
		EnemyBasicAI right = Soldier<GreekSoldierGuardFoundPlayerBehavior>(new Vector3(-3f, 0f, 0f), 0f);
		EnemyBasicAI left = Soldier<GreekSoldierGuardFoundPlayerBehavior>(new Vector3(3f, 0f, 0f), 0f);
		EnemyBasicAI ahead = Soldier<GreekSoldierGuardFoundPlayerBehavior>(new Vector3(0f, 0f, -3f), 3f);
		foreach (EnemyBasicAI ai in new[] { right, left, ahead }) ai.rotationSpeed = 0.5f;
		right.turnRightClip = left.turnRightClip = ahead.turnRightClip = Host.Clip("TurnRight", 1f);
		Host.Run(1.2f);
		// Facing +z, "right" at x -3 has the player on its right and plays TurnRight. "left" has
		// the player on its left and plays no turn clip. "ahead" is only 3° off, under five
		// degrees, and idles.
		Assert.True(right.meshAnimation.IsPlaying("TurnRight") && left.meshAnimation.IsPlaying("Idle") && ahead.meshAnimation.IsPlaying("Idle"));
		Fighters.Strike(player);
		// The hit lands (sparks, no block), yet health is back at 3.
		Assert.True(GameObject.Find("Sparks(Clone)") != null && !hit.blocking && hit.health == 3f, "hit, and healed");
		Host.Run(1.5f);
		Assert.True(hit.meshAnimation.IsPlaying("Move0"), "once attacked it closes in and strikes");
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void TheTutorAttacksBlocksAStrikeAndRegeneratesIfSet(bool regenerate)
	{
		PlayerController player = Fighters.Player(Vector3.zero);
		EnemyBasicAI tutor = Soldier<GreekSoldierTutorFoundPlayerBehavior>(new Vector3(0f, 0f, 1.5f), 180f);
		((GreekSoldierTutorFoundPlayerBehavior)tutor.playerFoundScript).regenerate = regenerate;
		// A wall sits 0.6 m behind the player.
		Host.Box(Host.Create("Wall"), new Vector3(4f, 3f, 0.1f)).transform.position = new Vector3(0f, 1f, -0.6f);
		Host.Run(2.2f);
		Assert.True(tutor.attacking && (tutor.meshAnimation.IsPlaying("Move0") || tutor.meshAnimation.IsPlaying("Move1")));
		Fighters.Strike(player);
		// A strike during its attack lands; with regenerate set, health is expected back at 3 by
		// the time it is read.
		Assert.Equal(regenerate ? 3f : 2f, tutor.health);
		Host.Run(1f);
		Assert.True(tutor.meshAnimation.IsPlaying("IdleSword"));
		float health = tutor.health;
		Fighters.Strike(player);
		// A strike while it idles is blocked with Move2 and costs nothing.
		Assert.True(tutor.blocking && tutor.meshAnimation.IsPlaying("Move2"));
		Assert.Equal(health, tutor.health);
	}
}
