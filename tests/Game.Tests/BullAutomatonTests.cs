/*
 * Builds a bull-automaton boss and checks its arena cycle and its charge. In the arena the bull
 * jumps onto an elevator while an automaton (from AutomatonTests.Automaton) fights below. When
 * that automaton is destroyed, the bull returns to the ground and the tetriminos fall. The charge
 * case checks the Snort, attack and Brake clips in order, along with the bull's overshoot past the
 * player.
 */
using StandIn;
using UnityEngine;
using Xunit;

// Job 24: the bull-automaton arena boss.
public class BullAutomatonTests : Scene
{
	/// <summary>
	/// The bull's pivot is at its feet, with one 1 s move and runSpeed 8. Its found-player
	/// behaviour has attack range 6, turn range 0.5 and a 5 s snort interval.
	/// </summary>
	static EnemyBasicAI Bull(Vector3 feet)
	{
		EnemyBasicAI bull = Fighters.Enemy(feet, 10f, false);
		Fighters.Moves(bull, 1f);
		Fighters.Clips(bull, 1f, "Brake", "Snort", "Jumping", "Falling");
		bull.runSpeed = 8f;
		BullAutomatonFoundPlayerBehavior found = Host.Add<BullAutomatonFoundPlayerBehavior>(bull.gameObject);
		found.attackRange = 6f;
		found.turnRange = 0.5f;
		found.walkRotationSpeed = 2f;
		found.snortInterval = 5f;
		return bull;
	}

	/// <summary>
	/// A named object whose Animation holds one 1 s clip per name given.
	/// </summary>
	static GameObject Animated(string name, params string[] clips)
	{
		GameObject go = Make(name);
		Animation anim = Host.Add<Animation>(go);
		foreach (string c in clips) Host.AddClips(anim, Host.Clip(c, 1f));
		return go;
	}

	[Fact]
	public void TheBullRidesTheElevatorWhileAnAutomatonFights()
	{
		PlayerController player = Fighters.Player(Vector3.zero);
		EnemyBasicAI bull = Bull(new Vector3(0f, 0f, 16f));
		bull.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
		BullAutomatonOnArenaBehavior arena = Host.Add<BullAutomatonOnArenaBehavior>(bull.gameObject);
		// jumpPosition lies between the bull at z 16 and the player at the origin. The elevator
		// seat is at height 2, z 14.
		arena.jumpPosition = new Vector3(0f, 0f, 10f);
		arena.bullInterval = 3f;
		arena.automatonsInterval = 1f;
		arena.elevatorBullPos = Make("BullPos", new Vector3(0f, 2f, 14f)).transform;
		arena.tetriminos = Animated("Tetriminos", "Rise", "Fall", "Lower");
		arena.tetriminosMock = Make("Mock");
		arena.lateralFireL = Make("FireL");
		arena.lateralFireR = Make("FireR");
		arena.playerBlock = Make("Block");
		AutomatonElevator elevator = arena.elevatorScript = Host.Add<AutomatonElevator>(Make("Arena"));
		elevator.elevator = Animated("Elevator", "MoveUp", "MoveDown");
		elevator.elevatorPos1 = Make("Pos1", new Vector3(4f, 1f, 10f)).transform;
		elevator.automatonPrefab = Host.Prefab(AutomatonTests.Automaton(Vector3.zero).gameObject);
		BullAutomatonFoundPlayerBehavior found = bull.GetComponent<BullAutomatonFoundPlayerBehavior>();
		// At 2.9 s, under the 3 s bullInterval, the bull is still chasing on foot and the mock
		// tetriminos are off.
		Host.Run(2.9f);
		Assert.True(found.enabled && !arena.tetriminosMock.activeSelf);
		// Steps until the bull drops its Enemy tag. The 1000-step cap keeps the case from hanging
		// if that never happens.
		for (int i = 0; i < 1000 && bull.tag == "Enemy"; i++) Host.Step();
		// Untagged, the bull rides the elevator seat with its chase behaviour off. An automaton
		// has been spawned with its AI disabled.
		Assert.True(bull.transform.parent == arena.elevatorBullPos && !found.enabled);
		GameObject automaton = elevator.automatons[0];
		Assert.False(automaton.GetComponent<EnemyBasicAI>().enabled);
		Assert.True(arena.lateralFireL.activeSelf && arena.playerBlock.activeSelf && arena.tetriminos.animation.IsPlaying("Rise"));
		// 1.1 s later, matching automatonsInterval 1, the automaton's AI is on.
		Host.Run(1.1f);
		Assert.True(automaton.GetComponent<EnemyBasicAI>().enabled);
		Object.Destroy(automaton);
		// 0.1 s after the automaton is destroyed, the bull is tagged and chasing again. Fires and
		// block are off, and the elevator and tetriminos head down.
		Host.Run(0.1f);
		Assert.True(bull.tag == "Enemy" && found.enabled && bull.transform.parent == null);
		Assert.False(arena.lateralFireL.activeSelf || arena.lateralFireR.activeSelf || arena.playerBlock.activeSelf);
		Assert.True(elevator.elevator.animation.IsPlaying("MoveDown") && arena.tetriminos.animation.IsPlaying("Fall"));
		// Within 10 s the animated tetriminos are swapped for the mock.
		Host.Run(10f);
		Assert.True(arena.tetriminosMock.activeSelf && !arena.tetriminos.activeSelf);
		// A second cycle fills slot 1 and seats the bull again.
		for (int i = 0; i < 1000 && bull.tag == "Enemy"; i++) Host.Step();
		Assert.True(elevator.automatons[1] != null && bull.transform.parent == arena.elevatorBullPos);
	}

	[Fact]
	public void TheBullSnortsChargesThroughAndBrakes()
	{
		PlayerController player = Fighters.Player(Vector3.zero);
		EnemyBasicAI bull = Bull(new Vector3(0f, 0f, 5f));
		// Attack range 3 with the player 5 m away, so the bull first has to close in.
		bull.GetComponent<BullAutomatonFoundPlayerBehavior>().attackRange = 3f;
		bull.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
		Animation anim = bull.GetComponent<Animation>();
		Host.Step();
		// It snorts on the first step.
		Assert.True(anim.IsPlaying("Snort"));
		Host.Run(1.5f);
		// At 1.5 s it is attacking with Move0.
		Assert.True(bull.attacking && anim.IsPlaying("Move0"));
		Host.Run(1f);
		// At 2.5 s it brakes beyond z -2, having charged past the player at the origin and hurt
		// them.
		Assert.True(anim.IsPlaying("Brake") && bull.transform.position.z < -2f && player.health < 10f);
	}
}
