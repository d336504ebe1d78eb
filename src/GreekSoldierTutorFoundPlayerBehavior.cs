/*
 * Runs a tutor soldier's fight with the player each frame. It turns toward the player, then, once
 * the current move has ended, does one of four things: blocks an attacking player in range with
 * move 2, turns or idles during cooldown, attacks with a random move, or walks closer. Unlike the
 * guard, it attacks without first being hit, and it restores health only when regenerate is set.
 */
using System;
using UnityEngine;

[Serializable]
[RequireComponent(typeof(EnemyBasicAI))]
public class GreekSoldierTutorFoundPlayerBehavior : MonoBehaviour
{
	private EnemyBasicAI enemyBasicAI;
	public float attackRange;
	public float attackInterval;
	private float cooldownTime;
	private float combatMoveTime;
	private float maxHealth;
	private float blockingTime;
	private bool playerAttacking;
	public bool regenerate;
	
	public virtual void Awake ()
	{
		enemyBasicAI = GetComponent<EnemyBasicAI>();
		maxHealth = enemyBasicAI.health;
	}
	
	public virtual void Update ()
	{
		// With regenerate on, any health change is undone every frame.
		if (regenerate && maxHealth != enemyBasicAI.health)
			enemyBasicAI.health = maxHealth;
		var dirToPlayer = enemyBasicAI.player.transform.position - transform.position;
		var angle = Utils.AngleBetween(transform.forward, dirToPlayer, Vector3.up);
		transform.rotation = Utils.LookAt(transform, enemyBasicAI.player.transform.position, new Vector3(1, 0, 1), Time.deltaTime * enemyBasicAI.rotationSpeed);
		if (combatMoveTime < Time.time)
		{
			if (enemyBasicAI.player.GetAttackStrenght() > 0 && enemyBasicAI.distanceToPlayer <= attackRange)
			{
				// The end time of move 2 also becomes blockingTime, so this move counts as
				// blocking.
				combatMoveTime = enemyBasicAI.Attack(2, 0.5f);
				blockingTime = combatMoveTime;
			}
			else if (cooldownTime > Time.time)
			{
				// Turn clips play at 5 degrees or more to either side when they are set. Otherwise
				// the soldier idles with IdleSword.
				if (angle <= -5 && !(enemyBasicAI.turnLeftClip == null))
					enemyBasicAI.meshAnimation.CrossFade(enemyBasicAI.turnLeftClip.name);
				else if (angle >= 5 && !(enemyBasicAI.turnRightClip == null))
					enemyBasicAI.meshAnimation.CrossFade(enemyBasicAI.turnRightClip.name);
				else
					enemyBasicAI.meshAnimation.CrossFade("IdleSword");
			}
			else if (enemyBasicAI.distanceToPlayer <= attackRange)
			{
				// Integer Random.Range excludes its upper bound, so this picks move 0 or 1.
				combatMoveTime = enemyBasicAI.Attack(UnityEngine.Random.Range(0, 2));
				cooldownTime = combatMoveTime + attackInterval;
			}
			else
				enemyBasicAI.Walk();
		}
		// Both flags follow the time left on the move chosen above, and blocking takes precedence.
		enemyBasicAI.blocking = blockingTime > Time.time;
		enemyBasicAI.attacking = !enemyBasicAI.blocking && combatMoveTime > Time.time;
	}
}
