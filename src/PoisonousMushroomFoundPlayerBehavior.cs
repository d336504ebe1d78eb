/*
 * Makes an enemy creep toward the player and back away for fleeInterval seconds after a player
 * weapon hits it. It dies when the player touches it while its z scale is at most smashableScale.
 * Its combat move starts in Start with attacking already set. LateUpdate sets that move's strength
 * from how deep the player is inside poisonousArea.
 */
using UnityEngine;

[RequireComponent(typeof(EnemyBasicAI))]
[System.Serializable]
public class PoisonousMushroomFoundPlayerBehavior : MonoBehaviour {
	private EnemyBasicAI enemyBasicAI;
	public float poisonStrenght;
	public SphereCollider poisonousArea;
	public float fleeInterval;
	public float smashableScale;
	public float closeRange;

	private float fleeTime;

	public PoisonousMushroomFoundPlayerBehavior() {
	}

	public virtual void Awake() {
		enemyBasicAI = GetComponent<EnemyBasicAI>();
		enemyBasicAI.attacking = true;
	}

	public virtual void Start() {
		enemyBasicAI.Attack(0);
	}

	public virtual void Update() {
		Vector3 moveInput;
		moveInput = default(Vector3);

		Vector3 direction = enemyBasicAI.player.transform.position - transform.position;

		// OrthoNormalize makes direction perpendicular to the ground normal, so the look rotation
		// below stays aligned with the surface. While airborne, the turn rate is multiplied by 5.
		Vector3.OrthoNormalize(ref enemyBasicAI.groundNormal, ref direction);

		rigidbody.rotation = Quaternion.Lerp(rigidbody.rotation, Quaternion.LookRotation(direction, enemyBasicAI.groundNormal), ((!enemyBasicAI.grounded) ? 5 : 1) * Time.deltaTime * enemyBasicAI.rotationSpeed);
		
		if (fleeTime >= Time.time)
			moveInput = enemyBasicAI.Walk(-0.5f);
		else if (enemyBasicAI.distanceToPlayer > closeRange)
			moveInput = enemyBasicAI.Walk(1);

		if (!enemyBasicAI.grounded) {
			enemyBasicAI.groundNormal = Vector3.up;
			rigidbody.useGravity = true;
		}
		else {
			enemyBasicAI.groundNormal = (moveInput != Vector3.zero) ? moveInput : Vector3.up;

			rigidbody.useGravity = false;
		}
	}

	public virtual void LateUpdate() {
		float closeness = poisonousArea.radius - enemyBasicAI.distanceToPlayer;
		// Strength falls linearly to zero at the area's edge. For example, radius 4, distance 1
		// and poisonStrenght 10 give 10 × 3 / 4 = 7.5.
		if (closeness > 0)
			enemyBasicAI.GetCurrentCombatMove().strength = poisonStrenght * closeness / poisonousArea.radius;
		else
			enemyBasicAI.GetCurrentCombatMove().strength = 0;
	}

	public virtual void OnTriggerEnter(Collider other) {
		if (other.CompareTag("PlayerWeapon"))
			fleeTime = Time.time + fleeInterval;
		else if (other.CompareTag("Player"))
			if(transform.localScale.z <= smashableScale)
				enemyBasicAI.Die();
	}
}
