/*
 * Drives a melee enemy toward the player each frame, turning it to face the player on the
 * horizontal plane. Whenever no combat move is running, it picks one of these: idling during
 * cooldown, a random attack in range, or swimming, running or walking.
 */
using UnityEngine;

using System;

[Serializable]
[RequireComponent(typeof(EnemyBasicAI))]
public class DefaultFoundPlayerBehavior : MonoBehaviour
{
	private EnemyBasicAI enemyBasicAI;
	public float attackRange;
	public float attackInterval;
	private float cooldownTime;
	private float combatMoveTime;
	public virtual void Awake()
	{
		enemyBasicAI = GetComponent<EnemyBasicAI>();
	}
	public virtual void Update()
	{
		transform.rotation = Utils.LookAt(this.transform, enemyBasicAI.player.transform.position, new Vector3(1f, 0f, 1f), Time.deltaTime * enemyBasicAI.rotationSpeed);
		float angle = Vector3.Angle(this.transform.forward, enemyBasicAI.player.transform.position - this.transform.position);
		if (combatMoveTime < Time.time)
		{
			if (cooldownTime > Time.time)
			{
				enemyBasicAI.meshAnimation.PlayQueued("Idle", QueueMode.CompleteOthers);
			}
			else if (enemyBasicAI.distanceToPlayer <= attackRange)
			{
				// Attack returns the time the move ends; with that at 12 s and attackInterval 2,
				// the enemy idles from 12 to 14 s.
				combatMoveTime = enemyBasicAI.Attack(UnityEngine.Random.Range(0, enemyBasicAI.combatMoves.Length));
				cooldownTime = combatMoveTime + attackInterval;
			}
			else if (enemyBasicAI.waterHeight >= 0.5f && enemyBasicAI.swimClip != null)
			{
				// Each movement branch first steers 5 degrees of yaw per unit of
				// CheckLateralCollision, opposite to its sign.
				this.transform.rotation = this.transform.rotation * Quaternion.Euler(0, -5*enemyBasicAI.CheckLateralCollision(), 0);
				enemyBasicAI.Swim();
			}
			else if (angle <= 30 && enemyBasicAI.runClip != null)
			{
				this.transform.rotation = this.transform.rotation * Quaternion.Euler(0, -5*enemyBasicAI.CheckLateralCollision(), 0);
				enemyBasicAI.Run();
			}
			else
			{
				this.transform.rotation = this.transform.rotation * Quaternion.Euler(0, -5*enemyBasicAI.CheckLateralCollision(), 0);
				enemyBasicAI.Walk();
			}
		}
		enemyBasicAI.attacking = !enemyBasicAI.blocking && combatMoveTime > Time.time;
	}
}
