using StandIn;
using UnityEngine;
using Xunit;

// Job 34: poisonous mushrooms poison the player near them, split when struck, and die too small or stepped on.
public class MushroomTests : Scene
{
	static readonly Vector3 Low = new Vector3(0f, -0.8f, 2f);

	/// <summary>A mushroom (health 10, scale s) at feet facing the player at z=0: its body box, a trigger capsule, a poison sphere
	/// (radius 3, strength 0.3) that its move 0 turns on, and a prefab of itself to split into. It crawls up to 2.4 from the
	/// player and flees 0.2 s when struck; at scale 0.2 or less it can be stepped on.</summary>
	static EnemyBasicAI Mushroom(Vector3 feet, float s, bool prefab = false)
	{
		EnemyBasicAI ai = Fighters.Enemy(feet, 10f, false);
		ai.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
		ai.transform.localScale = Vector3.one * s;
		ai.groundCheck = true;
		ai.groundCheckRadius = 1f;
		ai.groundCheckPosition = new Vector3(0f, 0.5f, 0f);
		Host.SetCollider(Host.Add<CapsuleCollider>(ai.gameObject), Vector3.up, true);
		GameObject poison = Host.Create("Poison", ai.transform, "DamageArea");
		poison.layer = 9;
		poison.SetActive(false);
		ai.combatMoves = new[] { new CombatMove { enableGameObjects = new[] { poison } } };
		PoisonousMushroomFoundPlayerBehavior found = Host.Add<PoisonousMushroomFoundPlayerBehavior>(ai.gameObject);
		ai.playerFoundScript = found;
		found.poisonousArea = Host.Sphere(poison, 3f, true);
		found.poisonStrenght = 0.3f;
		found.closeRange = 2.4f;
		found.fleeInterval = 0.2f;
		found.smashableScale = 0.2f;
		PoisonousMushroomGrowth growth = Host.Add<PoisonousMushroomGrowth>(ai.gameObject);
		growth.minColliderRadius = 0.1f;
		growth.poisonousMushroomPrefab = prefab ? ai.gameObject : Host.Prefab(Mushroom(feet, 1f, true).gameObject);
		return ai;
	}

	[Fact]
	public void StruckAMushroomSplitsIntoTwoHalvesUntilItIsTooSmallAndDies()
	{
		PlayerController player = Fighters.Player(Vector3.zero);
		Host.Box(Host.Create("Wall"), new Vector3(4f, 3f, 0.1f)).transform.position = new Vector3(0f, 1f, -0.6f);
		EnemyBasicAI ai = Mushroom(new Vector3(0f, 0f, 2.4f), 1f);
		Host.Run(1.2f);
		Assert.True(player.health < 10f, "poisoned");
		Fighters.Strike(player);
		Assert.Equal(0.5f, ai.transform.localScale.z);
		Assert.Equal(-0.5f, ai.meshAnimation["Walk"].speed);
		GameObject clone = GameObject.Find("Enemy(Clone)");
		Assert.Equal(Vector3.one * 0.5f, clone.transform.localScale);
		Assert.InRange(clone.transform.position.z, 2.2f, 2.3f);
		for (float s = 0.25f; s >= 0.125f; s /= 2f)
		{
			Host.Run(0.5f);
			Fighters.Strike(player, Low);
			Assert.Equal(s, ai.transform.localScale.z);
		}
		Host.Run(0.5f);
		Fighters.Strike(player, Low);
		Assert.True(ai.dead);
		Assert.Equal(0.125f, ai.transform.localScale.z);
	}

	[Fact]
	public void PoisonFadesWithDistanceAMushroomGrowsHalvingBelowMinScaleKillsAndASmallOneIsSteppedOn()
	{
		PlayerController player = Fighters.Player(Vector3.zero);
		EnemyBasicAI quarter = Mushroom(new Vector3(-0.3f, 0f, 2.4f), 0.25f), fifth = Mushroom(new Vector3(0.3f, 0f, 2.4f), 0.2f);
		EnemyBasicAI far = Mushroom(new Vector3(0f, 0f, 6f), 0.5f);
		far.walkSpeed = 0f;
		far.GetComponent<PoisonousMushroomGrowth>().speed = 1f;
		Host.Run(1.2f);
		Assert.Equal(0f, far.GetCurrentCombatMove().strength);
		Assert.InRange(far.transform.localScale.z, 0.8f, 0.9f);
		Assert.Equal(0.3f * (3f - quarter.distanceToPlayer) / 3f, quarter.GetCurrentCombatMove().strength, 5);
		Fighters.Strike(player, Low);
		Assert.True(fifth.dead && !quarter.dead);
		Assert.Equal(0.125f, quarter.transform.localScale.z);
		Host.SetAxis("Vertical", 1f);
		Host.Run(1.5f);
		Assert.True(quarter.dead, "stepped on");
	}
}
