/*
 * Drives an EnemyBasicAI in melee combat against the player, and does nothing while it is jumping.
 * At zero health it blocks, forgets the player, sets vision range to zero and enables an optional
 * object. Otherwise, while combatMoveTime lies ahead, the current move continues. When it has
 * passed, a new action is chosen in a fixed priority: turn in place during cooldown, charge when
 * far and facing the player, melee when near, block when the player attacks, back off, or walk
 * forward while steering away from side collisions. All intervals are divided by
 * MinotaurusVelocityMultiplier.multiplier.
 */
using UnityEngine;

[RequireComponent(typeof(EnemyBasicAI))]
[System.Serializable]
public class MinotaurusFoundPlayerStage1Behavior : MonoBehaviour {
	private EnemyBasicAI enemyBasicAI;
	public float attackRange;
	public float attackInterval;
	public float blockInterval;
	public float walkRotationSpeed;
	public float runInterval;
	private float combatMoveTime;
	private float cooldownTime;
	private float blockingTime;
	private float brakingTime;
	private float brakeLength;
	private bool running;
	private float runDelayTime;

	public float minHealth;
	public MonoBehaviour walkVibration;
	public MonoBehaviour runVibration;
	public GameObject enableIfHealthCritical;
	public AudioClip[] landAudioClips;

	public MinotaurusFoundPlayerStage1Behavior() {
	}

	public virtual void Awake() {
		enemyBasicAI = GetComponent<EnemyBasicAI>();
	}

	public virtual void Update() {
		if (enemyBasicAI.health == 0) {
			enemyBasicAI.blocking = true;
			enemyBasicAI.ClearPlayerInfo();
			enemyBasicAI.visionRange = 0;
			if (enableIfHealthCritical != null && !enableIfHealthCritical.activeSelf)
				enableIfHealthCritical.SetActive(true);
		}
		else if (!enemyBasicAI.jumping) {
			Vector3 direction;
			if(combatMoveTime >= Time.time) {
				// During a charge, forward movement at runSpeed continues only while CheckDistance
				// reports more than 1 unit clear ahead. If it doesn't, movement stops, but
				// combatMoveTime still keeps the AI in this branch until the move ends.
				if (running && enemyBasicAI.CheckDistance(collider.bounds.center, transform.forward, 1.25f) > 1) {
					rigidbody.MovePosition(transform.position + transform.forward * enemyBasicAI.runSpeed * Time.deltaTime);
					enemyBasicAI.runAudioClipsTime = enemyBasicAI.PlayRandomClip(enemyBasicAI.runAudioClips, enemyBasicAI.runAudioClipsTime, enemyBasicAI.runAudioClipsInterval);
				}
				else {
					runVibration.enabled = false;
					walkVibration.enabled = false;
				}
			}
			else if(brakingTime >= Time.time) {
				rigidbody.MovePosition(transform.position + Vector3.Lerp(Vector3.zero, transform.forward * enemyBasicAI.runSpeed * Time.deltaTime, (brakingTime - Time.time) / brakeLength));
			}
			else {
				direction = enemyBasicAI.player.transform.position - transform.position;
				float angle = Utils.AngleBetween(transform.forward, direction, Vector3.up);
				transform.rotation = Utils.LookAt(transform, enemyBasicAI.player.transform.position, new Vector3(1, 0, 1), Time.deltaTime * (!running ? walkRotationSpeed : enemyBasicAI.rotationSpeed));
				running = false;
				runVibration.enabled = false;
				walkVibration.enabled = false;
				// During cooldown the AI only turns to face the player. It uses a turn clip when
				// the angle is 15 degrees or more to either side, and Idle otherwise.
				if (cooldownTime > Time.time) {
					if(angle <= -15 && enemyBasicAI.turnLeftClip != null) enemyBasicAI.meshAnimation.CrossFade(enemyBasicAI.turnLeftClip.name);
					else if(angle >= 15 && enemyBasicAI.turnRightClip != null) enemyBasicAI.meshAnimation.CrossFade(enemyBasicAI.turnRightClip.name);
					else enemyBasicAI.meshAnimation.CrossFade("Idle");
				}
				else if (runDelayTime < Time.time && enemyBasicAI.distanceToPlayer > attackRange && Mathf.Abs (angle) <= 15) {
					combatMoveTime = enemyBasicAI.Attack(3);
					runDelayTime = combatMoveTime + runInterval / MinotaurusVelocityMultiplier.multiplier;
					runVibration.enabled = true;
					running = true;
					cooldownTime = combatMoveTime + attackInterval / MinotaurusVelocityMultiplier.multiplier;
				}
				else if(enemyBasicAI.distanceToPlayer <= attackRange && Mathf.Abs(angle) <= 30) {
					// Random.Range on ints excludes the upper bound, so this picks attack 0, 1 or
					// 2.
					combatMoveTime = enemyBasicAI.Attack(Random.Range(0, 3));
					cooldownTime = combatMoveTime + attackInterval / MinotaurusVelocityMultiplier.multiplier;
				}
				else if(blockingTime < Time.time && enemyBasicAI.player.GetAttackStrenght() > 0 && Mathf.Abs (angle) <= 45) {
					combatMoveTime = enemyBasicAI.Attack(4);
					blockingTime = combatMoveTime + blockInterval / MinotaurusVelocityMultiplier.multiplier;
				}
				else if (enemyBasicAI.distanceToPlayer < attackRange) {
					enemyBasicAI.Walk(-MinotaurusVelocityMultiplier.multiplier);
					walkVibration.enabled = true;
				}
				else {
					transform.rotation *= Quaternion.Euler(0, -5 * enemyBasicAI.CheckLateralCollision(), 0);
					enemyBasicAI.Walk(MinotaurusVelocityMultiplier.multiplier);
					walkVibration.enabled = true;
				}
			}
			// Mirrors whether combatMoveTime is still in the future, so attacking stays true for
			// the whole move.
			enemyBasicAI.attacking = combatMoveTime > Time.time;
		}
	}

	public virtual void OnDisable() {
		walkVibration.enabled = true;
		runVibration.enabled = false;
	}
	
	/// <summary>
	/// Landing on any non-trigger collider ends a jump: it plays a land clip, zeroes the rigidbody
	/// velocity and clears jumping so Update resumes combat.
	/// </summary>
	public virtual void OnTriggerEnter(Collider other) {
		if (enemyBasicAI.jumping && !other.isTrigger) {
			
			enemyBasicAI.PlayRandomClip(landAudioClips);
			rigidbody.velocity = Vector3.zero;
			enemyBasicAI.jumping = false;
		}
	}
}
