/*
 * Drives a cyclops enemy after it has found the player. Until the wake-up coroutine sets wakeUp,
 * each Update only starts that coroutine; afterwards each Update turns the body toward the player
 * and picks one action. Timestamps compared with Time.time hold all state: combatMoveTime ends the
 * current attack, cooldownTime ends the pause after it, biteTime is the earliest next bite, and
 * blindTime, blindIdleTime and blindWalkTime shape the blinded period after an eye hit. Smash and
 * Bite coroutines read combatMoveTime to know when to stop, and the clips and colliders come from
 * CyclopeIdleBehavior on the same object.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
[RequireComponent (typeof (CyclopeIdleBehavior))]
[RequireComponent (typeof (EnemyBasicAI))]
public class CyclopeFoundPlayerBehavior : MonoBehaviour
{
	private EnemyBasicAI enemyBasicAI;
	private CyclopeIdleBehavior cyclopeIdleBehavior;

	public ConfirmAttack eyeConfirmAttack;
	public AnimationClip idleBlindClip;
	public AnimationClip walkBlindClip;

	public GameObject mouthCollider;
	public GameObject smashCollider;

	public float shortAttackRange;
	public float longAttackRange;
	public float attackInterval;
	public float biteInterval;
	public float biteCollisionCheckDist;
	public float blindInterval;

	public AudioClip[] wakeUpAudioClips;
	public AudioClip[] eyeHurtAudioClips;

	private float cooldownTime;
	private float combatMoveTime;
	private bool wakeUp;

	private float biteTime;
	private Transform bitePlayerPos;

	private float blindTime;
	private float blindIdleTime;
	private float blindWalkTime;

	private float turnRotation;
	private Transform eyeTransform;
	private bool wakingUp;

	public MonoBehaviour walkVibration;

	public virtual void  Awake (){
		enemyBasicAI = GetComponent<EnemyBasicAI>();
		cyclopeIdleBehavior = GetComponent<CyclopeIdleBehavior>();
		eyeTransform = transform.Find ("Armature/Column/Thorax/Neck/Head/Eye");

		foreach (AnimationState state in enemyBasicAI.meshAnimation) {
			state.AddMixingTransform (eyeTransform);
		}

		bitePlayerPos = transform.Find ("Armature/PlayerPos");
		// The first bite is delayed like later ones, for example biteInterval 10 and randomFactor
		// 1.2 give 12 seconds after Awake.
		biteTime = Time.time + biteInterval * enemyBasicAI.randomFactor;
	}

	public virtual void Update (){
		// WakeUp is started every frame until it sets wakeUp; its wakingUp flag makes the extra
		// coroutines end at once.
		if (!wakeUp) {
			StartCoroutine (WakeUp ());
		} else {
			// The mask (1, 0, 1) keeps the turn horizontal, and turning runs at half speed while
			// an attack is playing.
			transform.rotation = Utils.LookAt (transform, enemyBasicAI.player.transform.position, new Vector3 (1, 0, 1), (combatMoveTime >= Time.time ? 0.5f : 1) * Time.deltaTime * enemyBasicAI.rotationSpeed);

			Vector3 playerDirection = enemyBasicAI.player.transform.position - transform.position;

			// Requiring blindTime to have passed stops a hit during blindness from extending it.
			// With a 1.5 s idle-blind clip, blindInterval 4 and randomFactor 1, the cyclops stands
			// blind for 3 s and stays blind until 7 s after the hit.
			if (eyeConfirmAttack.confirm && blindTime <= Time.time) {
				blindIdleTime = Time.time + 2 * idleBlindClip.length;
				blindTime = blindIdleTime + blindInterval * enemyBasicAI.randomFactor;
	
				eyeConfirmAttack.gameObject.tag = "Untagged";
				enemyBasicAI.PlayRandomClip (eyeHurtAudioClips);
			}

			// New decisions are made only after the current attack animation has ended.
			if (combatMoveTime <= Time.time) {
				if (blindTime > Time.time) {
					// After the blind idle part it walks blind only while the player is beyond
					// 1.75 times longAttackRange; otherwise it returns to the blind idle clip once
					// half a walk clip has passed since the last blind step.
					if (blindIdleTime <= Time.time && !Utils.IsBetween(enemyBasicAI.distanceToPlayer, 0, longAttackRange * 1.75f)) {
						BlindWalk ();
						walkVibration.enabled = true;
					} else if (blindWalkTime < Time.time) {
						enemyBasicAI.meshAnimation.CrossFade (idleBlindClip.name, 0.25f);
						walkVibration.enabled = false;
					}

					// Cleared every blind frame so eye hits landing during blindness are
					// discarded.
					eyeConfirmAttack.confirm = false;
				} else if (cooldownTime <= Time.time) {
					if (!eyeConfirmAttack.gameObject.CompareTag ("Enemy")) {
						eyeConfirmAttack.gameObject.tag = "Enemy";
					}

					// Bite takes priority over the other attacks: it needs the bite timer elapsed,
					// the player within longAttackRange and within 10 degrees of forward, and
					// CheckDistance along forward, probing biteCollisionCheckDist + 0.5, to return
					// at least biteCollisionCheckDist.
					if (biteTime <= Time.time && enemyBasicAI.distanceToPlayer <= longAttackRange && Vector3.Angle (transform.forward, playerDirection) <= 10 && enemyBasicAI.CheckDistance (collider.bounds.center, transform.forward, biteCollisionCheckDist + 0.5f) >= biteCollisionCheckDist) {
						// Attack returns the time the move ends, which also bounds the Bite
						// coroutine.
						combatMoveTime = enemyBasicAI.Attack (2);
						cooldownTime = combatMoveTime + attackInterval * enemyBasicAI.randomFactor;

						StartCoroutine (Bite ());
					} else if (enemyBasicAI.distanceToPlayer <= shortAttackRange) {
						// Integer Random.Range excludes the upper bound, so the smash move is 3 or
						// 4.
						int smashMove = UnityEngine.Random.Range (3, 5);
						combatMoveTime = enemyBasicAI.Attack (smashMove);
						cooldownTime = combatMoveTime + attackInterval * enemyBasicAI.randomFactor;
						walkVibration.enabled = true;

						StartCoroutine (Smash ());
					} else if (enemyBasicAI.distanceToPlayer <= longAttackRange && Vector3.Angle (transform.forward, playerDirection) <= 15) {
						// Picks move 0 or 1.
						int hitMove = UnityEngine.Random.Range (0, 2);
						combatMoveTime = enemyBasicAI.Attack (hitMove);
						cooldownTime = combatMoveTime + attackInterval * enemyBasicAI.randomFactor;
						walkVibration.enabled = false;
					} else {
						// Steers 5 degrees per unit returned by CheckLateralCollision, against its
						// sign, before walking.
						transform.rotation = transform.rotation * Quaternion.Euler (0, -5 * enemyBasicAI.CheckLateralCollision (), 0);
						enemyBasicAI.Walk ();
						walkVibration.enabled = true;
					}
				} else {
					// During the cooldown the cyclops idles, with a one-second crossfade.
					enemyBasicAI.meshAnimation.CrossFade (cyclopeIdleBehavior.idleClip.name, 1);
					walkVibration.enabled = false;
				}
			}

			enemyBasicAI.attacking = combatMoveTime > Time.time;
		}
	}

	public virtual void LateUpdate (){
		if (wakeUp) {
			// Runs after animation has been applied, so the eye's aim overrides the animated pose.
			eyeTransform.LookAt (enemyBasicAI.player.collider.bounds.center);
		}
	}

	/// <summary>
	/// Skips the stand-up animation and collider swap when HasToMoveToPosition is true; the eye
	/// target is only enabled and tagged one second after wakeUp.
	/// </summary>
	private IEnumerator WakeUp (){
		if (!wakingUp) {
			wakingUp = true;

			if (!enemyBasicAI.HasToMoveToPosition ()) {
				enemyBasicAI.meshAnimation.Play (cyclopeIdleBehavior.standUpClip.name, PlayMode.StopAll);

				cyclopeIdleBehavior.standUpCollider.SetActive (true);
				cyclopeIdleBehavior.idleDownCollider.SetActive (false);

				enemyBasicAI.PlayRandomClip (wakeUpAudioClips);

				yield return new WaitForSeconds (cyclopeIdleBehavior.standUpClip.length);
			}

			tag = "Enemy";
			wakeUp = true;

			yield return new WaitForSeconds (1);

			eyeConfirmAttack.gameObject.tag = "Enemy";
			eyeConfirmAttack.gameObject.SetActive (true);
		}
	}

	/// <summary>
	/// The smash collider is live from 0.5 s after the attack starts until combatMoveTime.
	/// </summary>
	private IEnumerator Smash (){
		yield return new WaitForSeconds (0.5f);
		smashCollider.SetActive (true);

		yield return new WaitForSeconds (combatMoveTime - Time.time);
		smashCollider.SetActive (false);
	}

	/// <summary>
	/// Holds the player at the PlayerPos bone with control off and the cyclops kinematic, deals
	/// mouth damage after one second, then releases after the move ends and one physics step. Only
	/// the saved z rotation is put back, and the next bite is scheduled from release time.
	/// </summary>
	private IEnumerator Bite (){
		PlayerController player = enemyBasicAI.player;
		float playerRotationZ = player.transform.rotation.eulerAngles.z;

		rigidbody.isKinematic = true;

		player.isControllable = false;
		player.transform.parent = bitePlayerPos;
		player.transform.localPosition = Vector3.zero;
		player.transform.rotation = bitePlayerPos.rotation;

		mouthCollider.SetActive (true);

		yield return new WaitForSeconds (1f);

		player.ApplyDamageArea (mouthCollider.collider);

		yield return new WaitForSeconds (combatMoveTime - Time.time);

		yield return new WaitForFixedUpdate ();

		player.transform.parent = null;

		mouthCollider.SetActive (false);

		player.isControllable = true;
		player.transform.rotation = Quaternion.Euler (0, 0, playerRotationZ);

		rigidbody.isKinematic = false;

		biteTime = Time.time + biteInterval * enemyBasicAI.randomFactor;
	}

	/// <summary>
	/// Moves by walkSpeed per second forward plus yForce upward, and keeps blindWalkTime half a
	/// walk clip ahead so idle is not resumed mid-step.
	/// </summary>
	private void BlindWalk (){
		rigidbody.MovePosition (transform.position + transform.forward * enemyBasicAI.walkSpeed * Time.deltaTime + Vector3.up * enemyBasicAI.yForce);
		blindWalkTime = Time.time + walkBlindClip.length / 2;

		enemyBasicAI.meshAnimation.CrossFade (walkBlindClip.name, 0.25f, PlayMode.StopSameLayer);
		enemyBasicAI.walkAudioClipsTime = enemyBasicAI.PlayRandomClip (enemyBasicAI.walkAudioClips, enemyBasicAI.walkAudioClipsTime, enemyBasicAI.walkAudioClipsInterval);
	}

	/// <summary>
	/// Sets blindTime equal to blindIdleTime, so the blind-walk branch can never run and the
	/// cyclops only plays one blind idle clip; this also replaces any longer blind period.
	/// </summary>
	public virtual void OnTriggerEnter (Collider other){
		if (other.CompareTag ("EnemyDamageArea")) {
			enemyBasicAI.Hit (other.transform.position, other.transform.rotation, 2.5f);
			blindIdleTime = Time.time + idleBlindClip.length;
			blindTime = blindIdleTime;
		}
	}
}
