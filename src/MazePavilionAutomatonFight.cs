using System;
using System.Collections;
using UnityEngine;

[Serializable]
[RequireComponent(typeof(AutomatonElevator))]
public class MazePavilionAutomatonFight : MonoBehaviour
{
	public GameObject[] disabledObjects;

	public GameObject[] enabledExtSpikeGrids;

	public GameObject[] disabledExtSpikeGrids;

	public GameObject playerBlock;

	private AutomatonElevator elevatorScript;

	/// <summary>
	/// Phase 0 waits for the player, 1 and 2 are the two fights, and -1 means finished, which also
	/// stops the trigger from restarting it.
	/// </summary>
	private int phase;

	/// <summary>
	/// True while a phase coroutine is running; FixedUpdate skips phase checks then, so a phase
	/// can't be started twice before its first yield ends.
	/// </summary>
	private bool phaseSetup;

	public virtual void Awake()
	{
		elevatorScript = (AutomatonElevator)GetComponent(typeof(AutomatonElevator));
		playerBlock.SetActive(false);
	}

	public virtual void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("Player") && phase == 0)
		{
			Begin();
		}
	}

	public virtual void FixedUpdate()
	{
		// The player blocker is active only during elevator transitions.
		playerBlock.SetActive(phaseSetup);
		if (!phaseSetup)
		{
			// A destroyed automaton compares equal to null under Unity's equality, which is how
			// the death of each enemy advances the fight.
			if (phase == 1 && elevatorScript.automatons[0] == null)
			{
				StartCoroutine(Phase2());
			}
			else if (phase == 2 && elevatorScript.automatons[1] == null)
			{
				StartCoroutine(End());
			}
		}
	}

	private void Begin()
	{
		int num = 0;
		while (num < disabledObjects.Length)
		{
			disabledObjects[num].SetActive(false);
			num++;
		}
		int num2 = 0;
		while (num2 < enabledExtSpikeGrids.Length)
		{
			enabledExtSpikeGrids[num2].gameObject.SetActive(true);
			((MazePavilionTrapWall)enabledExtSpikeGrids[num2].GetComponent(typeof(MazePavilionTrapWall))).locked = true;
			((MazePavilionTrapWall)enabledExtSpikeGrids[num2].GetComponent(typeof(MazePavilionTrapWall))).OnStay();
			num2++;
		}
		int num3 = 0;
		while (num3 < disabledExtSpikeGrids.Length)
		{
			((MazePavilionTrapWall)disabledExtSpikeGrids[num3].GetComponent(typeof(MazePavilionTrapWall))).locked = false;
			((MazePavilionTrapWall)disabledExtSpikeGrids[num3].GetComponent(typeof(MazePavilionTrapWall))).OnExit();
			num3++;
		}
		StartCoroutine(Phase1());
	}

	private IEnumerator Phase1()
	{
		phaseSetup = true;
		phase = 1;
		elevatorScript.AddAutomaton(0, 1, false);
		yield return new WaitForSeconds(elevatorScript.AnimMoveUp());
		elevatorScript.StartAutomaton(0);
		phaseSetup = false;
	}

	private IEnumerator Phase2()
	{
		phaseSetup = true;
		phase = 2;
		// The elevator has to come down before the second automaton is added at its position,
		// otherwise it would spawn while the platform is still raised.
		yield return new WaitForSeconds(elevatorScript.AnimMoveDown());
		elevatorScript.AddAutomaton(1, 1, true);
		yield return new WaitForSeconds(elevatorScript.AnimMoveUp());
		elevatorScript.StartAutomaton(1);
		phaseSetup = false;
	}

	private IEnumerator End()
	{
		phaseSetup = true;
		phase = -1;
		// phase -1 matches neither FixedUpdate branch, so after End nothing further is triggered.
		yield return new WaitForSeconds(elevatorScript.AnimMoveDown());
		for (int i = 0; i < disabledObjects.Length; i++)
		{
			disabledObjects[i].SetActive(true);
		}
		for (int i = 0; i < enabledExtSpikeGrids.Length; i++)
		{
			((MazePavilionTrapWall)enabledExtSpikeGrids[i].GetComponent(typeof(MazePavilionTrapWall))).locked = false;
			((MazePavilionTrapWall)enabledExtSpikeGrids[i].GetComponent(typeof(MazePavilionTrapWall))).OnExit();
		}
		phaseSetup = false;
	}
}
