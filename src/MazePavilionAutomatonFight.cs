/*
 * Runs a two-wave automaton fight that starts when the player enters this trigger. Begin shuts the
 * area with spike grids and starts Phase1, which raises the first automaton. FixedUpdate then
 * moves on to Phase2, and after that to End, once the current automaton's slot in the elevator's
 * array compares equal to null. The coroutines and FixedUpdate share phase and phaseSetup, and
 * phaseSetup stays true while a coroutine is between its steps.
 */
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
	/// Holds 0 before the fight, 1 or 2 during a wave, and -1 after End. Only 0 lets OnTriggerEnter
	/// start the fight, so it runs once.
	/// </summary>
	private int phase;

	private bool phaseSetup;

	public virtual void Awake()
	{
		elevatorScript = GetComponent<AutomatonElevator>();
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
		// The player block is active exactly while a phase coroutine is between its first and last
		// step.
		playerBlock.SetActive(phaseSetup);
		if (!phaseSetup)
		{
			// A destroyed Unity object compares equal to null, so this fires once the first
			// automaton has been destroyed.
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
		int objectIndex = 0;
		while (objectIndex < disabledObjects.Length)
		{
			disabledObjects[objectIndex].SetActive(false);
			objectIndex++;
		}
		int enabledGridIndex = 0;
		while (enabledGridIndex < enabledExtSpikeGrids.Length)
		{
			// Each grid is activated, then locked so OnExit and CloseDown cannot close it, then
			// opened through OnStay.
			enabledExtSpikeGrids[enabledGridIndex].gameObject.SetActive(true);
			enabledExtSpikeGrids[enabledGridIndex].GetComponent<MazePavilionTrapWall>().locked = true;
			enabledExtSpikeGrids[enabledGridIndex].GetComponent<MazePavilionTrapWall>().OnStay();
			enabledGridIndex++;
		}
		int disabledGridIndex = 0;
		while (disabledGridIndex < disabledExtSpikeGrids.Length)
		{
			// The grid is unlocked before OnExit because OnExit does nothing on a locked wall.
			disabledExtSpikeGrids[disabledGridIndex].GetComponent<MazePavilionTrapWall>().locked = false;
			disabledExtSpikeGrids[disabledGridIndex].GetComponent<MazePavilionTrapWall>().OnExit();
			disabledGridIndex++;
		}
		StartCoroutine(Phase1());
	}

	private IEnumerator Phase1()
	{
		// Both flags are set before the first yield, so the next FixedUpdate cannot start a second
		// coroutine.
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
		// The elevator is lowered and the code waits for it before the second, spear-carrying
		// automaton is placed at mount point 1.
		yield return new WaitForSeconds(elevatorScript.AnimMoveDown());
		elevatorScript.AddAutomaton(1, 1, true);
		yield return new WaitForSeconds(elevatorScript.AnimMoveUp());
		elevatorScript.StartAutomaton(1);
		phaseSetup = false;
	}

	private IEnumerator End()
	{
		phaseSetup = true;
		// -1 matches neither FixedUpdate branch nor the start check in OnTriggerEnter, so the
		// fight stays finished.
		phase = -1;
		yield return new WaitForSeconds(elevatorScript.AnimMoveDown());
		for (int i = 0; i < disabledObjects.Length; i++)
		{
			disabledObjects[i].SetActive(true);
		}
		for (int i = 0; i < enabledExtSpikeGrids.Length; i++)
		{
			// Once unlocked, OnExit lets each grid close after its delay and then deactivate
			// itself.
			enabledExtSpikeGrids[i].GetComponent<MazePavilionTrapWall>().locked = false;
			enabledExtSpikeGrids[i].GetComponent<MazePavilionTrapWall>().OnExit();
		}
		phaseSetup = false;
	}
}
