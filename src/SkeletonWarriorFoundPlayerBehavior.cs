/*
 * Drives a skeleton warrior in combat. Update starts the wake-up coroutine until
 * enemyBasicAI.wakeUp is set; then, while the commander orders an attack, it turns toward the
 * player and chooses between idling through cooldown, attacking, running and walking. The
 * remaining health fraction scales its cooldown and walk argument, and a resurrected instance is
 * reset in Awake so that it wakes up again.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
[RequireComponent(typeof(EnemyBasicAI))]
[RequireComponent(typeof(SkeletonIdleBehavior))]
public class SkeletonWarriorFoundPlayerBehavior : MonoBehaviour
{
	private EnemyBasicAI enemyBasicAI;

	private SkeletonIdleBehavior skeletonIdleBehavior;

	public float attackRange;

	public float attackInterval;

	public float runInterval;

	public AudioClip[] wakeUpAudioClips;

	private float cooldownTime;

	private float combatMoveTime;

	private float walkingTime;

	private float runningTime;

	private float rageFactor;

	private bool wakingUp;

	public virtual void Awake()
	{
		enemyBasicAI = GetComponent<EnemyBasicAI>();
		skeletonIdleBehavior = GetComponent<SkeletonIdleBehavior>();
		// An instance flagged as resurrected is shown standing, and its wake flags are cleared so
		// that WakeUp runs again on the next Update.
		if (enemyBasicAI.ressurected)
		{
			Ressurect();
		}
	}

	public virtual void Start()
	{
		skeletonIdleBehavior.FindCommander();
	}

	public virtual void Update()
	{
		if (!enemyBasicAI.wakeUp)
		{
			StartCoroutine(WakeUp());
		}
		else
		{
			// Health fraction: at 50 of 100 health it is 0.5, which halves the cooldown below and
			// passes 1.5 instead of 1 to Walk.
			rageFactor = enemyBasicAI.health / enemyBasicAI.maxHealth;
			if (skeletonIdleBehavior.CommanderIsCommandingAttack())
			{
				// Once walkingTime passes, runningTime is pushed ahead every frame, which enables
				// running and the index-2 attack. An attack resets runningTime to 0 and puts
				// walkingTime runInterval ahead; with runInterval 3, an attack at 10 allows only
				// walking and indices 0 or 1 until 13.
				if (walkingTime < Time.time)
				{
					runningTime = runInterval + Time.time;
				}
				transform.rotation = Utils.LookAt(transform, enemyBasicAI.player.transform.position, new Vector3(1f, 0f, 1f), ((combatMoveTime >= Time.time) ? 0.5f : 1f) * Time.deltaTime * enemyBasicAI.rotationSpeed);
				Vector3 toPlayer = enemyBasicAI.player.transform.position - transform.position;
				toPlayer.y = 0f;
				if (combatMoveTime <= Time.time)
				{
					if (cooldownTime > Time.time)
					{
						enemyBasicAI.meshAnimation.PlayQueued(skeletonIdleBehavior.idleClip.name, QueueMode.CompleteOthers);
					}
					else if (enemyBasicAI.distanceToPlayer <= attackRange)
					{
						// Random.Range with int bounds excludes the upper bound, so this gives 0
						// or 1.
						combatMoveTime = enemyBasicAI.Attack((runningTime <= Time.time) ? UnityEngine.Random.Range(0, 2) : 2);
						cooldownTime = combatMoveTime + attackInterval * rageFactor;
						runningTime = 0f;
						walkingTime = runInterval + Time.time;
					}
					else if (runningTime > Time.time && Vector3.Angle(transform.forward, toPlayer) <= 15f)
					{
						enemyBasicAI.Run();
					}
					else
					{
						enemyBasicAI.Walk(2f - 1f * rageFactor);
					}
				}
			}
			else if (skeletonIdleBehavior.CommanderIsCommandingRetreat())
			{
				skeletonIdleBehavior.Retreat();
			}
			enemyBasicAI.attacking = combatMoveTime > Time.time;
		}
	}

	private IEnumerator WakeUp()
	{
		if (!wakingUp)
		{
			wakingUp = true;
			GameObject fireFX1 = transform.Find("Armature/EyeFX_L/HadesFireFX").gameObject;
			fireFX1.SetActive(true);
			GameObject fireFX2 = transform.Find("Armature/EyeFX_R/HadesFireFX").gameObject;
			fireFX2.SetActive(true);
			if (!enemyBasicAI.HasToMoveToPosition())
			{
				// Play with StopAll cuts off any running animation before the stand-up clip.
				enemyBasicAI.meshAnimation.Play(skeletonIdleBehavior.standUpClip.name, PlayMode.StopAll);
				enemyBasicAI.PlayRandomClip(wakeUpAudioClips);
				yield return new WaitForSeconds(skeletonIdleBehavior.standUpClip.length);
			}
			tag = "Enemy";
			skeletonIdleBehavior.standUpCollider.SetActive(true);
			skeletonIdleBehavior.idleDownCollider.SetActive(false);
			enemyBasicAI.wakeUp = true;
		}
	}

	private void Ressurect()
	{
		tag = "Enemy";
		GameObject fireFX1 = transform.Find("Armature/EyeFX_L/HadesFireFX").gameObject;
		fireFX1.SetActive(true);
		GameObject fireFX2 = transform.Find("Armature/EyeFX_R/HadesFireFX").gameObject;
		fireFX2.SetActive(true);
		enemyBasicAI.meshAnimation.Play(skeletonIdleBehavior.idleClip.name, PlayMode.StopAll);
		skeletonIdleBehavior.standUpCollider.SetActive(true);
		skeletonIdleBehavior.idleDownCollider.SetActive(false);
		wakingUp = false;
		enemyBasicAI.wakeUp = false;
	}
}
