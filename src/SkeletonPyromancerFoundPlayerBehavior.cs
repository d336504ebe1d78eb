/*
 * Drives a skeleton pyromancer in combat. Until enemyBasicAI.wakeUp is set, Update only starts the
 * wake-up coroutine; afterwards, while the commander orders an attack, it picks one action per
 * decision: raise a nearby dead body, wait out the cooldown, flame, firewall, fireball, or walk
 * toward the player. Each attack stores the end time returned by enemyBasicAI.Attack in
 * combatMoveTime and derives cooldownTime from it, and a coroutine then times that attack's
 * effects. Effect objects are found in Awake, and some are detached during attacks, so OnDestroy
 * removes them explicitly.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
[RequireComponent(typeof(EnemyBasicAI))]
[RequireComponent(typeof(SkeletonIdleBehavior))]
public class SkeletonPyromancerFoundPlayerBehavior : MonoBehaviour
{
	private EnemyBasicAI enemyBasicAI;

	private SkeletonIdleBehavior skeletonIdleBehavior;

	public float fireballRange;

	public float firewallRange;

	public float flameRange;

	public float ressurectRange;

	public float attackInterval;

	public float ressurectInterval;

	public AudioClip[] wakeUpAudioClips;

	/// <summary>
	/// Time after which a new attack may start; it is set to the move's end time plus
	/// attackInterval.
	/// </summary>
	private float cooldownTime;

	/// <summary>
	/// End time of the current combat move. Update makes no new decision while Time.time is below
	/// it.
	/// </summary>
	private float combatMoveTime;

	/// <summary>
	/// Earliest time a new dead body is searched for; after each raise it is set to cooldownTime
	/// plus ressurectInterval.
	/// </summary>
	private float ressurectTime;

	private bool wakeUp;

	private GameObject flameGO;

	public GameObject[] fireballsGO;

	private int fireballIdx;

	private GameObject[] firewallsGO;

	private GameObject ressurectGO;

	/// <summary>
	/// Body chosen by FindRessurectable; while it is set, Update turns toward it instead of the
	/// player, and Ressurect clears it.
	/// </summary>
	private GameObject targetDeadBody;

	/// <summary>
	/// Guards WakeUp, which Update starts every frame until enemyBasicAI.wakeUp is set, so only the
	/// first call does the work.
	/// </summary>
	private bool wakingUp;

	public bool changeTagOnWakeUp;

	public SkeletonPyromancerFoundPlayerBehavior()
	{
		changeTagOnWakeUp = true;
	}

	public virtual void Awake()
	{
		enemyBasicAI = GetComponent<EnemyBasicAI>();
		skeletonIdleBehavior = GetComponent<SkeletonIdleBehavior>();
		flameGO = transform.Find("HadesFlame").gameObject;
		// Slot 0 is the firewall base and slots 1 to 5 are its children, so moving the base
		// carries all five walls.
		firewallsGO = new GameObject[6];
		firewallsGO[0] = transform.Find("HadesFirewallBase").gameObject;
		firewallsGO[1] = transform.Find("HadesFirewallBase/HadesFirewall1").gameObject;
		firewallsGO[2] = transform.Find("HadesFirewallBase/HadesFirewall2").gameObject;
		firewallsGO[3] = transform.Find("HadesFirewallBase/HadesFirewall3").gameObject;
		firewallsGO[4] = transform.Find("HadesFirewallBase/HadesFirewall4").gameObject;
		firewallsGO[5] = transform.Find("HadesFirewallBase/HadesFirewall5").gameObject;
		ressurectGO = transform.Find("HadesRessurect").gameObject;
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
			if (skeletonIdleBehavior.CommanderIsCommandingAttack())
			{
				if (combatMoveTime < Time.time)
				{
					Vector3 toTarget = default(Vector3);
					// The search runs only after the resurrect delay and only when no body is
					// targeted; a found body stays the target until it is raised or destroyed.
					if (ressurectTime < Time.time && targetDeadBody == null)
					{
						targetDeadBody = FindRessurectable();
					}
					if (targetDeadBody != null)
					{
						toTarget = targetDeadBody.transform.position - transform.position;
						transform.rotation = Utils.LookAt(transform, targetDeadBody.transform.position, new Vector3(1f, 0f, 1f), ((combatMoveTime >= Time.time) ? 0.5f : 1f) * Time.deltaTime * enemyBasicAI.rotationSpeed);
					}
					else
					{
						toTarget = enemyBasicAI.player.transform.position - transform.position;
						transform.rotation = Utils.LookAt(transform, enemyBasicAI.player.transform.position, new Vector3(1f, 0f, 1f), ((combatMoveTime >= Time.time) ? 0.5f : 1f) * Time.deltaTime * enemyBasicAI.rotationSpeed);
					}
					// A body target overrides every attack: within ressurectRange it starts the
					// raise move, otherwise it keeps walking. Example: Attack returns 12,
					// attackInterval 2 and ressurectInterval 10 give a cooldown end of 14 and the
					// next search at 24.
					if (targetDeadBody != null)
					{
						if (toTarget.magnitude <= ressurectRange)
						{
							combatMoveTime = enemyBasicAI.Attack(3);
							cooldownTime = combatMoveTime + attackInterval;
							ressurectTime = cooldownTime + ressurectInterval;
							StartCoroutine(Ressurect());
						}
						else
						{
							enemyBasicAI.Walk();
						}
					}
					else if (cooldownTime > Time.time)
					{
						// During cooldown it backs off while the player is within three quarters
						// of firewallRange (6 with a range of 8) and CheckDistance behind it
						// exceeds 0.5; otherwise it idles.
						if (enemyBasicAI.distanceToPlayer <= firewallRange * 0.75f && enemyBasicAI.CheckDistance(collider.bounds.center, -transform.forward, 0.75f) > 0.5f)
						{
							enemyBasicAI.Walk(-1f);
						}
						else
						{
							enemyBasicAI.meshAnimation.PlayQueued(skeletonIdleBehavior.idleClip.name, QueueMode.CompleteOthers);
						}
					}
					else if (enemyBasicAI.distanceToPlayer <= flameRange && Vector3.Angle(transform.forward, toTarget) <= 30f)
					{
						// Flame is tried first and needs the player within 30 degrees of facing;
						// the firewall needs 15 degrees and the fireball 5, so a longer reach
						// demands a tighter aim.
						combatMoveTime = enemyBasicAI.Attack(0);
						cooldownTime = combatMoveTime + attackInterval;
						StartCoroutine(FrontalAttack());
					}
					else if (enemyBasicAI.distanceToPlayer <= firewallRange && Vector3.Angle(transform.forward, toTarget) <= 15f)
					{
						combatMoveTime = enemyBasicAI.Attack(1);
						cooldownTime = combatMoveTime + attackInterval;
						StartCoroutine(HorizontalAttack());
					}
					else if (fireballsGO != null && fireballsGO.Length > 0 && enemyBasicAI.distanceToPlayer <= fireballRange)
					{
						// In fireball range but off aim, it idles while the LookAt above keeps
						// turning it toward the player.
						if (Vector3.Angle(transform.forward, toTarget) <= 5f)
						{
							combatMoveTime = enemyBasicAI.Attack(2);
							cooldownTime = combatMoveTime + attackInterval;
							StartCoroutine(FireballThrow());
						}
						else
						{
							enemyBasicAI.meshAnimation.PlayQueued(skeletonIdleBehavior.idleClip.name, QueueMode.CompleteOthers);
						}
					}
					else
					{
						enemyBasicAI.Walk();
					}
				}
			}
			else if (skeletonIdleBehavior.CommanderIsCommandingRetreat())
			{
				skeletonIdleBehavior.Retreat();
			}
			// Set every frame from combatMoveTime, so it turns false once the move's end time
			// passes.
			enemyBasicAI.attacking = combatMoveTime > Time.time;
		}
	}

	private IEnumerator FireballThrow()
	{
		Transform leftItemTransform = transform.Find("Armature/Item_L");
		// The fireball is disabled and parked at the left hand for the 0.35 second wind-up, then
		// released into the world with the caster's rotation.
		fireballsGO[fireballIdx].SetActive(false);
		fireballsGO[fireballIdx].transform.parent = leftItemTransform;
		fireballsGO[fireballIdx].transform.localPosition = Vector3.zero;
		yield return new WaitForSeconds(0.35f);
		fireballsGO[fireballIdx].transform.parent = null;
		fireballsGO[fireballIdx].transform.rotation = transform.rotation;
		fireballsGO[fireballIdx].GetComponent<DamageArea>().attackStrength = enemyBasicAI.GetCurrentCombatMove().strength;
		fireballsGO[fireballIdx].SetActive(true);
		// Round robin over the pool: with three fireballs the index goes 0, 1, 2, 0.
		fireballIdx = ((fireballIdx + 1 < fireballsGO.Length) ? (fireballIdx + 1) : 0);
	}

	private IEnumerator FrontalAttack()
	{
		// The flame starts 0.15 seconds in and is hidden again after its particle system's
		// duration.
		yield return new WaitForSeconds(0.15f);
		GameObject flame = transform.Find("HadesFlame").gameObject;
		flame.SetActive(true);
		flame.particleSystem.Play();
		yield return new WaitForSeconds(flame.particleSystem.duration);
		flame.SetActive(false);
	}

	private IEnumerator HorizontalAttack()
	{
		// Detaching the base keeps the walls where they were cast while the caster moves; wall 1,
		// then walls 2 and 3, then walls 4 and 5 appear at 0.2, 0.325 and 0.45 seconds.
		firewallsGO[0].transform.parent = null;
		yield return new WaitForSeconds(0.2f);
		firewallsGO[1].GetComponent<DamageArea>().attackStrength = enemyBasicAI.GetCurrentCombatMove().strength;
		firewallsGO[1].SetActive(true);
		firewallsGO[1].particleSystem.Play();
		yield return new WaitForSeconds(0.125f);
		firewallsGO[2].GetComponent<DamageArea>().attackStrength = enemyBasicAI.GetCurrentCombatMove().strength;
		firewallsGO[2].SetActive(true);
		firewallsGO[2].particleSystem.Play();
		firewallsGO[3].GetComponent<DamageArea>().attackStrength = enemyBasicAI.GetCurrentCombatMove().strength;
		firewallsGO[3].SetActive(true);
		firewallsGO[3].particleSystem.Play();
		yield return new WaitForSeconds(0.125f);
		firewallsGO[4].GetComponent<DamageArea>().attackStrength = enemyBasicAI.GetCurrentCombatMove().strength;
		firewallsGO[4].SetActive(true);
		firewallsGO[4].particleSystem.Play();
		firewallsGO[5].GetComponent<DamageArea>().attackStrength = enemyBasicAI.GetCurrentCombatMove().strength;
		firewallsGO[5].SetActive(true);
		firewallsGO[5].particleSystem.Play();
		yield return new WaitForSeconds(2.05f);
		// After 2.05 seconds the base is reattached with a zeroed local pose, and each wall's
		// particles are cleared before it is hidden, so the next cast starts from the caster.
		firewallsGO[0].transform.parent = transform;
		firewallsGO[0].transform.localPosition = Vector3.zero;
		firewallsGO[0].transform.localRotation = Quaternion.identity;
		firewallsGO[1].particleSystem.Clear();
		firewallsGO[2].particleSystem.Clear();
		firewallsGO[3].particleSystem.Clear();
		firewallsGO[4].particleSystem.Clear();
		firewallsGO[5].particleSystem.Clear();
		firewallsGO[1].SetActive(false);
		firewallsGO[2].SetActive(false);
		firewallsGO[3].SetActive(false);
		firewallsGO[4].SetActive(false);
		firewallsGO[5].SetActive(false);
	}

	private GameObject FindRessurectable()
	{
		GameObject[] deadBodies = GameObject.FindGameObjectsWithTag("DeadBody");
		GameObject nearest = null;
		int layerMask = 257;
		// Starting the best distance at visionRange limits candidates to bodies closer than that
		// range.
		float nearestDistance = enemyBasicAI.visionRange;
		for (int i = 0; i < deadBodies.Length; i++)
		{
			GameObject deadBody = deadBodies[i];
			// Bodies without EnableRessurection are skipped because Ressurect reads livePrefab
			// from that component.
			if (deadBody.GetComponent<EnableRessurection>() == null)
			{
				continue;
			}
			float distance = Vector3.Distance(deadBody.collider.bounds.center, collider.bounds.center);
			// A body is kept only if it is nearer than the best so far and nothing on layerMask
			// lies on the line between the two collider centers.
			if (distance >= nearestDistance || Physics.Linecast(collider.bounds.center, deadBody.collider.bounds.center, layerMask))
			{
				continue;
			}
			nearestDistance = distance;
			nearest = deadBody;
		}
		return nearest;
	}

	private IEnumerator Ressurect()
	{
		yield return new WaitForSeconds(0.2f);
		// The target may have been destroyed during the 0.2 second wait; Unity's overloaded null
		// check covers that case.
		if (targetDeadBody != null)
		{
			GameObject livePrefab = targetDeadBody.GetComponent<EnableRessurection>().livePrefab;
			GameObject ressurected = (GameObject)UnityEngine.Object.Instantiate(livePrefab, targetDeadBody.transform.position, targetDeadBody.transform.rotation);
			// The raise effect is detached so it stays at the body's spot after the body is
			// destroyed.
			ressurectGO.transform.parent = null;
			ressurectGO.transform.position = targetDeadBody.transform.position;
			ressurectGO.transform.rotation = Quaternion.Euler(-90f, 0f, 0f);
			ressurectGO.SetActive(true);
			UnityEngine.Object.Destroy(targetDeadBody);
			EnemyBasicAI raisedAI = ressurected.GetComponent<EnemyBasicAI>();
			// The raised creature starts at half its prefab health and is flagged as resurrected.
			raisedAI.health = raisedAI.health / 2f;
			raisedAI.ressurected = true;
			targetDeadBody = null;
			yield return new WaitForSeconds(ressurectGO.particleSystem.duration);
			ressurectGO.SetActive(false);
			ressurectGO.transform.parent = transform;
			ressurectGO.transform.position = transform.position;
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
			GameObject handFX1 = transform.Find("Armature/Item_L/HadesFireballFX").gameObject;
			handFX1.SetActive(true);
			GameObject handFX2 = transform.Find("Armature/Item_R/HadesFireballFX").gameObject;
			handFX2.SetActive(true);
			// When enemyBasicAI must first move to a position, the stand-up animation, sound and
			// wait are skipped.
			if (!enemyBasicAI.HasToMoveToPosition())
			{
				enemyBasicAI.meshAnimation.CrossFade(skeletonIdleBehavior.standUpClip.name);
				enemyBasicAI.PlayRandomClip(wakeUpAudioClips);
				yield return new WaitForSeconds(skeletonIdleBehavior.standUpClip.length);
			}
			if (changeTagOnWakeUp)
			{
				tag = "Enemy";
			}
			skeletonIdleBehavior.standUpCollider.SetActive(true);
			skeletonIdleBehavior.idleDownCollider.SetActive(false);
			enemyBasicAI.wakeUp = true;
		}
	}

	/// <summary>
	/// Fireballs, the firewall base and the raise effect may be detached from this object, so they
	/// are destroyed explicitly with it.
	/// </summary>
	public virtual void OnDestroy()
	{
		for (int i = 0; i < fireballsGO.Length; i++)
		{
			UnityEngine.Object.Destroy(fireballsGO[i]);
		}
		UnityEngine.Object.Destroy(firewallsGO[0]);
		UnityEngine.Object.Destroy(ressurectGO);
	}
}
