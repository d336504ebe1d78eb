/*
 * Tests the skeleton squad. Skeleton is the shared builder, also used by PyromancerTests; it joins
 * EnemyBasicAI, SkeletonIdleBehavior and the found-player behaviour T through the AI's idle and
 * found-player slots. The warrior test follows one skeleton from lying to striking. The commander
 * test checks who takes whom as commander, the lead attack and retreat, and what happens when a
 * member dies. The archer test checks that the bow string and the arrow pass between hand and bow.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

// Job 25: the skeleton squad (bull-skeleton commander, warriors and archers).
public class SkeletonTests : Scene
{
	/// <summary>A skeleton lying untagged at feet, facing -z, with its eye flames (off), its lying and standing colliders
	/// and the found-player behaviour T; clips IdleDown, StandUp, LeadAttack, LeadRetreat and `moves` moves.</summary>
	internal static T Skeleton<T>(Vector3 feet, int moves) where T : MonoBehaviour
	{
		EnemyBasicAI ai = Fighters.Enemy(feet, 4f, false);
		// Untagged while lying; the warrior test expects the Enemy tag only after StandUp.
		ai.tag = "Untagged";
		ai.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
		Fighters.Moves(ai, Enumerable.Repeat(1f, moves).ToArray());
		Fighters.Clips(ai, 1f, "LeadAttack", "LeadRetreat");
		// The eye flames start off, and rising is expected to light them.
		foreach (string eye in new[] { "Armature/EyeFX_L/HadesFireFX", "Armature/EyeFX_R/HadesFireFX" }) Fighters.Bone(ai.transform, eye).gameObject.SetActive(false);
		SkeletonIdleBehavior idle = Host.Add<SkeletonIdleBehavior>(ai.gameObject);
		idle.idleDownClip = Host.Clip("IdleDown", 1f);
		idle.standUpClip = Host.Clip("StandUp", 1f);
		idle.idleClip = Host.Clip("Idle", 1f);
		Host.AddClips(ai.GetComponent<Animation>(), idle.idleDownClip, idle.standUpClip);
		// Both collider objects sit at the feet as children. Idle swaps which one is active as the
		// skeleton rises.
		idle.idleDownCollider = Make("Lying", feet, null, ai.transform);
		idle.standUpCollider = Make("Standing", feet, null, ai.transform);
		ai.idleScript = idle;
		T found = Host.Add<T>(ai.gameObject);
		ai.playerFoundScript = found;
		return found;
	}

	[Fact]
	public void ALoneWarriorStandsUpRunsAtThePlayerAndStrikes()
	{
		PlayerController player = Fighters.Player(Vector3.zero);
		SkeletonWarriorFoundPlayerBehavior w = Skeleton<SkeletonWarriorFoundPlayerBehavior>(new Vector3(0f, 0f, 6f), 3);
		w.attackRange = 1.5f;
		w.attackInterval = 1f;
		w.runInterval = 2f;
		SkeletonIdleBehavior idle = w.GetComponent<SkeletonIdleBehavior>();
		EnemyBasicAI ai = w.GetComponent<EnemyBasicAI>();
		// 0.1 s in, StandUp plays and the eyes burn, but the skeleton is still untagged and on its
		// lying collider.
		Host.Run(0.1f);
		Assert.True(ai.meshAnimation.IsPlaying("StandUp") && w.transform.Find("Armature/EyeFX_L/HadesFireFX").gameObject.activeSelf);
		Assert.True(w.tag == "Untagged" && idle.idleDownCollider.activeSelf && !idle.standUpCollider.activeSelf);
		// After the one-second StandUp clip the skeleton is tagged Enemy, awake and on its
		// standing collider.
		Host.Run(1f);
		Assert.True(w.tag == "Enemy" && ai.wakeUp && !idle.idleDownCollider.activeSelf && idle.standUpCollider.activeSelf);
		Host.Run(2.5f);
		// combatMoves[2] is the strike expected within attackRange 1.5, and it has hurt the
		// player.
		Assert.True(ai.GetCurrentCombatMove() == ai.combatMoves[2] && player.health < 10f);
	}

	[Fact]
	public void TheCommanderLeadsAttackAndRetreatAndForgetsTheFallen()
	{
		PlayerController player = Fighters.Player(Vector3.zero);
		// At (-3, 0, 20) this warrior is about 12.5 from the boss, beyond visionRange 12, so it
		// starts without a commander. Being created and stepped first, it also registers before
		// the boss exists.
		SkeletonIdleBehavior late = Skeleton<SkeletonWarriorFoundPlayerBehavior>(new Vector3(-3f, 0f, 20f), 3).GetComponent<SkeletonIdleBehavior>();
		Host.Step();
		BullSkeletonFoundPlayerBehavior boss = Skeleton<BullSkeletonFoundPlayerBehavior>(new Vector3(3f, 0f, 9f), 6);
		boss.attackRange = 2f;
		boss.haltedRange = 4f;
		boss.pushRange = 1f;
		boss.attackInterval = 1f;
		boss.leadAttackInterval = 2f;
		boss.GetComponent<EnemyBasicAI>().visionRange = 12f;
		SkeletonWarriorFoundPlayerBehavior w = Skeleton<SkeletonWarriorFoundPlayerBehavior>(new Vector3(-1f, 0f, 9f), 3);
		w.attackRange = 1.5f;
		w.attackInterval = 1f;
		w.runInterval = 3f;
		SkeletonIdleBehavior member = w.GetComponent<SkeletonIdleBehavior>();
		EnemyBasicAI ai = w.GetComponent<EnemyBasicAI>();
		Host.Step();
		// The warrior at (-1, 0, 9) is 4 from the boss, so it takes the boss as commander and
		// adopts its visionRange of 12.
		Assert.True(member.commander == boss.gameObject && boss.GetComponent<SkeletonIdleBehavior>().commander == null && late.commander == null);
		Assert.Equal(12f, ai.visionRange);
		Host.Run(1.5f);
		Assert.True(member.CommanderIsCommandingAttack() && ai.wakeUp && boss.GetComponent<EnemyBasicAI>().wakeUp);
		Host.Run(1.7f);
		float distance = ai.distanceToPlayer;
		Host.Run(1f);
		// During a lead retreat the member is expected to move away from the player.
		Assert.True(!member.CommanderIsCommandingAttack() && member.CommanderIsCommandingRetreat() && ai.distanceToPlayer > distance);
		Object.Destroy(w.gameObject);
		// With its only member destroyed, the boss stops leading the attack and no longer plays
		// LeadAttack.
		Host.Run(2.5f);
		Assert.True(!boss.IsCommandingAttack() && boss.IsCommandingRetreat() && !boss.GetComponent<Animation>().IsPlaying("LeadAttack"));
		Host.Run(3.5f);
		// Once the boss has come close enough, the late warrior joins it.
		Assert.True(late.commander == boss.gameObject);
	}

	[Fact]
	public void AnArcherShootsAndNocksItsArrowAgain()
	{
		PlayerController player = Fighters.Player(Vector3.zero);
		Host.Step();
		SkeletonArcherFoundPlayerBehavior archer = Skeleton<SkeletonArcherFoundPlayerBehavior>(new Vector3(0f, 0f, 6f), 3);
		archer.closeRange = 1.5f;
		archer.longRange = 8f;
		archer.attackInterval = 1f;
		archer.GetComponent<EnemyBasicAI>().combatMoves[2].enableGameObjects = new GameObject[0];
		Transform hand = Fighters.Bone(archer.transform, "Armature/Item_L");
		hand.localPosition = new Vector3(0.3f, 1.2f, 0.5f);
		// The string's starting parent is the bow. Nocking moves it to the hand, and shooting puts
		// it back.
		Transform bowString = Fighters.Bone(archer.transform, "Armature/Item_R/BowOfBones/Armature/Bow/String"), bow = bowString.parent;
		archer.arrowPrefab = Fighters.Projectile("Arrow", new Vector3(0.2f, 0.2f, 0.8f));
		Host.Run(1.3f);
		Assert.True(archer.GetComponent<Animation>().IsPlaying("Move2") && bowString.parent == hand);
		GameObject arrow = hand.GetChild(0).gameObject;
		Host.Run(0.4f);
		// Once the arrow is released, it is detached and flying, and the string is back on the
		// bow.
		Assert.True(arrow.transform.parent == null && arrow.GetComponent<ApplyBallistics>().flying && bowString.parent == bow);
		Host.Run(0.45f);
		Assert.Equal(9f, player.health);
		// After the hit costs 1 health, the same arrow is back in the hand, kinematic and with
		// ballistics off, ready for the next shot.
		Assert.True(arrow.transform.parent == hand && arrow.rigidbody.isKinematic && !arrow.GetComponent<ApplyBallistics>().enabled);
	}
}
