/*
 * Controls a daemon fighting the player: it regains health slowly, faces a point half a unit to
 * the player's right, and cycles attack, cooldown and blink using timestamps. After an attack it
 * runs until runTime, then blinks: it teleports near the player, places two portal objects at
 * their marker positions, and tags all three as Enemy in shuffled order once the effects start.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
[RequireComponent (typeof (EnemyBasicAI))]
public class DaemonFoundPlayerBehavior : MonoBehaviour
{
	private EnemyBasicAI enemyBasicAI;

	public GameObject blinkInFx;
	public GameObject blinkOutFx;

	public float attackRange;
	public float attackInterval;
	public float blinkMinDistance;
	public float blinkMaxDistance;
	public float beforeAttackToBlinkInterval;

	public GameObject portal1;
	public Transform portal1OriPos;
	public GameObject portal2;
	public Transform portal2OriPos;
	public AudioClip[] hideAudioClips;
	public AudioClip[] showAudioClips;

	private float cooldownTime;
	private float combatMoveTime;
	private float runTime;
	private float maxHealth;

	private Transform blinkParentPos;

	private bool blinkEnabled = false;

	public virtual void  Awake (){
		enemyBasicAI = GetComponent<EnemyBasicAI>();
		maxHealth = enemyBasicAI.health;
		// Remembered so Blink can detach the blink-in effect and reattach it afterwards.
		blinkParentPos = blinkInFx.transform.parent;

		// Unparented so the portals stay put when the daemon teleports.
		portal1.transform.parent = null;
		portal2.transform.parent = null;
	}

	public virtual void  Update (){
		if (enemyBasicAI.health < maxHealth) {
			// Regains 0.01 health per second, which can pass maxHealth by at most one frame's
			// amount.
			enemyBasicAI.health += Time.deltaTime * 0.01f;
		}

		transform.rotation = Utils.LookAt (transform, enemyBasicAI.player.transform.position + transform.right * 0.5f, new Vector3 (1, 0, 1), (combatMoveTime >= Time.time ? 0.25f : 1) * Time.deltaTime * enemyBasicAI.rotationSpeed);

		if (combatMoveTime < Time.time) {
			if (cooldownTime > Time.time) {
				// During the cooldown it runs until runTime; it then blinks once, because running
				// set blinkEnabled, or blinks when hurt or the player is closer than
				// blinkMinDistance + 0.25.
				if (runTime > Time.time) {
					enemyBasicAI.Run ();
					blinkEnabled = true;
				} else if (blinkEnabled || enemyBasicAI.hurt || enemyBasicAI.distanceToPlayer < blinkMinDistance + 0.25f) {
					blinkEnabled = false;
					StartCoroutine (Blink ());
				} else {
					enemyBasicAI.meshAnimation.Play ("Idle", PlayMode.StopAll);
				}
			} else if (enemyBasicAI.distanceToPlayer <= attackRange) {
				combatMoveTime = enemyBasicAI.Attack (UnityEngine.Random.Range (0, enemyBasicAI.combatMoves.Length));
				cooldownTime = combatMoveTime + attackInterval;
				// runTime is measured from the attack start, so a short interval can end before
				// the move does and no run happens.
				runTime = Time.time + beforeAttackToBlinkInterval * enemyBasicAI.randomFactor;
			} else {
				transform.rotation = transform.rotation * Quaternion.Euler (0, -5 * enemyBasicAI.CheckLateralCollision (), 0);
				enemyBasicAI.Run ();
			}
		} else
			rigidbody.MovePosition (transform.position + transform.forward * enemyBasicAI.runSpeed * Time.deltaTime);
		enemyBasicAI.attacking = combatMoveTime > Time.time;
	}

	private IEnumerator Blink (){
		tag = "Untagged";
		portal1.tag = "Untagged";
		portal2.tag = "Untagged";

		blinkInFx.transform.parent = null;
		blinkInFx.transform.position = blinkParentPos.position;
		blinkInFx.SetActive (true);
		blinkInFx.particleSystem.Play ();

		// Up to 25 random spots are tried before the daemon stays where it is.
		transform.position = GetRandomPosition (25);

		transform.LookAt (enemyBasicAI.player.transform.position);

		portal1.transform.position = portal1OriPos.position;
		portal2.transform.position = portal2OriPos.position;
		portal1.SetActive (true);
		portal2.SetActive (true);

		blinkOutFx.SetActive (true);
		blinkOutFx.particleSystem.Play ();
		enemyBasicAI.PlayRandomClip (hideAudioClips);

		yield return new WaitForSeconds (0.1f);
		object[] shuffled = Utils.Shuffle (new GameObject[] { portal1, portal2, gameObject });
		foreach (GameObject target in shuffled) {
			target.tag = "Enemy";
		}

		yield return new WaitForSeconds (blinkOutFx.particleSystem.duration - 0.1f);
		blinkInFx.SetActive (false);
		blinkOutFx.SetActive (false);
		blinkInFx.transform.parent = blinkParentPos;
		blinkInFx.transform.position = Vector3.zero;
		enemyBasicAI.PlayRandomClip (showAudioClips);
	}

	/// <summary>
	/// Each axis gets an offset between blinkMinDistance and blinkMaxDistance on a random side. For
	/// min 3 and max 6, offsets 4 and -5 target the player plus (4, 0.25, -5); a wall hit 2 units
	/// away is under the minimum and costs a retry, while a hit 4 units away becomes the spot.
	/// </summary>
	private Vector3 GetRandomPosition (int tries){
		if (tries > 0) {
			Vector3 centerPos = enemyBasicAI.player.transform.position + new Vector3 (0, 0.25f, 0);
			float x = UnityEngine.Random.value <= 0.5f ? UnityEngine.Random.Range (-blinkMinDistance, -blinkMaxDistance) : UnityEngine.Random.Range (blinkMinDistance, blinkMaxDistance);
			float z = UnityEngine.Random.value <= 0.5f ? UnityEngine.Random.Range (-blinkMinDistance, -blinkMaxDistance) : UnityEngine.Random.Range (blinkMinDistance, blinkMaxDistance);
			Vector3 pos = centerPos + new Vector3 (x, 0, z);
			RaycastHit hit;

			return Physics.Linecast(centerPos, pos, out hit) ? (Vector3.Magnitude (hit.point - centerPos) < blinkMinDistance ? GetRandomPosition (--tries) : hit.point) : pos;
		}

		return transform.position;
	}
}
