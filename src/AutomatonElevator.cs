/*
 * Spawns automaton enemies at one of two elevator mount points and holds each one frozen while the
 * elevator animates, then returns it to physics and AI. Callers use it in a fixed order:
 * AddAutomaton to place and freeze an automaton, an Anim method whose returned clip length they
 * wait on, then StartAutomaton for the same index. The automatons array is public, so callers can
 * watch a slot become null once its automaton is destroyed.
 */
using System;
using UnityEngine;

[Serializable]
public class AutomatonElevator : MonoBehaviour
{
	public GameObject elevator;

	public Transform elevatorPos1;

	public Transform elevatorPos2;

	public GameObject automatonPrefab;

	private bool isElevatorUp;

	public GameObject[] automatons;

	public AutomatonElevator()
	{
		// Three slots, so every index passed to AddAutomaton or StartAutomaton must be 0, 1 or 2,
		// or the array access throws.
		automatons = new GameObject[3];
	}

	public virtual void AddAutomaton(int index, int posIndex, bool withSpear)
	{
		// Only a posIndex of 1 picks elevatorPos1; any other value, such as 0 or 2, picks
		// elevatorPos2.
		Transform spawnPoint = ((posIndex != 1) ? elevatorPos2 : elevatorPos1);
		// A slot that already holds an object is reused rather than instantiated again, so a
		// second call for the same index only reconfigures the existing automaton.
		if (automatons[index] == null)
		{
			automatons[index] = (GameObject)UnityEngine.Object.Instantiate(automatonPrefab, spawnPoint.position, spawnPoint.rotation);
		}
		DisableOutsideRadius disableOutsideRadius = (DisableOutsideRadius)UnityEngine.Object.FindObjectOfType(typeof(DisableOutsideRadius));
		if (disableOutsideRadius != null)
		{
			disableOutsideRadius.Enable();
			disableOutsideRadius.gameObject.SetActive(false);
		}
		// Turning off collisions, physics and gravity and parenting it to the mount point makes it
		// ride the elevator animation; StartAutomaton reverses each of these steps.
		automatons[index].GetComponent<Rigidbody>().detectCollisions = false;
		automatons[index].GetComponent<Rigidbody>().isKinematic = true;
		automatons[index].GetComponent<Rigidbody>().useGravity = false;
		automatons[index].transform.parent = spawnPoint.transform;
		automatons[index].GetComponent<EnemyBasicAI>().enabled = false;
		if (withSpear)
		{
			automatons[index].GetComponent<Animation>().Play("IdleSpear", PlayMode.StopAll);
			automatons[index].GetComponent<AutomatonIdleBehavior>().AddSpear();
		}
		else
		{
			automatons[index].GetComponent<Animation>().Play("Idle", PlayMode.StopAll);
		}
		// The spear flag picks the idle clip and is also stored on the automaton's
		// AutomatonIdleBehavior.
		automatons[index].GetComponent<AutomatonIdleBehavior>().withSpear = withSpear;
		automatons[index].SetActive(true);
	}

	public virtual void StartAutomaton(int index)
	{
		automatons[index].GetComponent<Rigidbody>().detectCollisions = true;
		automatons[index].GetComponent<Rigidbody>().isKinematic = false;
		automatons[index].GetComponent<Rigidbody>().useGravity = true;
		automatons[index].transform.parent = null;
		automatons[index].GetComponent<EnemyBasicAI>().enabled = true;
	}

	public virtual float AnimMoveUp()
	{
		elevator.GetComponent<Animation>().Play("MoveUp", PlayMode.StopAll);
		isElevatorUp = true;
		// The clip length in seconds lets a coroutine wait exactly until the move finishes.
		return elevator.GetComponent<Animation>()["MoveUp"].length;
	}

	public virtual float AnimMoveDown()
	{
		elevator.GetComponent<Animation>().Play("MoveDown", PlayMode.StopAll);
		isElevatorUp = false;
		return elevator.GetComponent<Animation>()["MoveDown"].length;
	}

	public virtual float AnimDrop(int posIndex)
	{
		// This uses the same choice as AddAutomaton: a posIndex of 1 plays Drop1 and any other
		// value plays Drop2.
		string clipName = ((posIndex != 1) ? "Drop2" : "Drop1");
		elevator.GetComponent<Animation>().Play(clipName, PlayMode.StopAll);
		return elevator.GetComponent<Animation>()[clipName].length;
	}
}
