/*
 * Runs a guard's fight with a player it has found. Each frame it turns toward the player and, once
 * the previous move's time has passed, picks one move: block, turn or idle, attack, or walk.
 * Damage never stays, because any health change is undone and marks the guard as attacked. Until
 * it has been attacked, the guard does not attack on its own.
 */
using System;
using UnityEngine;

[Serializable]
[RequireComponent(typeof(EnemyBasicAI))]
public class GreekSoldierGuardFoundPlayerBehavior : MonoBehaviour
{
	private EnemyBasicAI enemyBasicAI;
	public float attackRange;
	public float attackInterval;
	private float cooldownTime;
	private float combatMoveTime;
	private float maxHealth;
	private float blockingTime;
	private bool playerAttacking;
	private bool attacked;
	
	public virtual void Awake ()
	{
		enemyBasicAI = GetComponent<EnemyBasicAI>();
		maxHealth = enemyBasicAI.health;
	}
	
	public virtual void Update ()
	{
		// Any change in health, up or down, counts as a hit and is reverted at once.
		if (maxHealth != enemyBasicAI.health)
		{
			attacked = true;
			enemyBasicAI.health = maxHealth;
		}
		var dirToPlayer = enemyBasicAI.player.transform.position - transform.position;
		var angle = Utils.AngleBetween(transform.forward, dirToPlayer, Vector3.up);
		transform.rotation = Utils.LookAt(transform, enemyBasicAI.player.transform.position, new Vector3(1, 0, 1), Time.deltaTime * enemyBasicAI.rotationSpeed);
		if (combatMoveTime < Time.time)
		{
			if (enemyBasicAI.player.GetAttackStrenght() > 0 && enemyBasicAI.distanceToPlayer <= attackRange)
			{
				// Move 1 answers an attacking player who is in range. Its end time also becomes
				// blockingTime, so this move counts as blocking.
				combatMoveTime = enemyBasicAI.Attack(1, 0.5f);
				blockingTime = combatMoveTime;
				attacked = true;
				// The object carries the Enemy tag from here until OnDisable resets it to
				// Untagged.
				tag = "Enemy";
			}
			else if (cooldownTime > Time.time || !attacked)
			{
				// An angle of -5 degrees or less plays the left turn clip and 5 or more plays the
				// right one, when set. Anything in between idles.
				if (angle <= -5 && !(enemyBasicAI.turnLeftClip == null))
					enemyBasicAI.meshAnimation.CrossFade(enemyBasicAI.turnLeftClip.name);
				else if (angle >= 5 && !(enemyBasicAI.turnRightClip == null))
					enemyBasicAI.meshAnimation.CrossFade(enemyBasicAI.turnRightClip.name);
				else
					enemyBasicAI.meshAnimation.CrossFade("Idle");
			}
			else if (enemyBasicAI.distanceToPlayer <= attackRange)
			{
				combatMoveTime = enemyBasicAI.Attack(0);
				// The next regular attack waits attackInterval beyond the end of this move.
				cooldownTime = combatMoveTime + attackInterval;
			}
			else
				enemyBasicAI.Walk();
		}
		// Blocking takes precedence over attacking. A regular attack moves only combatMoveTime
		// forward, so it counts as attacking.
		enemyBasicAI.blocking = blockingTime > Time.time;
		enemyBasicAI.attacking = !enemyBasicAI.blocking && combatMoveTime > Time.time;
	}

	public virtual void OnDisable ()
	{
		attacked = false;
		tag = "Untagged";
	}	
}
