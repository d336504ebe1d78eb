/*
 * Checks combat arena waves: spawning on the side away from the player, unlocked wave ranges, gate
 * timing, the end screen and stopping on the player's death. Arena() builds a player that is
 * disabled except for its dead flag, along with the arena, its spawn points and gates. Its waves
 * each hold three copies of one enemy prefab and one potion. The expected captions are the texts
 * for ids 3 and 20 + wave in language 0. maxWaveIndex in PlayerPrefs sets how many waves run
 * before the end screen.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Job 35: combat arena waves.
public class CombatArenaTests : Scene
{
	private PlayerController player;
	private CombatArenaController arena;
	/// <summary>
	/// North and south spawn points, kept so the cases can compare enemy positions with them.
	/// </summary>
	private Transform[] north, south;

	// The player (south of the arena), the arena with its spawn points and gates, and waves of one
	// enemy and one item each, from prefabs kept under an inactive holder.
	private void Arena(int waves)
	{
		I18nTextLoader.SetLanguage(0);
		Host.Add<VirtualJoystick>(Make("VirtualJoystick")).actionButtons = new ActionButton[0];
		GameObject p = Make("Player", new Vector3(0f, 0f, -10f), "Player");
		// The arena reads only the player's dead flag; the player's own frame (combat, moving) stays off.
		player = Host.Add<PlayerController>(p);
		player.enabled = false;
		Animation body = Host.Add<Animation>(Make("Theseus", parent: p.transform));
		// Every clip named here is added at 1 s.
		Host.AddClips(body, "FrontalAttackSword1 FrontalAttackSword2 HorizontalAttackSword1 HorizontalAttackSword2 VerticalAttackSword1 VerticalAttackSword2 Throw FrontalAttackAxe1 FrontalAttackAxe2 HorizontalAttackAxe1 HorizontalAttackAxe2 VerticalAttackAxe1 VerticalAttackAxe2 FrontalAttackSpear1 FrontalAttackSpear2 HorizontalAttackSpear1 HorizontalAttackSpear2 VerticalAttackSpear1 VerticalAttackSpear2 Block BlockHit Hurt IdleDeadEnd1 IdleDeadEnd2 ChangeWeapon"
			.Split(' ').Select(n => Host.Clip(n, 1f)).ToArray());

		GameObject prefabs = Make("Prefabs");
		// The prefabs sit under an inactive holder, so FindGameObjectsWithTag, which returns only
		// active objects, counts only the spawned copies.
		prefabs.SetActive(false);
		EnemyBasicAI enemy = Host.Add<EnemyBasicAI>(Make("Minotaur", tag: "Enemy", parent: prefabs.transform));
		enemy.wayPoints = new Transform[0];
		GameObject potion = Make("Potion", parent: prefabs.transform);

		GameObject go = Make("Arena");
		arena = Host.Add<CombatArenaController>(go);
		GameObject northSide = Make("North", new Vector3(0f, 0f, 10f));
		// The north trigger covers z 5 to 15. A player inside it counts as north, and the player's
		// start at z -10 counts as south.
		Host.Box(northSide, new Vector3(20f, 4f, 10f), true);
		arena.northTrigger = Host.Add<ConfirmCollision>(northSide);
		arena.northPositions = north = new[] { Make("N0", new Vector3(-2f, 0f, 12f)).transform, Make("N1", new Vector3(2f, 0f, 12f)).transform };
		arena.southPositions = south = new[] { Make("S0", new Vector3(-2f, 0f, -12f)).transform, Make("S1", new Vector3(2f, 0f, -12f)).transform };
		arena.midPosition = Make("Mid").transform;
		arena.wayPoints = new[] { Make("W0", new Vector3(5f, 0f, 0f)).transform };
		arena.openNorthGateScript = Host.Add<EnableOrDisable>(go);
		arena.closeNorthGateScript = Host.Add<EnableOrDisable>(go);
		arena.openSouthGateScript = Host.Add<EnableOrDisable>(go);
		arena.closeSouthGateScript = Host.Add<EnableOrDisable>(go);
		arena.waveNameText = Host.Add<GUIText>(go);
		arena.waveTextId = 3;
		arena.lastWave = Host.Add<Text>(Make("LastWave"));
		arena.totalWaves = Host.Add<Text>(Make("TotalWaves"));
		arena.endScreen = Make("EndScreen");
		arena.endScreen.SetActive(false);
		arena.continuePlayingText = Make("ContinuePlaying");
		arena.continuePlayingText.SetActive(false);
		// Wave i is named "W" + i, uses text id 20 + i, and spawns the enemy three times and the
		// potion once.
		arena.waves = Enumerable.Range(0, waves).Select(i => new CombatArenaWave { name = "W" + i, textId = 20 + i, enemies = new[] { enemy.gameObject, enemy.gameObject, enemy.gameObject }, items = new[] { potion } }).ToArray();
	}

	private static GameObject[] Enemies() { return GameObject.FindGameObjectsWithTag("Enemy"); }

	private static void KillAll()
	{
		// Object.Destroy removes an object at the end of the frame, so these enemies are gone
		// after the next step.
		foreach (GameObject e in Enemies()) Object.Destroy(e);
	}

	[Fact]
	public void ClearingTheFirstWaveEndsTheArenaAtTheHighestUnlockedWave()
	{
		Arena(3);
		Host.Step();
		Assert.Equal(0, arena.waveIndex);
		Assert.Equal("Options 1: Pause", arena.waveNameText.text);
		// The player is south: three enemies at the north points, round robin, patrolling the arena's waypoints.
		GameObject[] enemies = Enemies();
		// Positions are compared as z + x. The expected order N0, N1, N0 shows spawn points being
		// reused round robin.
		Assert.Equal(new[] { north[0], north[1], north[0] }.Select(t => t.position.z + t.position.x), enemies.Select(e => e.transform.position.z + e.transform.position.x));
		Assert.All(enemies, e => Assert.True(e.GetComponent<EnemyBasicAI>().patrol && e.GetComponent<EnemyBasicAI>().wayPoints == arena.wayPoints));
		Assert.Equal(arena.midPosition.position, GameObject.Find("Potion(Clone)").transform.position);
		Assert.True(arena.openNorthGateScript.enabled && !arena.closeNorthGateScript.enabled);
		// The north gate opens when the wave starts and closes 10 s later.
		Host.Run(10f);
		Assert.True(!arena.openNorthGateScript.enabled && arena.closeNorthGateScript.enabled);
		Assert.False(arena.endScreen.activeSelf);

		KillAll();
		// With no wave unlocked, clearing wave 1 ends the arena. The end screen then reads 1 of 3
		// and offers to continue.
		Host.Run(1.1f);
		Assert.True(arena.endScreen.activeSelf && arena.continuePlayingText.activeSelf);
		Assert.Equal("1", arena.lastWave.text);
		Assert.Equal("3", arena.totalWaves.text);
		Assert.Equal(0, arena.waveIndex);
	}

	[Fact]
	public void UnlockedWavesSpawnAwayFromThePlayerUpToTheLastWave()
	{
		Arena(3);
		// The arena comes after the unlock points of waves 2 and 1, which the player passes in that order.
		arena.gameObject.SetActive(false);
		// Wave 2 is unlocked first and wave 1 second. maxWaveIndex stays 2, so the later, lower
		// unlock does not reduce it.
		foreach (int n in new[] { 2, 1 })
		{
			GameObject unlock = Make("Unlock", new Vector3(0f, 0f, -20f * n));
			Host.Box(unlock, Vector3.one, true);
			Host.Add<CombatArenaUnlockWave>(unlock).waveNumber = n;
			player.transform.position = unlock.transform.position;
			Host.Step();
		}
		Assert.Equal(2, PlayerPrefs.GetInt("maxWaveIndex"));
		// The player now stands in the north trigger, so every wave spawns south, at z -12.
		player.transform.position = new Vector3(0f, 0f, 10f);
		Host.Step();
		arena.gameObject.SetActive(true);
		for (int wave = 1; wave <= 3; wave++)
		{
			Host.Step();
			Assert.Equal("Options " + wave + ": " + new[] { "Pause", "Inventory", "Main menu" }[wave - 1], arena.waveNameText.text);
			Assert.All(Enemies(), e => Assert.Equal(-12f, e.transform.position.z));
			Assert.False(arena.endScreen.activeSelf);
			KillAll();
			Host.Run(1.1f);
		}
		// After wave 3 there are no more waves to continue with, so only the end screen shows,
		// reading 3.
		Assert.True(arena.endScreen.activeSelf);
		Assert.False(arena.continuePlayingText.activeSelf);
		Assert.Equal("3", arena.lastWave.text);
	}

	[Fact]
	public void AWaveClearedWithinTenSecondsLeavesTheNextWavesGatesOpen()
	{
		Arena(3);
		PlayerPrefs.SetInt("maxWaveIndex", 2);
		Host.Step();
		// Waves 2 and 3 start about 1 s and 2 s in: north again, then south with the player north.
		KillAll();
		Host.Run(1.1f);
		player.transform.position = new Vector3(0f, 0f, 10f);
		KillAll();
		Host.Run(1.1f);
		Assert.Equal(2, arena.waveIndex);
		// Each gate closes ten seconds after the last wave that opened it.
		Host.Run(8.2f);
		Assert.Equal((true, false, true, false), Gates());
		Host.Run(1f);
		Assert.Equal((false, true, true, false), Gates());
		Host.Run(1f);
		Assert.Equal((false, true, false, true), Gates());
	}

	/// <summary>
	/// Gate flags in order: open north, close north, open south, close south.
	/// </summary>
	private (bool, bool, bool, bool) Gates()
	{
		return (arena.openNorthGateScript.enabled, arena.closeNorthGateScript.enabled, arena.openSouthGateScript.enabled, arena.closeSouthGateScript.enabled);
	}

	[Fact]
	public void ThePlayersDeathHidesTheCaptionAndStopsTheWaves()
	{
		Arena(3);
		Host.Step();
		player.dead = true;
		KillAll();
		// With the player dead, the arena shuts down instead of starting wave 2.
		Host.Run(2f);
		Assert.False(arena.waveNameText.enabled || arena.enabled || arena.endScreen.activeSelf);
		Assert.Equal(0, arena.waveIndex);
	}
}
