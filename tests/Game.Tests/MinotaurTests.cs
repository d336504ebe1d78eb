/*
 * Checks the three minotaur stage behaviours and the static speed multiplier raised by trigger
 * zones. One builder makes an immortal minotaur with six 2 s moves and attaches a chosen stage. It
 * sets the stage's shared fields through a dynamic reference; only stages 1 and 2 get an inactive
 * "Next" object to enable at critical health. The tests then cover the multiplier, stage hand-off
 * at zero health, stage 2's single rage, a charge stopping short of a wall, a head hit stunning
 * stage 3, and a jump landing on the ground.
 */
using StandIn;
using UnityEngine;
using Xunit;

// Job 33: the minotaur's three stages and the difficulty multiplier that the player raises by passing through zones.
public class MinotaurTests : Scene
{
	/// <summary>An immortal minotaur (health 1, moves 0-5 of 2 s) at feet facing the player at z=0, found within 10,
	/// its Claw on layer 2 (out of the charge's ray), with one stage behaviour, blank vibration scripts and (stages 1, 2) an inactive "Next" enabled at critical health.</summary>
	static T Minotaur<T>(Vector3 feet) where T : MonoBehaviour
	{
		EnemyBasicAI ai = Fighters.Enemy(feet, 1f, false);
		// Immortal, so a strike drops health to 0 without setting dead.
		ai.immortal = true;
		// Faces -z, toward a player at the origin.
		ai.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
		Fighters.Moves(ai, 2f, 2f, 2f, 2f, 2f, 2f);
		// The claw is moved to layer 2, out of the charge's ray.
		ai.combatMoves[0].enableGameObjects[0].layer = 2;
		Fighters.Clips(ai, 1f, "Rage", "Stun");
		T stage = Host.Add<T>(ai.gameObject);
		ai.playerFoundScript = stage;
		// The stage types share these field names, so they are set through dynamic rather than a
		// common type.
		dynamic s = stage;
		s.attackRange = 1.6f;
		s.attackInterval = 1f;
		s.walkVibration = Host.Add<MonoBehaviour>(ai.gameObject);
		s.runVibration = Host.Add<MonoBehaviour>(ai.gameObject);
		// Stage 3 has no enableIfHealthCritical, so it returns before setting one.
		if (stage is MinotaurusFoundPlayerStage3Behavior) return stage;
		s.enableIfHealthCritical = Host.Create("Next");
		s.enableIfHealthCritical.SetActive(false);
		return stage;
	}

	[Fact]
	public void TwoZonesRaiseTheMultiplierAndAtZeroHealthStageOneHandsOn()
	{
		PlayerController player = Fighters.Player(Vector3.zero);
		for (int i = 1; i <= 2; i++)
		{
			// Two thin trigger zones at z 1.5 and 3 lie on the player's forward path.
			GameObject zone = Make("Faster", new Vector3(0f, 1f, 1.5f * i));
			Host.Box(zone, new Vector3(2f, 2f, 0.2f), true);
			Host.Add<SetMinotaurusVelocity>(zone).@event = ActivationEvent.OnTriggerEnter;
		}
		Assert.Equal(1.25f, MinotaurusVelocityMultiplier.multiplier);
		Host.SetAxis("Vertical", 1f);
		Host.Run(2f);
		Host.SetAxis("Vertical", 0f);
		// Crossing both zones takes the multiplier from 1.25 to 1.5, 0.25 in all.
		Assert.Equal(1.5f, MinotaurusVelocityMultiplier.multiplier);
		// Placed 1.5 ahead of the player's new position, with its feet 1 lower.
		MinotaurusFoundPlayerStage1Behavior stage = Minotaur<MinotaurusFoundPlayerStage1Behavior>(player.transform.position + new Vector3(0f, -1f, 1.5f));
		EnemyBasicAI ai = stage.GetComponent<EnemyBasicAI>();
		Host.Run(1.2f);
		Assert.True(ai.attacking && stage.enabled);
		Fighters.Strike(player);
		// The strike leaves it at 0 health but alive, blocking, with Next enabled and its vision
		// range set to 0.
		Assert.True(ai.health == 0f && !ai.dead && ai.blocking && stage.enableIfHealthCritical.activeSelf);
		Assert.Equal(0f, ai.visionRange);
	}

	[Fact]
	public void AtZeroHealthStageOneStartsNoMove()
	{
		Fighters.Player(Vector3.zero);
		MinotaurusFoundPlayerStage1Behavior stage = Minotaur<MinotaurusFoundPlayerStage1Behavior>(new Vector3(0f, 0f, 5f));
		EnemyBasicAI ai = stage.GetComponent<EnemyBasicAI>();
		// Health is 0 before the first frame, so stage 1 hands on without attacking or charging.
		ai.health = 0f;
		Host.Run(0.5f);
		Assert.True(stage.enableIfHealthCritical.activeSelf);
		Assert.False(ai.attacking || ai.meshAnimation.IsPlaying("Move3"));
	}

	[Fact]
	public void StageTwoRagesOnceThenHandsOn()
	{
		PlayerController player = Fighters.Player(Vector3.zero);
		MinotaurusFoundPlayerStage2Behavior stage = Minotaur<MinotaurusFoundPlayerStage2Behavior>(new Vector3(0f, 0f, 1.5f));
		stage.nearAttackRange = 2f;
		stage.attackComboCount = 1;
		stage.rageClip = Host.Clip("Rage", 1f);
		EnemyBasicAI ai = stage.GetComponent<EnemyBasicAI>();
		Host.Run(1.2f);
		Fighters.Strike(player);
		// At 0 health, stage 2 first plays its 1 s rage while Next stays off.
		Assert.True(ai.health == 0f && ai.blocking && ai.meshAnimation.IsPlaying("Rage") && !stage.enableIfHealthCritical.activeSelf);
		Host.Run(1f);
		// Once Rage has ended, Next is enabled.
		Assert.True(stage.enableIfHealthCritical.activeSelf && !ai.meshAnimation.IsPlaying("Rage"));
	}

	[Fact]
	public void AChargeHaltsOneUnitShortOfAWallAndAHeadHitStunsStageThree()
	{
		Fighters.Player(Vector3.zero);
		MinotaurusFoundPlayerStage1Behavior one = Minotaur<MinotaurusFoundPlayerStage1Behavior>(new Vector3(0f, 0f, 8f));
		GameObject wall = Make("Wall", new Vector3(0f, 1f, 4f));
		// Layer 16 on the wall is what the stage-1 charge detects.
		wall.layer = 16;
		// The wall is 0.1 deep, centred at z 4, so its near face is at 4.05. Stopping one unit
		// short puts the minotaur near 5.05, within the checked 5.01–5.05.
		Host.Box(wall, new Vector3(4f, 3f, 0.1f));
		MinotaurusFoundPlayerStage3Behavior three = Minotaur<MinotaurusFoundPlayerStage3Behavior>(new Vector3(0f, 0f, -4f));
		// Stage 3 stands at z -4 facing +z, away from the player.
		three.transform.rotation = Quaternion.identity;
		three.runMultiplier = 1f;
		three.stunInterval = 2f;
		three.stunClip = Host.Clip("Stun", 1f);
		GameObject head = Make("Head", Vector3.zero, null, three.transform);
		head.transform.localPosition = new Vector3(0f, 1f, 0.6f);
		// A trigger 0.6 in front of stage 3's head on layer 9. Its confirm flag triggers the stun.
		head.layer = 9;
		Host.Box(head, Vector3.one * 0.6f, true);
		three.headCollision = Host.Add<ConfirmCollision>(head);
		Host.Run(0.5f);
		Assert.True(one.GetComponent<EnemyBasicAI>().meshAnimation.IsPlaying("Move3") && one.runVibration.enabled);
		Host.Run(1.5f);
		Assert.InRange(one.transform.position.z, 5.01f, 5.05f);
		Assert.False(one.runVibration.enabled);
		Assert.True(three.headCollision.confirm && three.GetComponent<Animation>().IsPlaying("Stun"));
		float z = three.transform.position.z;
		Host.Run(0.5f);
		// During the 2 s stun its z does not change.
		Assert.True(z == three.transform.position.z && three.GetComponent<Animation>().IsPlaying("Stun"), "stunned, it stands");
	}

	[Fact]
	public void AJumpEndsOnTheGroundNotInATriggerOnTheWay()
	{
		// The player is 30 away on x so the minotaur stays out of combat.
		Fighters.Player(new Vector3(30f, 0f, 0f));
		EnemyBasicAI ai = Minotaur<MinotaurusFoundPlayerStage1Behavior>(Vector3.zero).GetComponent<EnemyBasicAI>();
		// A thin trigger box at the feet, 0.2 high.
		Host.SetCollider(Host.Box(ai.gameObject, new Vector3(0.8f, 0.2f, 0.8f)), new Vector3(0f, 0.1f, 0f), true);
		Fighters.Clips(ai, 0.2f, "Jumping");
		// A 5 s Falling clip, so the clip does not end during the fall.
		Fighters.Clips(ai, 5f, "Falling");
		// A trigger in the air over the jump path. Touching it must not end the jump.
		Host.Box(Make("Zone", new Vector3(0f, 2f, -2f)), new Vector3(2f, 1f, 1f), true);
		// The step runs before the pad is made, so the pad under the minotaur is new when the
		// following frames run.
		Host.Step();
		GameObject pad = Make("JumpPad");
		Host.Box(pad, Vector3.one, true);
		EnemyBasicAIJump jump = Host.Add<EnemyBasicAIJump>(pad);
		jump.enemyBasicAI = ai;
		jump.target = Make("Target", new Vector3(0f, 0f, -4f)).transform;
		jump.angle = 60f;
		Host.Run(0.9f);
		Assert.True(ai.jumping && ai.transform.position.z < -2.5f && ai.transform.position.y > 0.5f);
		Host.Run(0.5f);
		Assert.False(ai.jumping);
		Assert.Equal(Vector3.zero, ai.rigidbody.velocity);
		// The jump lands at the target's z of -4 and comes to rest with zero velocity.
		Assert.Equal(-4f, ai.transform.position.z, 0.2f);
	}
}
