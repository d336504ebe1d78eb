/*
 * A combat phase for EnemyBasicAI in which a charge ends in a stun once headCollision confirms a
 * hit. While stunTime lies ahead, it only plays stunClip. Otherwise it continues the current
 * combat move, or chooses: turn in place during cooldown, charge when far and within 15 degrees,
 * attack randomly when near, hold in a band around nearAttackRange, back off, or walk forward.
 */
using UnityEngine;

[RequireComponent(typeof(EnemyBasicAI))]
[System.Serializable]
public class MinotaurusFoundPlayerStage3Behavior : MonoBehaviour {
	private EnemyBasicAI enemyBasicAI;
	public float attackRange;
	public float nearAttackRange;
	public float attackInterval;
	public float runMultiplier;
	public AnimationClip stunClip;
	public float stunInterval;
	public AudioClip[] stunAudioClips;
	private float stunTime;
	private float combatMoveTime;
	private float cooldownTime;
	private bool running;
	public ConfirmCollision headCollision;

	public MonoBehaviour walkVibration;
	public MonoBehaviour runVibration;

	/// <summary>
	/// Starting every timer at -1 leaves the first Update free to choose an action instead of being
	/// stunned or mid-move.
	/// </summary>
	public MinotaurusFoundPlayerStage3Behavior() {
		stunTime = -1;
		combatMoveTime = -1;
		cooldownTime = -1;
	}

	public virtual void Awake() {
		enemyBasicAI = GetComponent<EnemyBasicAI>();
	}

	public virtual void Update() {
		if (stunTime >= Time.time) {
			enemyBasicAI.meshAnimation.CrossFade (stunClip.name);
		}
		else {
			if (combatMoveTime >= Time.time) {
				// The charge moves forward each frame until headCollision.confirm. A confirmed hit
				// stops running and starts a stun lasting stunInterval, which the check at the top
				// of Update then plays.
				if (running && !headCollision.confirm) {
					rigidbody.MovePosition (transform.position + transform.forward * enemyBasicAI.runSpeed * Time.deltaTime);
				} else {
					if(headCollision.confirm) {
						running = false;
						stunTime = Time.time + stunInterval;
					}
					runVibration.enabled = false;
					walkVibration.enabled = false;
				}
			} else {
				Vector3 direction = enemyBasicAI.player.transform.position - transform.position;
				float angle = Utils.AngleBetween (transform.forward, direction, Vector3.up);
				transform.rotation = Utils.LookAt (transform, enemyBasicAI.player.transform.position, new Vector3 (1, 0, 1), Time.deltaTime * enemyBasicAI.rotationSpeed);
				running = false;
				runVibration.enabled = false;
				walkVibration.enabled = false;
				if (cooldownTime >= Time.time) {
					if (angle <= -15 && enemyBasicAI.turnLeftClip != null)
						enemyBasicAI.meshAnimation.CrossFade (enemyBasicAI.turnLeftClip.name);
					else
					if (angle >= 15 && enemyBasicAI.turnRightClip != null)
						enemyBasicAI.meshAnimation.CrossFade (enemyBasicAI.turnRightClip.name);
					else
						enemyBasicAI.meshAnimation.CrossFade ("Idle");
				} else if (enemyBasicAI.distanceToPlayer > attackRange && Mathf.Abs (angle) <= 15) {
					// A charge sets no cooldownTime, so when it ends another charge can start at
					// once if the player is still far and ahead.
					combatMoveTime = enemyBasicAI.Attack (3, runMultiplier, 0.25f);
					runVibration.enabled = true;
					running = true;
				} else if (Utils.IsBetween (direction.y, 0, collider.bounds.max.y)
				          && enemyBasicAI.distanceToPlayer <= nearAttackRange && Mathf.Abs (angle) <= 60f) {
					// Attacks with 0, 1 or 2. Cooldown then lasts attackInterval divided by the
					// multiplier, for example 2 / 1.25 = 1.6 seconds after the move ends.
					combatMoveTime = enemyBasicAI.Attack (Random.Range (0, 3));
					cooldownTime = combatMoveTime + attackInterval / MinotaurusVelocityMultiplier.multiplier;
				} else if (Utils.IsBetween (enemyBasicAI.distanceToPlayer, nearAttackRange * 0.9f, nearAttackRange * 1.1f)) {
					if (angle <= -15 && enemyBasicAI.turnLeftClip != null)
						enemyBasicAI.meshAnimation.CrossFade (enemyBasicAI.turnLeftClip.name);
					else
					if (angle >= 15 && enemyBasicAI.turnRightClip != null)
						enemyBasicAI.meshAnimation.CrossFade (enemyBasicAI.turnRightClip.name);
					else
						enemyBasicAI.meshAnimation.CrossFade ("Idle");
				} else if (enemyBasicAI.distanceToPlayer < nearAttackRange) {
					enemyBasicAI.Walk (-MinotaurusVelocityMultiplier.multiplier);
					walkVibration.enabled = true;
				} else {
					transform.rotation *= Quaternion.Euler (0, -5 * enemyBasicAI.CheckLateralCollision (), 0);
					enemyBasicAI.Walk (MinotaurusVelocityMultiplier.multiplier);
					walkVibration.enabled = true;
				}
			}
		}

		// Runs every frame, including during a stun.
		enemyBasicAI.attacking = (combatMoveTime > Time.time);
	}
	
	public virtual void OnDisable() {
		walkVibration.enabled = true;
		runVibration.enabled = false;
	}
}
