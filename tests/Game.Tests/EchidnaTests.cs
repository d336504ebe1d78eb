/*
 * Sets up an echidna facing a player at the origin and runs the scene in timed steps. The tests
 * check its choice between the bow volley and melee, how its halberd and arrows are reparented
 * during a volley, and the timing of its block and attack cooldowns. Echidna builds the bone paths
 * the behaviour looks up, with Fighters.Bone creating any missing levels as blank objects.
 */
using StandIn;
using UnityEngine;
using Xunit;

// Job 29: the echidna melees and blocks near the player, and shoots a volley of three arrows at a distant one.
public class EchidnaTests : Scene
{
	/// <summary>An echidna facing the player at origin from z, with its bones, halberd in the right hand, bow on its back,
	/// moves 0-3 of 1 s and the volley (move 4, strength 2) of 6.25 s, and an arrow prefab.</summary>
	static EnemyBasicAI Echidna(float z, out EchidnaFoundPlayerBehavior found)
	{
		EnemyBasicAI ai = Fighters.Enemy(new Vector3(0f, 0f, z), 3f, false);
		// A 180° yaw turns it from +z to face the player at the origin.
		ai.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
		ai.visionRange = 15f;
		// Five moves: 0–3 last 1 s each, and move 4, the volley, lasts 6.25 s.
		Fighters.Moves(ai, 1f, 1f, 1f, 1f, 6.25f);
		ai.combatMoves[4].strength = 2f;
		ai.playerFoundScript = found = Host.Add<EchidnaFoundPlayerBehavior>(ai.gameObject);
		found.attackRange = 1f;
		// The player is 10 m away in the first two tests, beyond shootMinRange 6 and inside
		// visionRange 15, which selects the volley.
		found.shootMinRange = 6f;
		found.attackInterval = found.blockInterval = 1f;
		Fighters.Bone(ai.transform, "Armature/BowPos/Bow/Armature/Bow_0/String");
		found.bow = Fighters.Bone(ai.transform, "Armature/BowPos/Bow");
		found.bow.parent.localPosition = new Vector3(0f, 1.5f, -0.3f);
		// The left-hand item bone sits 0.4 m toward the player; the three arrows are parented
		// under it before they are shot.
		Fighters.Bone(ai.transform, "Armature/Column/Thorax/UpArm_L/LoArm_L/Hand_L/Item_L").position = new Vector3(-0.4f, 1.2f, z - 0.4f);
		found.halberd = Fighters.Bone(Fighters.Bone(ai.transform, "Armature/Column/Thorax/UpArm_R/LoArm_R/Hand_R/Item_R"), "Halberd");
		GameObject arrow = Host.Create("Arrow", null, "DamageArea");
		Host.Add<DamageArea>(arrow);
		Host.Add<Rigidbody>(Host.Add<ApplyBallistics>(arrow).gameObject);
		Host.Box(arrow, new Vector3(0.1f, 0.1f, 0.8f), true);
		found.arrowPrefab = Host.Prefab(arrow);
		return ai;
	}

	[Fact]
	public void AtTenMetresTheEchidnaPutsItsHalberdAsideAndShootsThreeArrowsAtThePlayer()
	{
		PlayerController player = Fighters.Player(Vector3.zero);
		EnemyBasicAI ai = Echidna(10f, out EchidnaFoundPlayerBehavior found);
		Transform hand = ai.transform.Find("Armature/Column/Thorax/UpArm_L/LoArm_L/Hand_L/Item_L");
		// At 1.5 s the volley is playing, the halberd is detached to the scene root, and the
		// arrows hang from the hand.
		Host.Run(1.5f);
		Assert.True(ai.meshAnimation.IsPlaying("Move4") && ai.attacking);
		Assert.Null(found.halberd.parent);
		Assert.Equal(270f, found.halberd.eulerAngles.x, 2f);
		Transform[] arrows = { hand.GetChild(0), hand.GetChild(1), hand.GetChild(2) };
		// By 4 s all three arrows have left the hand, are flying, and carry the volley's strength
		// 2.
		Host.Run(2.5f);
		foreach (Transform a in arrows)
		{
			Assert.Null(a.parent);
			Assert.True(a.GetComponent<Rigidbody>().velocity != Vector3.zero && a.GetComponent<ApplyBallistics>().flying);
			Assert.Equal(2f, a.GetComponent<DamageArea>().attackStrength);
		}
		// By 6 s the 6.25 s volley is over and the halberd is back in the right hand.
		Host.Run(2f);
		Assert.Equal(ai.transform.Find("Armature/Column/Thorax/UpArm_R/LoArm_R/Hand_R/Item_R"), found.halberd.parent);
		Assert.True(player.health < 10f, "an arrow struck the player");
	}

	[Fact]
	public void TheNextVolleyReusesTheSameThreeArrows()
	{
		Fighters.Player(Vector3.zero);
		EnemyBasicAI ai = Echidna(10f, out _);
		Transform hand = ai.transform.Find("Armature/Column/Thorax/UpArm_L/LoArm_L/Hand_L/Item_L");
		Host.Run(1.5f);
		Transform[] first = { hand.GetChild(0), hand.GetChild(1), hand.GetChild(2) };
		// After 8.5 s a later volley has run, and the hand still holds exactly the first three
		// arrow objects.
		Host.Run(7f);
		Assert.Equal(first, new[] { hand.GetChild(0), hand.GetChild(1), hand.GetChild(2) });
		Assert.Equal(3, hand.childCount);
	}

	[Fact]
	public void ItBlocksAStrikeAndTakesTheNextDuringItsBlockCooldown()
	{
		PlayerController player = Fighters.Player(Vector3.zero);
		EnemyBasicAI ai = Echidna(1.5f, out _);
		// With walkSpeed 0 it stays at 1.5 m, so only the block logic decides the outcome.
		ai.walkSpeed = 0f;
		Host.Run(1.5f);
		Fighters.Strike(player);
		Assert.True(ai.blocking && !ai.attacking && ai.meshAnimation.IsPlaying("Move3"));
		Assert.Equal(3f, ai.health);
		Host.Run(1f);
		// This strike lands 1 s after the block and drops health from 3 to 2.
		Fighters.Strike(player);
		Assert.Equal(2f, ai.health);
	}

	[Fact]
	public void AfterAMeleeMoveItWaitsItsAttackIntervalBeforeTheNext()
	{
		Fighters.Player(Vector3.zero);
		EnemyBasicAI ai = Echidna(1f, out _);
		ai.walkSpeed = 0f;
		Host.Run(0.5f);
		Assert.True(ai.attacking);
		// At 1.5 s the 1 s move has ended and it idles. At 2.5 s its 1 s attackInterval has passed
		// and it attacks again.
		Host.Run(1f);
		Assert.True(!ai.attacking && ai.meshAnimation.IsPlaying("Idle"));
		Host.Run(1f);
		Assert.True(ai.attacking);
	}
}
