/*
 * Checks the cyclops: it stands up, bites when the path is clear, holds and then releases the
 * player, and smashes. A thrust in its eye blinds it for a while. Cyclops() lays it down untagged,
 * facing the player. Its PlayerPos, mouth, smash and vibration parts are children of the cyclops,
 * so they move with it, and the eye only becomes a target after it stands.
 */
using StandIn;
using UnityEngine;
using Xunit;

// Job 27: the cyclops.
public class CyclopsTests : Scene
{
	/// <summary>A cyclops lying at feet (its pivot 1 m above them), facing -z, with its eye (a trigger for frontal attacks),
	/// its PlayerPos, mouth and smash colliders and a blank walk-vibration script; longAttackRange 4, biteInterval 0.5.</summary>
	static CyclopeFoundPlayerBehavior Cyclops(Vector3 feet)
	{
		EnemyBasicAI ai = Fighters.Enemy(feet + Vector3.up, 10f, false);
		ai.tag = "Untagged";
		ai.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
		Host.SetCollider(ai.GetComponent<BoxCollider>(), Vector3.zero, false);
		// Five combat moves with move 2 lasting 2 s. Move 2 gets an empty object list on the next
		// line.
		Fighters.Moves(ai, 1f, 1f, 2f, 1f, 1f);
		ai.combatMoves[2].enableGameObjects = new GameObject[0];
		Fighters.Clips(ai, 1f, "IdleDown", "StandUp", "IdleBlind", "WalkBlind");
		CyclopeIdleBehavior idle = Host.Add<CyclopeIdleBehavior>(ai.gameObject);
		idle.idleDownClip = Host.Clip("IdleDown", 1f);
		idle.standUpClip = Host.Clip("StandUp", 1f);
		idle.idleClip = Host.Clip("Idle", 1f);
		idle.idleDownCollider = Host.Create("Lying", ai.transform);
		idle.standUpCollider = Host.Create("Standing", ai.transform);
		GameObject eye = Fighters.Bone(ai.transform, "Armature/Column/Thorax/Neck/Head/Eye").gameObject;
		eye.transform.localPosition = new Vector3(0f, 0f, 0.8f);
		eye.layer = 9;
		Host.Sphere(eye, 0.2f, true);
		// The eye trigger sits 0.8 m ahead of its bone on layer 9 and starts inactive.
		eye.SetActive(false);
		Fighters.Bone(ai.transform, "Armature/PlayerPos").localPosition = new Vector3(0f, 0f, 1f);
		CyclopeFoundPlayerBehavior c = Host.Add<CyclopeFoundPlayerBehavior>(ai.gameObject);
		c.eyeConfirmAttack = Host.Add<ConfirmAttack>(eye);
		c.eyeConfirmAttack.combatMoveType = CombatMoveType.FrontalAttack;
		c.idleBlindClip = Host.Clip("IdleBlind", 1f);
		c.walkBlindClip = Host.Clip("WalkBlind", 1f);
		Host.Box(c.mouthCollider = Host.Create("Mouth", ai.transform), Vector3.one, true);
		c.mouthCollider.SetActive(false);
		(c.smashCollider = Host.Create("Smash", ai.transform)).SetActive(false);
		c.walkVibration = Host.Add<DamageArea>(Host.Create("Vibration", ai.transform));
		c.shortAttackRange = 1f;
		c.longAttackRange = 4f;
		c.attackInterval = 1f;
		c.biteInterval = 0.5f;
		c.biteCollisionCheckDist = 2f;
		c.blindInterval = 1f;
		ai.idleScript = idle;
		ai.playerFoundScript = c;
		return c;
	}

	[Fact]
	public void TheCyclopsBitesOnceThePathIsClearLetsGoAndSmashes()
	{
		PlayerController player = Fighters.Player(Vector3.zero);
		CyclopeFoundPlayerBehavior c = Cyclops(new Vector3(0f, 0f, 3f));
		EnemyBasicAI ai = c.GetComponent<EnemyBasicAI>();
		// The rock on layer 16 sits between the cyclops (pivot z 3) and the player.
		GameObject rock = Make("Rock", new Vector3(0f, 1f, 1.5f));
		rock.layer = 16;
		Host.Box(rock, new Vector3(1f, 1f, 0.3f));
		// After 1.1 s the cyclops has stood up and taken the Enemy tag. While the rock blocks the
		// way, it only uses move 0 or 1.
		Host.Run(1.1f);
		Assert.True(c.tag == "Enemy" && !c.GetComponent<CyclopeIdleBehavior>().idleDownCollider.activeSelf);
		Assert.Contains(ai.GetCurrentCombatMove(), new[] { ai.combatMoves[0], ai.combatMoves[1] });
		Object.Destroy(rock);
		// With the rock gone, within 2.1 s the player is held at PlayerPos with no control.
		Host.Run(2.1f);
		Assert.True(player.transform.parent == c.transform.Find("Armature/PlayerPos") && !player.isControllable);
		// A 100 s bite interval keeps it from biting again.
		c.biteInterval = 100f;
		// 2.1 s later the player is free and has been hurt. After another 1.6 s the smash collider
		// and walk vibration are on.
		Host.Run(2.1f);
		Assert.True(player.transform.parent == null && player.isControllable && player.health < 10f);
		Host.Run(1.6f);
		Assert.True(c.smashCollider.activeSelf && c.walkVibration.enabled);
	}

	[Fact]
	public void ASwordThrustInTheEyeBlindsTheCyclopsForAWhile()
	{
		PlayerController player = Fighters.Player(Vector3.zero);
		CyclopeFoundPlayerBehavior c = Cyclops(new Vector3(0f, 0f, 2.5f));
		c.biteInterval = 100f;
		Animation anim = c.GetComponent<Animation>();
		GameObject eye = c.eyeConfirmAttack.gameObject;
		// By 2.1 s the cyclops has stood up, which activates its eye as a target.
		Host.Run(2.1f);
		Assert.True(eye.activeSelf && eye.tag == "Enemy");
		Fighters.Strike(player);
		// One strike untags the eye and the cyclops plays IdleBlind.
		Host.Run(1f);
		Assert.True(eye.tag == "Untagged" && anim.IsPlaying("IdleBlind"));
		Fighters.Strike(player);
		// The player is moved 6 m behind the origin. Within 1.5 s the blind cyclops walks, with
		// the vibration on.
		player.transform.position = new Vector3(0f, 1f, -6f);
		Host.Run(1.5f);
		Assert.True(anim.IsPlaying("WalkBlind") && c.walkVibration.enabled);
		// The eye is tagged again about 3.1 s after the first strike (1 + 1.5 + 0.6).
		Host.Run(0.6f);
		Assert.Equal("Enemy", eye.tag);
	}
}
