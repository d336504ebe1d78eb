/*
 * Builds an empusa 1.5 m ahead of the player and runs it frame by frame. The tests check waking,
 * hiding when badly hurt, showing again, and the attack pattern. Hiding and showing are checked
 * through tag, layer, kinematic flag, and the EnableOrDisable objects that swap Body and Hole.
 */
using System;
using System.Collections.Generic;
using StandIn;
using UnityEngine;
using Xunit;

// Job 30: the empusa wakes, fights with strong and life-stealing attacks, and hides when badly hurt.
public class EmpusaTests : Scene
{
	/// <summary>An untagged empusa (health 5) 1.5 ahead of the player, moves 0-3, clips FoundPlayer, Idle2, Hide and Show of 1 s;
	/// waking turns on its "Eyes"; hiding swaps its "Body" for a "Hole" and showing swaps them back.</summary>
	static EnemyBasicAI Empusa(out EmpusaFoundPlayerBehavior found)
	{
		EnemyBasicAI ai = Fighters.Enemy(new Vector3(0f, 0f, 1.5f), 5f, false);
		// It starts untagged and gets the "Enemy" tag only once awake.
		ai.tag = "Untagged";
		ai.visionRange = 3f;
		Fighters.Moves(ai, 1f, 1f, 1f, 1f);
		Fighters.Clips(ai, 1f, "FoundPlayer", "Idle2", "Hide", "Show");
		ai.playerFoundScript = found = Host.Add<EmpusaFoundPlayerBehavior>(ai.gameObject);
		found.attackRange = 2.5f;
		found.attackInterval = 1f;
		found.strongAttackInterval = 3f;
		found.visionRangeOnWakeUp = 20f;
		found.showHideInterval = 2f;
		found.lifeSteal = 0.5f;
		GameObject eyes = Host.Create("Eyes", ai.transform), body = Host.Create("Body", ai.transform), hole = Host.Create("Hole", ai.transform);
		eyes.SetActive(false);
		hole.SetActive(false);
		found.enableOnWakeUp = new[] { eyes };
		found.onHide = Host.Add<EnableOrDisable>(Host.Create("OnHide", ai.transform));
		found.onShow = Host.Add<EnableOrDisable>(Host.Create("OnShow", ai.transform));
		// The same one-element arrays are shared crosswise, so onHide enables the Hole and
		// disables the Body, and onShow does the reverse.
		found.onHide.enableGameObjects = found.onShow.disableGameObjects = new[] { hole };
		found.onHide.disableGameObjects = found.onShow.enableGameObjects = new[] { body };
		return ai;
	}

	[Fact]
	public void BadlyHurtTheEmpusaHidesThenShowsAgainAndDoesNotHideAgainAtOnce()
	{
		PlayerController player = Fighters.Player(Vector3.zero);
		// Sword strength 1 × 4 = 4 damage, so health falls from 5 to 1.
		player.attackStrengthMultiplier = 4f;
		EnemyBasicAI ai = Empusa(out EmpusaFoundPlayerBehavior found);
		Host.Run(1.5f);
		Assert.True(ai.wakeUp && ai.transform.Find("Eyes").gameObject.activeSelf);
		Assert.Equal(20f, ai.visionRange);
		Assert.Equal("Enemy", ai.tag);
		Fighters.Strike(player);
		Assert.Equal(1f, ai.health);
		Host.Run(1.6f);
		// While hiding it is untagged, on layer 14 and kinematic. The next check, 1 s later,
		// expects the Hole shown.
		Assert.True(ai.tag == "Untagged" && ai.gameObject.layer == 14 && ai.rigidbody.isKinematic);
		Host.Run(1f);
		Assert.True(found.onHide.enableGameObjects[0].activeSelf && !found.onHide.disableGameObjects[0].activeSelf);
		Host.Run(3f);
		// Shown again it is tagged Enemy, on layer 2 and no longer kinematic.
		Assert.True(ai.tag == "Enemy" && ai.gameObject.layer == 2 && !ai.rigidbody.isKinematic);
		Assert.True(!found.onHide.enableGameObjects[0].activeSelf && found.onHide.disableGameObjects[0].activeSelf);
		Host.Run(0.5f);
		Assert.True(ai.tag == "Enemy" && ai.attacking, "hideAgainTime lets it fight first");
		Host.Run(2f);
		// Still at 1 health, it hides again about 2.5 s after showing.
		Assert.Equal("Untagged", ai.tag);
	}

	[Fact]
	public void AStrongAttackComesEveryIntervalAndMoveOneStealsLife()
	{
		Fighters.Player(Vector3.zero);
		EnemyBasicAI ai = Empusa(out _);
		List<int> moves = new List<int>();
		bool was = false;
		for (int i = 0; i < 500; i++)
		{
			float health = ai.health;
			Host.Step();
			if (ai.attacking && !was)
			{
				// FindIndex returns the index of the move whose clip is playing, or -1 if none is;
				// -1 counts as a weak move below.
				moves.Add(Array.FindIndex(ai.combatMoves, m => ai.meshAnimation.IsPlaying(m.animationClip.name)));
				// A lifeSteal of 0.5 is added on the very frame move 1 starts; other moves leave
				// health unchanged.
				Assert.Equal(health + (moves[moves.Count - 1] == 1 ? 0.5f : 0f), ai.health);
			}
			was = ai.attacking;
		}
		// Moves 2 and up count as strong. With strongAttackInterval 3 and attackInterval 1, the
		// expected pattern is strong, weak, weak, strong.
		Assert.Equal(new[] { true, false, false, true }, moves.GetRange(0, 4).ConvertAll(m => m >= 2).ToArray());
		Assert.Contains(1, moves);
	}
}
