/*
 * Drives a skeleton leader that, once awake, loops through timed lead phases. The phases are a
 * lead-attack animation, a lead-attack window, a lead-retreat animation and a lead-retreat window.
 * ResetLeadTimers turns these into absolute deadlines. Update checks them in order, so the first
 * deadline not yet passed picks the branch. With no commanded objects only the retreat window is
 * scheduled. Other objects register through AddCommanded or RemoveCommanded and can query
 * IsCommandingAttack or IsCommandingRetreat. Until enemyBasicAI.wakeUp is set, Update only starts
 * WakeUp, which the wakingUp flag keeps to one run.
 */
using System;
using System.Collections;
using UnityEngine;
[Serializable]
[RequireComponent(typeof(EnemyBasicAI))]
[RequireComponent(typeof(SkeletonIdleBehavior))]
public class BullSkeletonFoundPlayerBehavior : MonoBehaviour
{
	private EnemyBasicAI enemyBasicAI;
	private SkeletonIdleBehavior skeletonIdleBehavior;
	public float attackRange;
	public float attackInterval;
	public float haltedRange;
	public float pushRange;
	public float leadAttackInterval;
	public AudioClip[] leadAudioClips;
	public AudioClip[] retreatAudioClips;
	public AudioClip[] wakeUpAudioClips;
	private float combatMoveTime;
	private float cooldownTime;
	/// <summary>
	/// True while the leader is charging. It lets a running attack keep moving forward and allows
	/// the Attack(0) strike.
	/// </summary>
	private bool running;
	private float leadAttackTime;
	private float leadRetreatTime;
	private float leadAttackAnimTime;
	private float leadRetreatAnimTime;
	private ArrayList commanded;
	private bool wakingUp;

	public BullSkeletonFoundPlayerBehavior()
	{
		running = true;
		// The -1 values put every deadline in the past until ResetLeadTimers schedules real ones.
		leadAttackTime = -1;
		leadRetreatTime = -1;
		leadAttackAnimTime = -1;
		leadRetreatAnimTime = -1;
	}

	public virtual void Awake()
	{
		enemyBasicAI = GetComponent<EnemyBasicAI>();
		skeletonIdleBehavior = GetComponent<SkeletonIdleBehavior>();
		commanded = new ArrayList();
	}

	public virtual void Start()
	{
		ResetLeadTimers();
	}

	public virtual void Update()
	{
		if (!enemyBasicAI.wakeUp) { StartCoroutine(WakeUp()); return; }
		Vector3 direction = enemyBasicAI.player.transform.position - transform.position;
		transform.rotation = Utils.LookAt(transform, enemyBasicAI.player.transform.position, new Vector3(1, 0, 1), Time.deltaTime * enemyBasicAI.rotationSpeed);
		float angle = Vector3.Angle(transform.forward, direction);
		if (leadAttackAnimTime >= Time.time)
		{
			enemyBasicAI.meshAnimation.Play("LeadAttack", PlayMode.StopAll);
		}
		else if (leadAttackTime >= Time.time)
		{
			// While an attack move is in progress nothing else is issued, so the move plays out.
			if (combatMoveTime >= Time.time)
			{
				;
			}
			else if (cooldownTime >= Time.time)
			{
				// CheckDistance probes 1.5 units backward from the collider centre. The leader
				// backs off at -0.5 only when no obstacle lies within 1.25.
				if (enemyBasicAI.CheckDistance(collider.bounds.center, -transform.forward, 1.5f) <= 1.25f)
				{
					;
				}
				else
				{
					enemyBasicAI.Run(-0.5f);
				}
			}
			else if (enemyBasicAI.distanceToPlayer <= pushRange && angle <= 15)
			{
				combatMoveTime = enemyBasicAI.Attack(1);
				// Cooldown ends after the move plus a scaled interval. For example, a move ending
				// at 10 with interval 2 and randomFactor 1.5 gives a cooldown until 13.
				cooldownTime = combatMoveTime + attackInterval * enemyBasicAI.randomFactor;
			}
			else if (Utils.IsBetween(enemyBasicAI.distanceToPlayer, 0.7f * enemyBasicAI.visionRange, 0.8f * enemyBasicAI.visionRange))
			{
				enemyBasicAI.meshAnimation.CrossFade("Idle", 0.5f);
			}
			else if (enemyBasicAI.distanceToPlayer > 0.8f * enemyBasicAI.visionRange)
			{
				enemyBasicAI.Run();
			}
			else if (enemyBasicAI.CheckDistance(collider.bounds.center, -transform.forward, 1.5f) <= 1.25f)
			{
				enemyBasicAI.meshAnimation.CrossFade("Idle", 0.5f);
			}
			else
			{
				enemyBasicAI.Run(-0.5f);
			}
		}
		else if (leadRetreatAnimTime >= Time.time)
		{
			enemyBasicAI.meshAnimation.Play("LeadRetreat", PlayMode.StopAll);
			running = true;
		}
		else if (leadRetreatTime >= Time.time)
		{
			if (combatMoveTime >= Time.time)
			{
				if (running)
				{
					// A charge that turns into an attack keeps pushing forward at runSpeed until
					// the move ends.
					rigidbody.MovePosition(transform.position + transform.forward * enemyBasicAI.runSpeed * Time.deltaTime);
				}
			}
			else if (cooldownTime >= Time.time)
			{
				transform.rotation = Utils.LookAt(transform, enemyBasicAI.player.transform.position, new Vector3(1, 0, 1), Time.deltaTime * enemyBasicAI.rotationSpeed);
				enemyBasicAI.meshAnimation.Play("Idle", PlayMode.StopAll);
				running = false;
			}
			else if (enemyBasicAI.distanceToPlayer <= attackRange && angle <= 30)
			{
				// The integer Random.Range excludes its upper bound, so the attack index is 2 to
				// 5.
				combatMoveTime = enemyBasicAI.Attack(UnityEngine.Random.Range(2, 6));
				cooldownTime = combatMoveTime + attackInterval * enemyBasicAI.randomFactor;
				running = false;
			}
			else if ((running) && enemyBasicAI.distanceToPlayer <= haltedRange && angle <= 15)
			{
				combatMoveTime = enemyBasicAI.Attack(0);
				// The charge strike gets no extra interval, so cooldown ends with the move.
				cooldownTime = combatMoveTime;
			}
			else if (enemyBasicAI.distanceToPlayer > attackRange)
			{
				enemyBasicAI.Run();
				running = true;
			}
			else
			{
				transform.rotation = Utils.LookAt(transform, enemyBasicAI.player.transform.position, new Vector3(1, 0, 1), Time.deltaTime * enemyBasicAI.rotationSpeed);
				enemyBasicAI.meshAnimation.Play("Idle", PlayMode.StopAll);
				running = false;
			}
		}
		else
		{
			// Reached only after every deadline has passed, which starts the next cycle.
			ResetLeadTimers();
		}
		// attacking is true only while an attack move is still running.
		enemyBasicAI.attacking = combatMoveTime > Time.time;
	}

	private IEnumerator WakeUp()
	{
		if (!wakingUp)
		{
			wakingUp = true;
			var fireFX1 = transform.Find("Armature/EyeFX_L/HadesFireFX").gameObject;
			fireFX1.SetActive(true);
			var fireFX2 = transform.Find("Armature/EyeFX_R/HadesFireFX").gameObject;
			fireFX2.SetActive(true);
			// The stand-up clip and wake-up audio play only when no move-to-position is needed;
			// otherwise waking is immediate.
			if (!enemyBasicAI.HasToMoveToPosition())
			{
				enemyBasicAI.meshAnimation.Play(skeletonIdleBehavior.standUpClip.name, PlayMode.StopAll);
				enemyBasicAI.PlayRandomClip(wakeUpAudioClips);
				yield return new WaitForSeconds(skeletonIdleBehavior.standUpClip.length);
			}
			tag = "Enemy";
			enemyBasicAI.wakeUp = true;
		}
	}

	private void ResetLeadTimers()
	{
		if (commanded.Count > 0)
		{
			// Deadlines chain one after another. At time 5, with LeadAttack 2 s, interval 4 and
			// LeadRetreat 1 s, they become 7, 11, 12 and 16.
			leadAttackAnimTime = Time.time + enemyBasicAI.meshAnimation["LeadAttack"].length;
			leadAttackTime = leadAttackAnimTime + leadAttackInterval;
			leadRetreatAnimTime = leadAttackTime + enemyBasicAI.meshAnimation["LeadRetreat"].length;
			leadRetreatTime = leadRetreatAnimTime + leadAttackInterval;
		}
		else
		{
			// The other three timers stay in the past, so Update goes straight to the retreat
			// window.
			leadRetreatTime = Time.time + leadAttackInterval;
		}
	}

	public virtual bool IsCommandingAttack()
	{
		return leadAttackTime > Time.time;
	}

	public virtual bool IsCommandingRetreat()
	{
		return leadRetreatTime > Time.time;
	}

	public virtual void AddCommanded(GameObject other)
	{
		commanded.Add(other);
	}

	public virtual void RemoveCommanded(GameObject other)
	{
		commanded.Remove(other);
	}
}
