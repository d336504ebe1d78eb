/*
 * Combat AI for an enemy that blocks, fights with a halberd or switches to a bow. Update aims at
 * the player and acts only when no move, block or fade timer is running. It then blocks if the
 * player has attack strength, uses a melee move in range, shoots at distance, or else idles or
 * walks. A shot starts Shoot, a timed coroutine that swaps the halberd for the bow, fires the
 * three arrows made by CreateArrows and puts the gear back. Each choice stores Attack's end time
 * and derives its cooldowns from it.
 */
using UnityEngine;
using System.Collections;

using System;

[Serializable]
[RequireComponent(typeof(EnemyBasicAI))]
public class EchidnaFoundPlayerBehavior : MonoBehaviour
{
	private EnemyBasicAI enemyBasicAI;
	public float attackRange;
	public float shootMinRange;
	public float attackInterval;
	public float blockInterval;
	public float shootInterval;
	private float cooldownTime;
	private float combatMoveTime;
	private float maxHealth;
	private float blockingTime;
	private float shootingTime;
	private bool playerAttacking;
	private bool walking;
	private float fadeAnimationTime;
	private float cooldownBlockTime;
	public GameObject arrowPrefab;
	public Transform bow;
	public Transform halberd;
	public AudioClip[] bowAudioClips;
	private GameObject[] arrows;
	private Transform bowString;
	private Transform itemR;
	private Transform itemL;
	private Transform bowPos;
	private bool newArrows;
	public EchidnaFoundPlayerBehavior()
	{
		newArrows = true;
	}
	public virtual void Awake()
	{
		enemyBasicAI = GetComponent<EnemyBasicAI>();
		bowString = transform.Find("Armature/BowPos/Bow/Armature/Bow_0/String");
		itemR = transform.Find("Armature/Column/Thorax/UpArm_R/LoArm_R/Hand_R/Item_R");
		itemL = transform.Find("Armature/Column/Thorax/UpArm_L/LoArm_L/Hand_L/Item_L");
		bowPos = transform.Find("Armature/BowPos");
		arrows = new GameObject[3];
	}
	public virtual void Update()
	{
		// Turning is full speed while a combat move plays and half speed otherwise.
		transform.rotation = Utils.LookAt(this.transform, enemyBasicAI.player.transform.position, new Vector3(1f, 0f, 1f), (combatMoveTime >= Time.time ? 1 : 0.5f) * Time.deltaTime * enemyBasicAI.rotationSpeed);
		if (!(combatMoveTime >= Time.time) && !(blockingTime >= Time.time) && !(fadeAnimationTime >= Time.time))
		{
			Vector3 distVector = enemyBasicAI.player.transform.position - this.transform.position;
			float angle = Vector3.Angle(this.transform.forward, distVector);
			if (!(cooldownBlockTime >= Time.time) && angle <= 45 && enemyBasicAI.player.GetAttackStrenght() > 0)
			{
				// Combat move 3 serves as the block; its end time drives the blocking flag below.
				blockingTime = enemyBasicAI.Attack(3);
				cooldownBlockTime = blockingTime + blockInterval;
			}
			else if (!(cooldownTime >= Time.time) && angle <= 45 && enemyBasicAI.distanceToPlayer <= attackRange)
			{
				// Random.Range with int bounds excludes the top, so this picks move 0, 1 or 2.
				combatMoveTime = enemyBasicAI.Attack(UnityEngine.Random.Range(0, 3));
				cooldownTime = combatMoveTime + attackInterval;
			}
			else if (!(shootingTime >= Time.time) && angle <= 15 && enemyBasicAI.distanceToPlayer >= shootMinRange)
			{
				combatMoveTime = enemyBasicAI.Attack(4);
				cooldownTime = combatMoveTime + attackInterval;
				// The shot cooldown stacks on the attack cooldown: a move ending at 10 s with
				// attackInterval 1 and shootInterval 4 allows the next shot only after 15 s.
				shootingTime = cooldownTime + shootInterval;
				StartCoroutine(Shoot());
			}
			else
			{
				if (enemyBasicAI.distanceToPlayer <= attackRange)
				{
					enemyBasicAI.meshAnimation.CrossFade("Idle");
				}
				else
				{
					enemyBasicAI.Walk();
				}
			}
		}
		enemyBasicAI.blocking = blockingTime > Time.time;
		enemyBasicAI.attacking = !enemyBasicAI.blocking && combatMoveTime > Time.time;
	}
	public virtual IEnumerator Shoot()
	{
		// The string's original parent and local position are saved before it moves, so it can be
		// restored after the shot.
		Transform parent = bowString.transform.parent;
		Vector3 localPos = bowString.transform.localPosition;
		yield return new WaitForSeconds(1);
		// Halberd to wall
		halberd.parent = null;
		Vector3 halberdPosition = halberd.localPosition;
		// With no parent, localPosition is the world position; only its height is changed.
		halberdPosition.y = transform.localPosition.y + 0.675f;
		halberd.localPosition = halberdPosition;
		Quaternion rotation = halberd.rotation;
		Vector3 eulerAngles = rotation.eulerAngles;
		eulerAngles.x = -90;
		rotation.eulerAngles = eulerAngles;
		halberd.rotation = rotation;
		// Create arrows
		CreateArrows();
		yield return new WaitForSeconds(0.75f);
		// Bow to hand
		bow.parent = itemR;
		bow.localPosition = Vector3.zero;
		bow.localRotation = Quaternion.Euler(90, 0, -90);
		yield return new WaitForSeconds(0.5f);
		// Attach bow string
		bowString.parent = itemL;
		bowString.localPosition = Vector3.zero;
		bowString.localRotation = Quaternion.Euler(0, 90, 0);
		enemyBasicAI.PlayRandomClip(bowAudioClips);
		yield return new WaitForSeconds(1.5f);
		// Shoot
		for (int i = 0; i < arrows.Length; i++)
		{
			GameObject arrow = arrows[i];
			// Damage comes from the combat move current when the arrows leave, not from when they
			// were made.
			arrow.GetComponent<DamageArea>().attackStrength = enemyBasicAI.GetCurrentCombatMove().strength;
			arrow.GetComponent<ApplyBallistics>().enabled = true;
			arrow.GetComponent<ApplyBallistics>().flying = true;
			arrow.rigidbody.detectCollisions = true;
			arrow.rigidbody.isKinematic = false;
			arrow.transform.parent = null;
			// The target is the maximum corner of the player's collider bounds, shifted by i-1
			// along the player's right vector, so the three arrows spread by -1, 0 and +1 to the
			// side.
			arrow.rigidbody.velocity = Utils.BallisticVel(arrow.transform.position, enemyBasicAI.player.collider.bounds.max + (enemyBasicAI.player.transform.right * (i-1)), 10, 7.5f);
		}
		// String to idle
		bowString.parent = parent;
		bowString.localPosition = localPos;
		bowString.localRotation = Quaternion.identity;
		bowString.localScale = Vector3.one;
		yield return new WaitForSeconds(0.5f);
		// Bow to back
		bow.parent = bowPos;
		bow.localPosition = Vector3.zero;
		bow.localRotation = Quaternion.Euler(0, -90, 90);
		bow.localScale = Vector3.one;
		yield return new WaitForSeconds(1.5f);
		// Halberd to hand
		halberd.parent = itemR;
		halberd.localPosition = Vector3.zero;
		halberd.localRotation = Quaternion.Euler(0, -90, 180);
		halberd.localScale = Vector3.one;
	}
	private void CreateArrows()
    {
		for (int i = 0; i < arrows.Length; i++)
		{
			if (newArrows)
			{
                // Arrows sit 0.4 along the left hand's up axis, pitched -100, -90 and -80 degrees
                // so they fan out.
                arrows[i] = (GameObject)Instantiate(arrowPrefab, itemL.transform.position + itemL.transform.up * 0.4f, itemL.transform.rotation * Quaternion.Euler(-100 + (i * 10), 0, 0));
			}
			else
            {
				// Later shots reuse the same three arrows; they were unparented when fired, so
				// local position here equals world position.
				arrows[i].transform.localPosition = itemL.transform.position + itemL.transform.up * 0.4f;
				arrows[i].transform.localRotation = itemL.transform.rotation * Quaternion.Euler(-100 + (i * 10), 0, 0);
			}
			// Set hand parent
			arrows[i].transform.parent = itemL;
			// disable gravity
			arrows[i].rigidbody.isKinematic = true;
			// While kinematic and without ballistics, the arrows follow the hand until Shoot
			// releases them.
			arrows[i].GetComponent<ApplyBallistics>().enabled = false;
		}
		newArrows = false;
	}
}
