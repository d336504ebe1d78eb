/*
 * Runs a harpy's fight with the player in two alternating modes, flying and grounded, switched on
 * randomized timers. Until the AI reports it is awake, Update starts WakeUp, which takes off and
 * then marks the harpy awake. After that, unless a transition has set changingMode, Update starts
 * one mode coroutine per frame, chosen by the grounded flag. When changeCombatModeTime has passed,
 * a mode waits on ToGroundMode or ToFlyMode, swaps the hurt clip and schedules the next switch.
 * MoveY only stores a vertical step in the AI's yForce, which JustFly adds when it moves.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
[RequireComponent(typeof(EnemyBasicAI))]
public class HarpyFoundPlayerBehavior : MonoBehaviour
{
	private EnemyBasicAI enemyBasicAI;
	public float attackRange;
	public float attackRangeY;
	public float attackInterval;
	public float secureRange;
	/// <summary>
	/// The two mode intervals are scaled by the AI's randomFactor each time a switch is scheduled.
	/// </summary>
	public float groundCombatModeInterval;
	public float flyCombatModeInterval;
	public float flyYDistance;
	public float flyUpForce;
	public float flyDownForce;
	/// <summary>
	/// flightOverInterval is how long the harpy keeps overflying after reaching horizontal range
	/// without being in vertical range.
	/// </summary>
	public float flightOverInterval;
	public float groundWalkSpeed;
	public GameObject groundCollider;
	private float cooldownTime;
	private float flightOverTime;
	private float combatMoveTime;
	private bool dodgeRight;
	private float dodgeTime;
	private bool grounded;
	private float changeCombatModeTime;
	private bool changingMode;
	public AnimationClip groundedHurtClip;
	private AnimationClip defaultHurtClip;
	
	public virtual void Awake ()
	{
		enemyBasicAI = GetComponent<EnemyBasicAI>();
		defaultHurtClip = enemyBasicAI.hurtClip;
	}

	public virtual void Start ()
	{
		// The first switch, to the ground, comes flyCombatModeInterval scaled by randomFactor
		// after start. For example, 10 × 1.2 gives 12 s.
		changeCombatModeTime = Time.time + flyCombatModeInterval * enemyBasicAI.randomFactor;
	}

	public virtual void Update ()
	{
		if (!enemyBasicAI.wakeUp)
			StartCoroutine(WakeUp());
		else
		{
			// No mode coroutine starts while a landing or takeoff is under way.
			if (grounded && !changingMode)
				StartCoroutine(OnGroundMode());
			else if (!changingMode)
				StartCoroutine(OnFlyMode());
			// The harpy counts as attacking until the end time of the last move.
			enemyBasicAI.attacking = combatMoveTime > Time.time;
		}
	}
	
	IEnumerator OnGroundMode ()
	{
		if (changeCombatModeTime < Time.time)
		{
			// changingMode stops Update from starting more mode coroutines until the takeoff has
			// finished.
			changingMode = true;
			yield return StartCoroutine(ToFlyMode());
			enemyBasicAI.hurtClip = defaultHurtClip;
			changeCombatModeTime = Time.time + flyCombatModeInterval * enemyBasicAI.randomFactor;
			changingMode = false;
		}
		else
		{
			transform.rotation = Utils.LookAt(transform, enemyBasicAI.player.transform.position, new Vector3(1, 0, 1), Time.deltaTime * enemyBasicAI.rotationSpeed);
			if (combatMoveTime < Time.time)
			{
				if (enemyBasicAI.distanceToPlayer <= attackRange)
				{
					// Integer Random.Range excludes the upper bound, so grounded attacks use moves
					// 1 to Length-1. Move 0 is the attack used in flight.
					combatMoveTime = enemyBasicAI.Attack(UnityEngine.Random.Range(1, enemyBasicAI.combatMoves.Length));
					cooldownTime = combatMoveTime + attackInterval * enemyBasicAI.randomFactor;
				}
				else if (cooldownTime > Time.time || enemyBasicAI.player.GetAttackStrenght() >= 1)
				{
					// The harpy holds position within 80 to 120 percent of secureRange. For
					// example, a secureRange of 4 gives a band from 3.2 to 4.8.
					if (!Utils.IsBetween(enemyBasicAI.distanceToPlayer, 0.8f * secureRange, 1.2f * secureRange))
					{
						if (enemyBasicAI.distanceToPlayer > secureRange) // follow the player
							GroundWalk(1);
						else {
							// Backs away only if the ray behind returns more than 0.5 (nothing
							// within 0.5 units).
							if (enemyBasicAI.CheckDistance(collider.bounds.center, -transform.forward, .75f) > 0.5f)
								GroundWalk(-1);
							else
								enemyBasicAI.meshAnimation.CrossFade("IdleGround", 0.5f);
						}					
					}
					else
						enemyBasicAI.meshAnimation.CrossFade("IdleGround", 0.5f);
				}
				else // move around
				{
					// Turns by -5 degrees times the CheckLateralCollision result each frame, then
					// keeps walking forward.
					transform.rotation = transform.rotation * Quaternion.Euler(0, -5 * enemyBasicAI.CheckLateralCollision(), 0);
					GroundWalk(1);
				}
			}
		}
	}
	
	IEnumerator OnFlyMode ()
	{
		if (changeCombatModeTime < Time.time)
		{
			changingMode = true;
			// The mode and hurt clip switch only after the landing coroutine has finished.
			yield return StartCoroutine(ToGroundMode());
			enemyBasicAI.hurtClip = groundedHurtClip;
			changeCombatModeTime = Time.time + groundCombatModeInterval * enemyBasicAI.randomFactor;
			changingMode = false;
		}
		else
		{
			var lateralCollision = 0;
			// This value is positive when the harpy is above the player.
			var yDistanceToPlayer = transform.position.y - enemyBasicAI.player.transform.position.y;
			if (combatMoveTime > Time.time)
			{
				// While a move is running, the harpy holds flyYDistance above the player and keeps
				// flying forward.
				MoveY(flyYDistance - yDistanceToPlayer);
				JustFly(1);
			}
			else if (cooldownTime > Time.time || flightOverTime > Time.time)
			{
				// During cooldown, MoveY receives the fixed value 1 + flyYDistance instead of the
				// height gap to the player, so it pushes steadily upward. During an overflight it
				// keeps the height relative to the player.
				lateralCollision = enemyBasicAI.CheckLateralCollision();
				if (flightOverTime > Time.time)
					MoveY(flyYDistance - yDistanceToPlayer);
				else
					MoveY(1 + flyYDistance);
				transform.rotation = transform.rotation * Quaternion.Euler(0, -15 * lateralCollision, 0);
				enemyBasicAI.Walk(1.5f);
			}
			else if (enemyBasicAI.player.GetAttackStrenght() >= 1 && Utils.IsBetween(enemyBasicAI.distanceToPlayer, 0.8f * secureRange, 1.2f * secureRange))
			{
				lateralCollision = enemyBasicAI.CheckLateralCollision();
				// The harpy circles at secure range while the player attacks. Unlike the other
				// branches, it does not walk forward here.
				transform.rotation = Utils.LookAt(transform, enemyBasicAI.player.transform.position, new Vector3(1, 0, 1), 1 * Time.fixedDeltaTime * enemyBasicAI.rotationSpeed);
				transform.rotation = transform.rotation * Quaternion.Euler(0, -15 * lateralCollision, 0);
			}
			else if (enemyBasicAI.distanceToPlayer <= attackRange)
			{
				MoveY(flyYDistance - yDistanceToPlayer);
				// The harpy attacks only when it is also within attackRangeY vertically. Otherwise
				// it overflies for flightOverInterval.
				if (Mathf.Abs(yDistanceToPlayer) <= attackRangeY)
				{
					combatMoveTime = enemyBasicAI.Attack(0);
					cooldownTime = combatMoveTime + attackInterval * enemyBasicAI.randomFactor;
					JustFly(1.5f);
				}
				else
				{
					flightOverTime = Time.time + flightOverInterval;
					enemyBasicAI.Walk(1.5f);
				}
			}
			else
			{
				lateralCollision = enemyBasicAI.CheckLateralCollision();
				MoveY(flyYDistance - yDistanceToPlayer);
				transform.rotation = Utils.LookAt(transform, enemyBasicAI.player.transform.position, new Vector3(1, 0, 1), 1 * Time.fixedDeltaTime * enemyBasicAI.rotationSpeed);
				transform.rotation = transform.rotation * Quaternion.Euler(0, -15 * lateralCollision, 0);
				enemyBasicAI.Walk(1.5f);
			}
		}
	}
	
	IEnumerator ToGroundMode()
	{
		// Gravity and the ground collider switch on before the landing clip. grounded becomes true
		// only after the full clip length.
		groundCollider.SetActive(true);
		rigidbody.useGravity = true;
		enemyBasicAI.meshAnimation.CrossFade("ToGround", 0.25f);
		yield return new WaitForSeconds(enemyBasicAI.meshAnimation["ToGround"].length);
		grounded = true;
	}

	IEnumerator ToFlyMode()
	{
		// The upward yForce is set once at the start. The ground collider stays active until the
		// takeoff clip ends.
		rigidbody.useGravity = false;
		enemyBasicAI.meshAnimation.CrossFade("ToFly", 0.25f);
		MoveY(1 + flyYDistance);
		yield return new WaitForSeconds(enemyBasicAI.meshAnimation["ToFly"].length);
		groundCollider.SetActive(false);
		grounded = false;
	}
	
	IEnumerator WakeUp()
	{
		// The Enemy tag is applied as soon as waking begins, before the takeoff completes.
		tag = "Enemy";
		yield return StartCoroutine(ToFlyMode());
		enemyBasicAI.wakeUp = true;
	}

	private void JustFly (float speed)
	{
		// The forward step is walkSpeed times the fixed step times speed, and yForce is added as a
		// raw vertical offset. Because of CompleteOthers, Flight1 starts only after the other
		// clips finish.
		rigidbody.MovePosition(transform.position + transform.forward * enemyBasicAI.walkSpeed * Time.fixedDeltaTime * speed + Vector3.up * enemyBasicAI.yForce);
		enemyBasicAI.meshAnimation.PlayQueued("Flight1",QueueMode.CompleteOthers);
    }
	
	private void MoveY (float distance)
	{
		// The sign picks the force: zero or below uses flyDownForce. For example, distance 2 ×
		// 0.02 × flyUpForce 5 gives a yForce of 0.2.
		enemyBasicAI.yForce = distance * Time.fixedDeltaTime * (distance <= 0 ? flyDownForce : flyUpForce);
	}
	
	private void GroundWalk (float speed)
	{
		// A negative speed walks backward and also plays the Walk clip in reverse.
		rigidbody.MovePosition(transform.position + transform.forward * groundWalkSpeed * Time.deltaTime * speed);
		enemyBasicAI.meshAnimation["Walk"].speed = speed;
		enemyBasicAI.meshAnimation.CrossFade("Walk", 0.5f);
	}
}
