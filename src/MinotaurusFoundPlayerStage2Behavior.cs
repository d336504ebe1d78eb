/*
 * A combat phase for EnemyBasicAI with a rage sequence at zero health. It blocks, plays rageClip
 * and a rage sound once, and after the clip's length forgets the player, sets vision range to zero
 * and enables an optional object. Outside rage, each non-jumping frame either continues the
 * current combat move or picks a new one. After a combo attack, attackAcc lets a weighted random
 * roll choose the next attack branch regardless of range, until attackComboCount attacks have
 * finished and cooldown starts. blocking is refreshed every frame from blockingTime.
 */
using UnityEngine;

[RequireComponent(typeof(EnemyBasicAI))]
[System.Serializable]
public class MinotaurusFoundPlayerStage2Behavior : MonoBehaviour {
	private EnemyBasicAI enemyBasicAI;
	public float attackRange;
	public float nearAttackRange;
	public float attackInterval;
	public float blockInterval;
	public int attackComboCount;
	public float runInterval;
	private float combatMoveTime;
	private float cooldownTime;
	private float blockingTime;
	private float blockingDelayTime;
	private float moveNAttackTime;
	private bool running;
	private float runDelayTime;
	private int attackAcc;

	public MonoBehaviour walkVibration;
	public MonoBehaviour runVibration;
	public GameObject enableIfHealthCritical;
	public AudioClip[] landAudioClips;
	
	public AnimationClip rageClip;
	public AudioClip[] rageAudioClips;
	/// <summary>
	/// A value of -1 marks rage as not started. Because rageTime is set only once, the rage
	/// animation and sound play a single time.
	/// </summary>
	private float rageTime = -1;

	public virtual void Awake() {
		enemyBasicAI = GetComponent<EnemyBasicAI>();
	}

	public virtual void Update() {
		if (enemyBasicAI.health == 0) {
			if (rageTime == -1) {
				enemyBasicAI.blocking = true;
				enemyBasicAI.meshAnimation.CrossFade(rageClip.name);
				enemyBasicAI.PlayRandomClip(rageAudioClips);
				rageTime = Time.time + rageClip.length;
				runVibration.enabled = true;
				walkVibration.enabled = false;
			}
			else if(rageTime < Time.time){
				enemyBasicAI.ClearPlayerInfo();
				enemyBasicAI.visionRange = 0;
				if (enableIfHealthCritical != null && !enableIfHealthCritical.activeSelf)
					enableIfHealthCritical.SetActive(true);
				runVibration.enabled = false;
				walkVibration.enabled = true;
			}
		}
		else {
			if (!enemyBasicAI.jumping) {
				if(combatMoveTime >= Time.time) {
					if (running && enemyBasicAI.CheckDistance(collider.bounds.center, transform.forward, 1.25f) > 1) {
						rigidbody.MovePosition(transform.position + transform.forward * enemyBasicAI.runSpeed * Time.deltaTime);
					}
					else {
						runVibration.enabled = false;
						walkVibration.enabled = false;
					}
				}
				else {
					Vector3 direction = enemyBasicAI.player.transform.position - transform.position;
					float angle = Utils.AngleBetween(transform.forward, direction, Vector3.up);
					// When attackAcc is 0, the -1 matches no branch below, so range and angle
					// decide. Mid-combo, the value from Utils.RandomWithWeights can select the
					// charge, near-attack or wide-attack branch directly.
					int currentAttack = (attackAcc > 0) ? Utils.RandomWithWeights(new float[3] {0.25f, 0.25f, 0.50f}) : -1;
					transform.rotation = Utils.LookAt(transform, enemyBasicAI.player.transform.position, new Vector3(1, 0, 1), Time.deltaTime * enemyBasicAI.rotationSpeed);
					running = false;
					runVibration.enabled = false;
					walkVibration.enabled = false;
					if (cooldownTime >= Time.time) {
						if(angle <= -15 && enemyBasicAI.turnLeftClip != null) enemyBasicAI.meshAnimation.CrossFade(enemyBasicAI.turnLeftClip.name);
						else if(angle >= 15 && enemyBasicAI.turnRightClip != null) enemyBasicAI.meshAnimation.CrossFade(enemyBasicAI.turnRightClip.name);
						else enemyBasicAI.meshAnimation.CrossFade("Idle");
					}
					else if(blockingDelayTime < Time.time && enemyBasicAI.player.GetAttackStrenght() > 0 && Mathf.Abs(angle) <= 60) {
						// Blocks with attack 5. blockingTime shares the move's end time, so
						// blocking stays true until the move ends.
						blockingTime = combatMoveTime = enemyBasicAI.Attack(5);
						blockingDelayTime = combatMoveTime + blockInterval / MinotaurusVelocityMultiplier.multiplier;
					}
					else if (currentAttack == 0 
					         ||
					         (Utils.IsBetween(direction.y, 0, collider.bounds.max.y)
					          && runDelayTime < Time.time && enemyBasicAI.distanceToPlayer > attackRange && Mathf.Abs (angle) <= 15)) {
						// Reached by a combo roll of 0, or by range, angle, runDelayTime and a
						// Utils.IsBetween check of direction.y against 0 and
						// collider.bounds.max.y. The charge uses attack 4.
						combatMoveTime = enemyBasicAI.Attack(4);
						runDelayTime = combatMoveTime + runInterval / MinotaurusVelocityMultiplier.multiplier;
						runVibration.enabled = true;
						running = true;
					}
					else if(currentAttack == 1
					        ||
					        (Utils.IsBetween(direction.y, 0, collider.bounds.max.y)
					         && enemyBasicAI.distanceToPlayer <= nearAttackRange && Mathf.Abs (angle) <= 30f)) {
						combatMoveTime = enemyBasicAI.Attack(0);
						// Counts combo attacks. For example, attackComboCount 3 takes attackAcc
						// from 0 to 1 to 2, and the third attack resets it to 0 and starts
						// cooldown.
						if(attackAcc + 1 < attackComboCount)
							attackAcc ++;
						else {
							cooldownTime = combatMoveTime + attackInterval / MinotaurusVelocityMultiplier.multiplier;
							attackAcc = 0;
						}
					}
					else if(currentAttack == 2
					        ||
					        (Utils.IsBetween(direction.y, 0, collider.bounds.max.y)
					         && enemyBasicAI.distanceToPlayer <= attackRange && Mathf.Abs (angle) <= 60f)) {
						// Picks attack 1, 2 or 3, since the int overload of Random.Range excludes
						// 4.
						combatMoveTime = enemyBasicAI.Attack(Random.Range(1, 4));
						if(attackAcc + 1 < attackComboCount)
							attackAcc ++;
						else {
							cooldownTime = combatMoveTime + attackInterval / MinotaurusVelocityMultiplier.multiplier;
							attackAcc = 0;
						}
					}
					else if (Utils.IsBetween(enemyBasicAI.distanceToPlayer, nearAttackRange * 0.9f, nearAttackRange * 1.1f)) {
						if(angle <= -15 && enemyBasicAI.turnLeftClip != null) enemyBasicAI.meshAnimation.CrossFade(enemyBasicAI.turnLeftClip.name);
						else if(angle >= 15 && enemyBasicAI.turnRightClip != null) enemyBasicAI.meshAnimation.CrossFade(enemyBasicAI.turnRightClip.name);
						else enemyBasicAI.meshAnimation.CrossFade("Idle");
					}
					else if (enemyBasicAI.distanceToPlayer < nearAttackRange) {
						enemyBasicAI.Walk(-MinotaurusVelocityMultiplier.multiplier);
						walkVibration.enabled = true;
					}
					else {
						transform.rotation *= Quaternion.Euler(0, -5 * enemyBasicAI.CheckLateralCollision(), 0);
						enemyBasicAI.Walk(MinotaurusVelocityMultiplier.multiplier);
						walkVibration.enabled = true;
					}
				}
			}
			// Updated even while jumping, unlike the action choice above.
			enemyBasicAI.attacking = (combatMoveTime > Time.time);
			enemyBasicAI.blocking = (blockingTime > Time.time);
		}
	}

	public virtual void OnDisable() {
		walkVibration.enabled = true;
		runVibration.enabled = false;
	}

	public virtual void OnTriggerEnter(Collider other) {
		if (enemyBasicAI.jumping && !other.isTrigger) {

			enemyBasicAI.PlayRandomClip(landAudioClips);
			rigidbody.velocity = Vector3.zero;
			enemyBasicAI.jumping = false;
		}
	}
}
