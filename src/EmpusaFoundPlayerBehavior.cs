/*
 * Drives an enemy once it has found the player. A wake-up coroutine plays its animation, then
 * enables objects, widens vision and sets wakeUp, which gates all of Update. Update then turns
 * toward the player and, whenever the current combat move has ended, chooses one of four actions:
 * idle during cooldown, hide when health is low, attack in range, or walk. Hide and Show swap the
 * tag, physics, layer and objects. hideTime pauses the AI while hidden, and the hiding and showing
 * flags keep Show from restarting every frame.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
[RequireComponent(typeof(EnemyBasicAI))]
public class EmpusaFoundPlayerBehavior : MonoBehaviour
{
	private EnemyBasicAI enemyBasicAI;
	
	public float attackRange;
	public float attackInterval;
	public float strongAttackInterval;
	public float lifeSteal;
	
	public GameObject[] enableOnWakeUp;
	public float visionRangeOnWakeUp;

	public float showHideInterval;
	public EnableOrDisable onHide;
	public EnableOrDisable onShow;
	public AudioClip[] hideAudioClips;
	public AudioClip[] showAudioClips;
	
	private float cooldownTime;
	private float combatMoveTime;
	/// <summary>
	/// Starts negative so the first in-range attack takes the index 2-or-3 branch.
	/// </summary>
	private float strongAttackTime = -1f;
	
	/// <summary>
	/// Starts negative so Update acts as soon as wakeUp is set.
	/// </summary>
	private float hideTime = -1f;
	private float hideAgainTime = -1f;
	private bool hiding;
	private bool showing = true;
	
	public void Awake()
	{
		enemyBasicAI = GetComponent<EnemyBasicAI>();
	}
	
	public void Start()
	{
		StartCoroutine(WakeUp());
	}
	
	private IEnumerator WakeUp()
	{
		// Wake Up Animation and Audio
		enemyBasicAI.meshAnimation.CrossFade("FoundPlayer");
		
		// The AI stays inactive until the whole FoundPlayer clip has played.
		yield return new WaitForSeconds(enemyBasicAI.meshAnimation["FoundPlayer"].length);

		foreach(GameObject go in enableOnWakeUp)
			go.SetActive(true);
		
		// Vision range increase
		enemyBasicAI.visionRange = visionRangeOnWakeUp;
		
		// Set Enemy Tag
		tag = "Enemy";

		// Set wakeUp
		enemyBasicAI.wakeUp = true;
	}
	
	public void Update()
	{
		// Ia si es despert i no ferit fa cosetes
		if(enemyBasicAI.wakeUp && hideTime < Time.time)
		{
			if(hiding)
				StartCoroutine(Show());
			else
			{
				transform.rotation = Utils.LookAt(transform, enemyBasicAI.player.transform.position, new Vector3(1,0,1), Time.deltaTime * enemyBasicAI.rotationSpeed);
				
				if(combatMoveTime < Time.time)
				{
					if(cooldownTime > Time.time)
					{
						enemyBasicAI.meshAnimation.PlayQueued("Idle2");
					}
					else if(enemyBasicAI.health < enemyBasicAI.maxHealth/4f && hideAgainTime < Time.time)
					{
						// With maxHealth 100, this triggers below 25 health, and not again before
						// hideAgainTime.
						StartCoroutine(Hide());
					}
					else if(enemyBasicAI.distanceToPlayer <= attackRange)
					{
						if(strongAttackTime <= Time.time)
						{
							// Integer Random.Range excludes the max, so the index is 2 or 3. The
							// returned time ends the move, and this branch is locked out for a
							// randomized interval after the cooldown.
							combatMoveTime = enemyBasicAI.Attack(Random.Range(2, 4));
							cooldownTime = combatMoveTime + attackInterval;
							strongAttackTime = cooldownTime + strongAttackInterval * enemyBasicAI.randomFactor;
						}
						else
						{
							// Yields 0 or 1; only index 1 heals by lifeSteal.
							int strongAttack = Random.Range(0, 2);
							combatMoveTime = enemyBasicAI.Attack(strongAttack);
							cooldownTime = combatMoveTime + attackInterval;
							
							// Add lifesteal if it's a strong attack
							if(strongAttack == 1)
								enemyBasicAI.health += lifeSteal;
						}
					}
					// Si el player esta fora el radi de l'atac? fes moviment
					else
					{
						enemyBasicAI.Walk();
					}
				}
				
				// Stays true only while the current move is still running and the enemy is not
				// blocking.
				enemyBasicAI.attacking = (!enemyBasicAI.blocking) && (combatMoveTime > Time.time);
			}
		}
	}
	
	private IEnumerator Hide()
	{
		hiding = true;
		showing = false;
		
		// For example, at time 10 with a 3-second interval and a 1-second Hide clip, hideTime is
		// 14 and hideAgainTime is 17.
		hideTime = Time.time + showHideInterval + enemyBasicAI.meshAnimation["Hide"].length;
		hideAgainTime = hideTime + showHideInterval;
		
		tag = "Untagged";
		rigidbody.isKinematic = true;
		gameObject.layer = 14;
		
		enemyBasicAI.meshAnimation.CrossFade("Hide");
		enemyBasicAI.PlayRandomClip(hideAudioClips);
		
		yield return new WaitForSeconds(enemyBasicAI.meshAnimation["Hide"].length);
		
		onHide.EnableGameObjects();
		onHide.DisableGameObjects();
	}
	
	private IEnumerator Show()
	{
		// Update calls Show every frame until hiding clears, so this guard stops it from
		// restarting.
		if(!showing)
		{
			showing = true;
			
			onShow.EnableGameObjects();
			onShow.DisableGameObjects();
			
			enemyBasicAI.meshAnimation.CrossFade("Show");
			enemyBasicAI.PlayRandomClip(showAudioClips);
			
			yield return new WaitForSeconds(enemyBasicAI.meshAnimation["Show"].length);
			
			tag = "Enemy";
			rigidbody.isKinematic = false;
			gameObject.layer = 2;
			
			hiding = false;
		}
	}
}
