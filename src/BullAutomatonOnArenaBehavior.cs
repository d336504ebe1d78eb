/*
 * Runs a boss cycle that alternates between a bull fight and an automaton round. Start launches
 * WakeUp, which jumps to jumpPosition and then hands control to the bull's chase AI. Each
 * FixedUpdate acts only once the bull is awake, not airborne, and nextTurnTime has passed. In the
 * bull phase it walks or jumps back to jumpPosition, then parks on the elevator and starts the
 * automaton at automatonIndex. In the automaton phase it waits until that slot is null, then frees
 * the bull and advances the index.
 */
using System;
using System.Collections;
using UnityEngine;
[Serializable]
[RequireComponent(typeof(BullAutomatonFoundPlayerBehavior))]
[RequireComponent(typeof(EnemyBasicAI))]
public class BullAutomatonOnArenaBehavior : MonoBehaviour
{
	public Vector3 jumpPosition;
	public float bullInterval;
	public float automatonsInterval;
	public Transform elevatorBullPos;
	public GameObject tetriminos;
	public GameObject tetriminosMock;
	public AutomatonElevator elevatorScript;
	public GameObject playerBlock;
	public GameObject lateralFireL;
	public GameObject lateralFireR;
	private bool jumping;
	/// <summary>
	/// Fixed-time deadline before the next phase change; set from bullInterval or
	/// automatonsInterval.
	/// </summary>
	private float nextTurnTime;
	private bool wakeUp;
	private bool wakingUp;
	private EnemyBasicAI enemyBasicAI;
	private BullAutomatonFoundPlayerBehavior bullBasicAI;
	private bool bullFight;
	/// <summary>
	/// Elevator slot of the current automaton, wrapping back to zero after the last one.
	/// </summary>
	private int automatonIndex;

	public virtual void Awake()
	{
		enemyBasicAI = GetComponent<EnemyBasicAI>();
		bullBasicAI = GetComponent<BullAutomatonFoundPlayerBehavior>();
		// The chase AI stays off until WakeUp's landing has finished.
		bullBasicAI.enabled = false;
	}

	public virtual void Start()
	{
		StartCoroutine(WakeUp());
		nextTurnTime = Time.fixedTime + bullInterval;
	}

	public virtual void FixedUpdate()
	{
		// The jumping flag blocks decisions while a Jump coroutine runs, so a second jump cannot
		// start mid-air.
		if (wakeUp && !jumping && !(nextTurnTime >= Time.fixedTime))
		{
			if (bullFight)
			{
				float distance = Vector3.Distance(transform.position, jumpPosition);
				bullBasicAI.enabled = false;
				if (distance > 1.5f)
				{
					Vector3 direction = jumpPosition - transform.position;
					transform.rotation = Utils.LookAt(transform, jumpPosition, new Vector3(1, 0, 1), Time.fixedDeltaTime * bullBasicAI.walkRotationSpeed);
					enemyBasicAI.Walk();
					lateralFireL.SetActive(true);
					lateralFireR.SetActive(true);
					// A jump is only taken when more than 3 units away and facing within 10
					// degrees of the target. Between 1.5 and 3 units the bull keeps walking.
					if (distance > 3 && !(Mathf.Abs(Utils.AngleBetween(direction, transform.forward, Vector3.up)) > 10)) { StartCoroutine(Jump(jumpPosition)); }
				}
				else
				{
					// Within 1.5 units the bull becomes kinematic and is parented to
					// elevatorBullPos, so it rides the elevator instead of falling under physics.
					playerBlock.SetActive(true);
					lateralFireL.SetActive(true);
					lateralFireR.SetActive(true);
					StartCoroutine(StartElevator());
					tetriminos.SetActive(true);
					tetriminosMock.SetActive(false);
					tetriminos.animation.CrossFade("Rise", 0.5f);
					enemyBasicAI.meshAnimation.CrossFade("Idle", 0.5f);
					rigidbody.isKinematic = true;
					transform.parent = elevatorBullPos;
					transform.localPosition = Vector3.zero;
					bullFight = false;
					tag = "Untagged";
					nextTurnTime = Time.fixedTime + automatonsInterval;
				}
			}
			else
			{
				// The bull phase resumes only when the elevator's slot for the current automaton
				// has become null.
				if (elevatorScript.automatons[automatonIndex] == null)
				{
					bullBasicAI.enabled = true;
					lateralFireL.SetActive(false);
					lateralFireR.SetActive(false);
					elevatorScript.AnimMoveDown();
					tetriminos.animation.CrossFade("Fall", 0.5f);
					rigidbody.isKinematic = false;
					transform.parent = null;
					bullFight = true;
					playerBlock.SetActive(false);
					nextTurnTime = Time.fixedTime + bullInterval;
					StartCoroutine(DelayedActivateTetriminosMock(10));
					// Cyclic advance; with three automatons the index runs 0, 1, 2, 0.
					automatonIndex = automatonIndex + 1 >= elevatorScript.automatons.Length ? 0 : automatonIndex + 1;
					tag = "Enemy";
				}
			}
		}
	}

	private IEnumerator StartElevator()
	{
		elevatorScript.AddAutomaton(automatonIndex, 1, false);
		// Waits for the duration returned by AnimMoveUp, so the automaton starts only after the
		// elevator has risen.
		yield return new WaitForSeconds(elevatorScript.AnimMoveUp());
		elevatorScript.StartAutomaton(automatonIndex);
	}

	private IEnumerator WakeUp()
	{
		if (!wakingUp)
		{
			wakingUp = true;
			yield return StartCoroutine(Jump(jumpPosition));
			yield return new WaitForSeconds(0.5f);
			bullFight = true;
			bullBasicAI.enabled = true;
			wakeUp = true;
		}
	}

	private IEnumerator Jump(Vector3 pos)
	{
		jumping = true;
		tetriminos.SetActive(true);
		tetriminosMock.SetActive(false);
		transform.rotation = Utils.LookAt(transform, pos, new Vector3(1, 0, 1), Time.fixedDeltaTime * enemyBasicAI.rotationSpeed);
		enemyBasicAI.meshAnimation.CrossFade("Jumping", 0.125f);
		// The 0.25 s pause lets the jump wind-up play before the launch velocity is applied.
		yield return new WaitForSeconds(0.25f);
		rigidbody.velocity = Utils.BallisticVel(transform.position, pos, 30, 2.5f);
		yield return new WaitForSeconds(enemyBasicAI.meshAnimation["Jumping"].length);
		enemyBasicAI.meshAnimation.CrossFade("Falling", 0.125f);
		tetriminos.animation.CrossFade("Lower", 0.25f);
		yield return new WaitForSeconds(enemyBasicAI.meshAnimation["Falling"].length);
		// jumping is cleared only after both the Jumping and Falling clip lengths have elapsed.
		jumping = false;
	}

	private IEnumerator DelayedActivateTetriminosMock(float time)
	{
		// After the delay, the player is unparented with its world position kept, and the real
		// tetriminos are swapped back for the mock.
		yield return new WaitForSeconds(time);
		enemyBasicAI.player.transform.SetParent(null, true);
		tetriminosMock.SetActive(true);
		tetriminos.SetActive(false);
	}
}
