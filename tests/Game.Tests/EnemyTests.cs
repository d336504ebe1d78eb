/*
 * Exercises the basic enemy with its default idle, found-player and dead behaviours. The tests
 * cover finding and fighting the player, damage rules (invulnerable gaps, blocking, immortality),
 * bonuses awarded to the player on death, a dead player, and the ragdoll path when there is no
 * death clip. Damage comes from sword strikes or lever-driven HitEnemy clicks.
 */
using StandIn;
using UnityEngine;
using Xunit;

// Job 19: enemy AI core with the default idle, found-player and dead behaviours.
public class EnemyTests : Scene
{
	[Fact]
	public void EnemyFindsThePlayerFightsAndDiesOfThreeSwordHits()
	{
		PlayerController player = Fighters.Player(Vector3.zero);
		EnemyBasicAI enemy = Fighters.Enemy(new Vector3(0f, 0f, 5f));
		enemy.givenStrength = 0.5f;
		Host.Run(1f);
		Assert.True(enemy.playerFound && enemy.playerFoundScript.enabled && !enemy.idleScript.enabled);
		// After 1 s the enemy has switched to its found-player behaviour and closed in from 5 m.
		Assert.InRange(enemy.distanceToPlayer, 3f, 4.9f);
		Host.Run(3f);
		Assert.True(player.health < 10f);
		for (int i = 3; i > 0; i--)
		{
			// Each strike of strength 1 removes one point: 3, 2, 1, then dead.
			Assert.Equal(i, enemy.health);
			Fighters.Strike(player);
			Host.Run(0.5f);
		}
		Assert.True(enemy.dead);
		Host.Step();
		Assert.True(enemy.deathScript.enabled);
		Assert.Equal("Untagged", enemy.tag);
		// givenStrength 0.5 raises the player's strength multiplier from 1 to 1.5.
		Assert.Equal(1.5f, player.attackStrengthMultiplier);
		Host.Run(2f);
		// Destroyed 2 s after death, as deathClipDestroyAfter sets; Unity's overloaded == reports
		// a destroyed object as null.
		Assert.True(enemy == null);
	}

	static void Click(Component c) { c.SendMessage("OnClick", Vector2.zero, SendMessageOptions.DontRequireReceiver); }

	[Fact]
	public void HitsSkipInvulnerableTimesAndBlocksAnImmortalEnemyLivesAndDieGivesBonusesOnce()
	{
		PlayerController player = Fighters.Player(Vector3.zero);
		EnemyBasicAI enemy = Fighters.Enemy(new Vector3(0f, 0f, 20f), 2f);
		enemy.onBlockParticles = Fighters.Particles("Block");
		enemy.givenSpeed = enemy.givenBlock = 1f;
		HitEnemy hit = Host.Add<HitEnemy>(Host.Create("Lever"));
		hit.enemyAI = enemy;
		hit.hitDamage = 1f;
		Host.Step();
		// This click, one step in, does no damage; the click after 1.05 s does.
		Click(hit);
		Assert.Equal(2f, enemy.health);
		Host.Run(1.05f);
		Click(hit);
		// Two clicks in the same frame cost only one point, because the first starts an
		// invulnerable gap.
		Click(hit);
		Assert.Equal(1f, enemy.health);
		Host.Run(0.6f);
		enemy.blocking = true;
		Click(hit);
		Assert.Equal(1f, enemy.health);
		// A blocked hit leaves health alone but spawns the block particles.
		Assert.NotNull(GameObject.Find("Block(Clone)"));
		enemy.blocking = false;
		enemy.immortal = true;
		Click(hit);
		Host.Run(0.6f);
		Click(hit);
		Assert.Equal(0f, enemy.health);
		// Immortal, it sinks to 0 without dying.
		Assert.False(enemy.dead);
		enemy.Die();
		enemy.Die();
		// Calling Die twice awards givenSpeed and givenBlock only once; strength stays at 1 since
		// givenStrength is unset here.
		Assert.Equal(new[] { 1f, 2f, 6f }, new[] { player.attackStrengthMultiplier, player.attackSpeedMultiplier, player.blockInterval });
		Assert.Equal(5f, enemy.PlayRandomClip(null, 5f, 1f));
		// With a null or empty clip list the fallback length 5 is returned.
		Assert.Equal(5f, enemy.PlayRandomClip(new AudioClip[0], 5f, 1f));
	}

	[Fact]
	public void ADeadPlayerTurnsEveryEnemyBehaviourOff()
	{
		PlayerController player = Fighters.Player(Vector3.zero);
		player.health = 1f;
		EnemyBasicAI enemy = Fighters.Enemy(new Vector3(0f, 0f, 2f));
		Host.Run(3f);
		Assert.True(player.dead);
		// After the player dies, idle, found-player and dead behaviours are all disabled.
		Assert.False(enemy.idleScript.enabled || enemy.playerFoundScript.enabled || enemy.deathScript.enabled);
	}

	[Fact]
	public void AnEnemyWithoutDeathClipTurnsIntoARagdollThatFreezesAndSinks()
	{
		Fighters.Player(Vector3.zero);
		EnemyBasicAI enemy = Fighters.Enemy(new Vector3(0f, 0f, 20f), 1f);
		DefaultDeadBehavior dead = (DefaultDeadBehavior)enemy.deathScript;
		dead.deathClip = null;
		GameObject ragdoll = Host.Create("EnemyRagdoll");
		Host.SetCollider(Host.Box(ragdoll, new Vector3(1f, 0.5f, 2f)), new Vector3(0f, 0.25f, 0f), false);
		Host.Add<Rigidbody>(ragdoll);
		Host.Add<DisappearCorpse>(ragdoll).delay = 4f;
		dead.ragdollPrefab = Host.Prefab(ragdoll);
		HitEnemy hit = Host.Add<HitEnemy>(Host.Create("Lever"));
		hit.enemyAI = enemy;
		hit.hitDamage = 1f;
		Host.Run(1.1f);
		Click(hit);
		Host.Run(0.1f);
		// Within 0.1 s of death the enemy's collider and Claw are off, and the ragdoll spawns at
		// its feet.
		Assert.False(enemy.collider.enabled || enemy.transform.Find("Claw").gameObject.activeSelf);
		Rigidbody body = dead.ragdoll.GetComponent<Rigidbody>();
		Assert.True(Vector3.Distance(new Vector3(0f, 0f, 20f), body.transform.position) < 0.01f);
		Host.Run(3f);
		Assert.True(enemy == null);
		// The ragdoll outlives the destroyed enemy and is frozen: kinematic, no collisions.
		Assert.True(body.isKinematic && !body.detectCollisions);
		Host.Run(0.8f);
		Assert.Equal(0f, body.transform.position.y);
		Host.Run(0.6f);
		// It still rests at y 0 at 3.9 s after spawning and is below -0.5 by 4.5 s, after
		// DisappearCorpse's 4 s delay.
		Assert.True(body.transform.position.y < -0.5f);
	}
}
