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
		Assert.InRange(enemy.distanceToPlayer, 3f, 4.9f);
		Host.Run(3f);
		Assert.True(player.health < 10f);
		for (int i = 3; i > 0; i--)
		{
			Assert.Equal(i, enemy.health);
			Fighters.Strike(player);
			Host.Run(0.5f);
		}
		Assert.True(enemy.dead);
		Host.Step();
		Assert.True(enemy.deathScript.enabled);
		Assert.Equal("Untagged", enemy.tag);
		Assert.Equal(1.5f, player.attackStrengthMultiplier);
		Host.Run(2f);
		Assert.True(enemy == null);
	}
}
