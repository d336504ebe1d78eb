/*
 * Builds spear-carrying automatons and checks three things: the pavilion elevator fight, an
 * automaton's spear throw and fetch, and the trap walls. Automaton() is internal so the bull arena
 * tests can reuse it as the elevator's prefab. Each case builds its scene, advances time with
 * Host.Run or Host.Step, and then asserts the state reached at that point. Most of the timings
 * below come from the clip lengths set up here, such as the 2 s elevator clips and the 0.5 s and 1
 * s wall clips.
 */
using StandIn;
using UnityEngine;
using Xunit;

// Job 23: automatons (spear throwers) and the maze-pavilion elevator fight.
public class AutomatonTests : Scene
{
	/// <summary>
	/// Bone path from the automaton's root to its right hand. The tests decide whether the spear is
	/// held by comparing its parent with transform.Find(Hand).
	/// </summary>
	const string Hand = "Armature/Pelvis/Column/Clavicle_R/Humerus_R/Radius_R/Metacarpal_R/Spear";

	/// <summary>An automaton (layer 10, its pivot 1 m above its feet, as the player's) with its column and hand bones and a spear prefab (a DamageArea trigger on layer 2).</summary>
	internal static EnemyBasicAI Automaton(Vector3 feet)
	{
		EnemyBasicAI ai = Fighters.Enemy(feet + Vector3.up, 3f, false);
		// Gives the automaton six 1 s combat moves. The throw case expects Move5 to be playing
		// just before the spear leaves the hand.
		Fighters.Moves(ai, 1f, 1f, 1f, 1f, 1f, 1f);
		// An empty array, so move 5 switches no extra objects on.
		ai.combatMoves[5].enableGameObjects = new GameObject[0];
		Fighters.Clips(ai, 1f, "IdleSpear", "WalkSpear", "EnginesAndPistons");
		ai.gameObject.layer = 10;
		Host.SetCollider(ai.GetComponent<BoxCollider>(), Vector3.zero, false);
		Fighters.Bone(ai.transform, "Armature/Pelvis/Column/Chest");
		// The hand sits 0.5 m to the side, 0.3 m down and 0.5 m forward of the pivot. A held spear
		// is parented here.
		Fighters.Bone(ai.transform, Hand).localPosition = new Vector3(0.5f, -0.3f, 0.5f);
		AutomatonIdleBehavior idle = Host.Add<AutomatonIdleBehavior>(ai.gameObject);
		idle.spearPrefab = Fighters.Projectile("Spear", new Vector3(0.3f, 0.3f, 1f));
		AutomatonFoundPlayerBehavior found = Host.Add<AutomatonFoundPlayerBehavior>(ai.gameObject);
		found.attackRange = 1.5f;
		found.attackRangeWithSpear = 2f;
		// The chained assignment sets all four intervals to 1 s.
		found.attackInterval = found.attackIntervalWithSpear = found.throwSpearInterval = found.findSpearInterval = 1f;
		ai.idleScript = idle;
		ai.playerFoundScript = found;
		return ai;
	}

	/// <summary>
	/// A trap wall with OpenUp (0.5 s), Opened (1 s) and CloseDown (0.5 s) clips. The trap-wall
	/// timings below add up from these lengths.
	/// </summary>
	static MazePavilionTrapWall Wall(string name)
	{
		GameObject wall = Make(name);
		Host.AddClips(Host.Add<Animation>(wall), Host.Clip("OpenUp", 0.5f), Host.Clip("Opened", 1f), Host.Clip("CloseDown", 0.5f));
		return Host.Add<MazePavilionTrapWall>(wall);
	}

	[Fact]
	public void ThePavilionRaisesOneAutomatonAfterAnother()
	{
		PlayerController player = Fighters.Player(Vector3.zero);
		GameObject pavilion = Make("Pavilion", new Vector3(0f, 1f, 8f));
		Host.Box(pavilion, Vector3.one * 4f, true);
		AutomatonElevator elevator = Host.Add<AutomatonElevator>(pavilion);
		elevator.elevator = Make("Elevator", new Vector3(3f, 0f, 8f));
		Host.AddClips(Host.Add<Animation>(elevator.elevator), Host.Clip("MoveUp", 2f), Host.Clip("MoveDown", 2f));
		// Pos1 and Pos2 are the same transform, a child of the elevator, so a spawned automaton is
		// carried along while the elevator animates.
		elevator.elevatorPos1 = elevator.elevatorPos2 = Make("Pos1", new Vector3(3f, 1f, 8f), null, elevator.elevator.transform).transform;
		elevator.automatonPrefab = Host.Prefab(Automaton(Vector3.zero).gameObject);
		MazePavilionAutomatonFight fight = Host.Add<MazePavilionAutomatonFight>(pavilion);
		fight.playerBlock = Make("Block");
		fight.disabledObjects = new[] { Make("Door") };
		MazePavilionTrapWall grid = Wall("Grid");
		fight.enabledExtSpikeGrids = new[] { grid.gameObject };
		fight.disabledExtSpikeGrids = new GameObject[0];
		// One step with the player outside the 4 m pavilion box, which is centred at (0, 1, 8).
		// The player is then moved to its centre.
		Host.Step();
		player.transform.position = new Vector3(0f, 1f, 8f);
		// 0.04 s is enough for the first automaton to appear at Pos1, parented and with its AI
		// off. In the same span the grid locks and opens, the door goes off and the block comes
		// on.
		Host.Run(0.04f);
		GameObject first = elevator.automatons[0];
		Assert.True(first.transform.parent == elevator.elevatorPos1 && first.transform.position == new Vector3(3f, 1f, 8f));
		Assert.False(first.GetComponent<EnemyBasicAI>().enabled);
		Assert.True(grid.locked && grid.GetComponent<Animation>().IsPlaying("OpenUp"));
		Assert.False(fight.disabledObjects[0].activeSelf);
		Assert.True(fight.playerBlock.activeSelf);
		// 2.1 s covers the 2 s MoveUp clip. After it the automaton is unparented with its AI
		// running, and the block is lifted.
		Host.Run(2.1f);
		Assert.True(first.transform.parent == null && first.GetComponent<EnemyBasicAI>().enabled);
		Assert.False(fight.playerBlock.activeSelf);
		Object.Destroy(first);
		// Within 0.1 s of the first automaton being destroyed, the block is back and the elevator
		// plays MoveDown.
		Host.Run(0.1f);
		Assert.True(fight.playerBlock.activeSelf && elevator.elevator.GetComponent<Animation>().IsPlaying("MoveDown"));
		// After the 2 s MoveDown, slot 1 holds a second automaton that is carrying its spear in
		// the Hand bone.
		Host.Run(2f);
		GameObject second = elevator.automatons[1];
		Assert.True(second.GetComponent<AutomatonIdleBehavior>().withSpear);
		Assert.True(second.GetComponent<AutomatonIdleBehavior>().spear.transform.parent == second.transform.Find(Hand));
		// A call made while the second automaton is alive leaves one Enemy-tagged object, and the
		// door stays off.
		elevator.AddAutomaton(1, 1, true);
		Assert.Single(GameObject.FindGameObjectsWithTag("Enemy"));
		Assert.False(fight.disabledObjects[0].activeSelf);
		Host.Run(2f);
		Assert.True(second.GetComponent<EnemyBasicAI>().enabled);
		Object.Destroy(second);
		// About 2 s after the second automaton is destroyed, the door is back on and the grid is
		// unlocked.
		Host.Run(2.1f);
		Assert.True(fight.disabledObjects[0].activeSelf && !grid.locked);
		// The player leaves and re-enters. Slot 0 still holds the destroyed first automaton, so it
		// compares equal to null.
		player.transform.position = Vector3.up;
		Host.Step();
		player.transform.position = new Vector3(0f, 1f, 8f);
		Host.Step();
		Assert.True(elevator.automatons[0] == null);
		// Within 2 s the unlocked grid has gone inactive.
		Host.Run(2f);
		Assert.False(grid.gameObject.activeSelf);
	}

	[Fact]
	public void AnAutomatonThrowsItsSpearFetchesItAndStabs()
	{
		PlayerController player = Fighters.Player(Vector3.zero);
		// The wall stands 1 m behind the player, who is at the origin.
		Host.Box(Make("Wall", new Vector3(0f, 1f, -1f)), new Vector3(4f, 3f, 0.4f));
		EnemyBasicAI a = Automaton(new Vector3(0f, 0f, 4.2f));
		// A 180° turn makes the automaton, 4.2 m away, face the player along -z.
		a.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
		AutomatonIdleBehavior idle = a.GetComponent<AutomatonIdleBehavior>();
		idle.withSpear = true;
		// At 1.2 s the throw move, Move5, is playing.
		Host.Run(1.2f);
		Assert.True(a.GetComponent<Animation>().IsPlaying("Move5"));
		// By 2.1 s the spear is loose and kinematic, the automaton no longer holds one, and the
		// player's health reads 9.
		Host.Run(0.9f);
		Assert.True(idle.spear.transform.parent == null && idle.spear.rigidbody.isKinematic && !idle.withSpear);
		Assert.Equal(9f, player.health);
		// Within 3 more seconds the spear is back in the hand, and the automaton is on one of its
		// moves 2 to 4.
		Host.Run(3f);
		Assert.True(idle.withSpear && idle.spear.transform.parent == a.transform.Find(Hand));
		Assert.Contains(a.GetCurrentCombatMove(), new[] { a.combatMoves[2], a.combatMoves[3], a.combatMoves[4] });
	}

	[Fact]
	public void TrapWallsOpenWhileThePlayerStaysAndCloseAfterExit()
	{
		PlayerController player = Fighters.Player(Vector3.zero);
		GameObject trap = Make("Trap", new Vector3(0f, 1f, 8f));
		Host.Box(trap, Vector3.one * 4f, true);
		// The wall starts inactive. The locked one starts active, and the player's visit leaves it
		// that way.
		MazePavilionTrapWall wall = Wall("Wall"), locked = Wall("Locked");
		locked.locked = true;
		wall.gameObject.SetActive(false);
		Host.Add<MazePavilionTrapTrigger>(trap).animateObjects = new[] { new AnimateObject { gameObject = wall.gameObject }, new AnimateObject { gameObject = locked.gameObject } };
		player.transform.position = new Vector3(0f, 1f, 8f);
		// After 1 s in the trap the plain wall is active, and Opened follows the 0.5 s OpenUp.
		Host.Run(1f);
		Assert.True(wall.gameObject.activeSelf && wall.GetComponent<Animation>().IsPlaying("Opened"));
		player.transform.position = Vector3.up;
		// 0.6 s after the player leaves, the wall is closing.
		Host.Run(0.6f);
		Assert.True(wall.GetComponent<Animation>().IsPlaying("CloseDown"));
		// 1.5 s later the closed wall has been deactivated.
		Host.Run(1.5f);
		Assert.False(wall.gameObject.activeSelf);
		Assert.True(locked.gameObject.activeSelf);
	}
}
