/*
 * Drives a skeleton archer once it has found the player. It wakes up, then, while its commander
 * allows attacking, turns toward the player and chooses between melee, a bow shot or walking
 * closer, backing off during cooldown. It takes clips, colliders and commander orders from
 * SkeletonIdleBehavior, and movement, attacks and distances from EnemyBasicAI. An arrow is kept
 * parented to the left hand; Shoot releases it mid-attack and CreateArrow re-arms it after the
 * move. The absolute times combatMoveTime and cooldownTime gate every decision.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(EnemyBasicAI))]
[RequireComponent(typeof(SkeletonIdleBehavior))]
public class SkeletonArcherFoundPlayerBehavior : MonoBehaviour
{
	private EnemyBasicAI enemyBasicAI;
    private SkeletonIdleBehavior skeletonIdleBehavior;
    public float closeRange;
	public float longRange;
	public float attackInterval;
	public GameObject arrowPrefab;
    public AudioClip[] wakeUpAudioClips;
    /// <summary>
    /// Absolute time before which no new attack starts: the end of the move plus attackInterval.
    /// </summary>
    private float cooldownTime;
    /// <summary>
    /// Absolute time until which the current combat move counts as playing, set from the value
    /// Attack returns.
    /// </summary>
    private float combatMoveTime;
    private GameObject arrow;
    private GameObject bowString;
    private GameObject itemL;
    /// <summary>
    /// Guards WakeUp, because the coroutine is started every frame before waking and its body must
    /// run only once.
    /// </summary>
    private bool wakingUp;

	public SkeletonArcherFoundPlayerBehavior()
	{
	}

	public void Awake()
	{
		this.enemyBasicAI = this.GetComponent<EnemyBasicAI>();
		this.skeletonIdleBehavior = this.GetComponent<SkeletonIdleBehavior>();
		
        // These hierarchy paths must exist on the model; Shoot moves the bow string between them
        // to show the draw.
        bowString = transform.Find ("Armature/Item_R/BowOfBones/Armature/Bow/String").gameObject;
        itemL = transform.Find ("Armature/Item_L").gameObject;
        
        CreateArrow();
        
        // A resurrected skeleton skips the lying pose and is reset by Ressurect before its first
        // Update.
        if(this.enemyBasicAI.ressurected)
            this.Ressurect();
	}

	public void Start()
    {
        this.skeletonIdleBehavior.FindCommander();
    }

    public void Update()
    {
        // StartCoroutine runs every frame until wakeUp is set; the wakingUp flag makes all but the
        // first return at once.
        if(!this.enemyBasicAI.wakeUp)
            StartCoroutine(this.WakeUp());
        
        else
        {
            if(this.skeletonIdleBehavior.CommanderIsCommandingAttack())
            {
                // Turns only around the vertical axis, and at half rotation speed while a combat
                // move is still playing.
                transform.rotation = Utils.LookAt(transform, enemyBasicAI.player.transform.position, new Vector3(1, 0, 1), Time.deltaTime * (combatMoveTime < Time.time ? 1f : 0.5f) * enemyBasicAI.rotationSpeed);

                if(combatMoveTime <= Time.time)
                {
                    // During cooldown the archer backs away if it is within three quarters of
                    // longRange and more than 0.5 of space is measured behind; otherwise it idles.
                    // For example, with longRange 10 it backs off only inside 7.5.
                    if(cooldownTime > Time.time)
                    {
                        if(enemyBasicAI.distanceToPlayer <= (longRange * 0.75f) && enemyBasicAI.CheckDistance (collider.bounds.center, -transform.forward, 0.75f) > 0.5f)
                            enemyBasicAI.Walk(-1.5f);
														
                        else
                            enemyBasicAI.meshAnimation.PlayQueued(skeletonIdleBehavior.idleClip.name);
                    }
                    
                    else if(enemyBasicAI.distanceToPlayer <= closeRange)
                    {
                        // Random.Range with ints excludes the upper bound, so melee picks move 0
                        // or 1; move 2 is the shot.
                        combatMoveTime = enemyBasicAI.Attack (UnityEngine.Random.Range(0, 2));
                        cooldownTime = combatMoveTime + attackInterval;
                    }

                    else if(enemyBasicAI.distanceToPlayer <= longRange)
                    {
                        Vector3 playerPlanarPosition = enemyBasicAI.player.transform.position - transform.position;
                        playerPlanarPosition.y = 0;

                        // Fires only when aimed within 5 degrees on the horizontal plane.
                        // Otherwise it idles while the rotation above keeps turning it.
                        if(Vector3.Angle(transform.forward, playerPlanarPosition) <= 5)
                        {
                            combatMoveTime = enemyBasicAI.Attack (2);
                            cooldownTime = combatMoveTime + attackInterval;
                            
                            StartCoroutine(this.Shoot());
                        }

                        else
                            enemyBasicAI.meshAnimation.PlayQueued(skeletonIdleBehavior.idleClip.name);
                    }

                    else
                        enemyBasicAI.Walk();
                }
            }

            else if(this.skeletonIdleBehavior.CommanderIsCommandingRetreat())
                this.skeletonIdleBehavior.Retreat();

            this.enemyBasicAI.attacking = combatMoveTime > Time.time;
        }
    }

    public IEnumerator Shoot()
    {
        Transform bowStringOriParent = this.bowString.transform.parent;
        Vector3 bowStringOriPos = this.bowString.transform.localPosition;

        // The 0.2 s and 0.3 s waits time the draw and the release, so the arrow leaves 0.5 s after
        // Shoot starts.
        yield return new WaitForSeconds(0.2f);

        this.bowString.transform.parent = this.itemL.transform;
        this.bowString.transform.localPosition = Vector3.zero;
        this.bowString.transform.localRotation = Quaternion.Euler(0, 90, 0);

        yield return new WaitForSeconds(0.3f);

        // Damage is read from the current combat move at release time, so it matches the move
        // started by Attack(2).
        arrow.GetComponent<DamageArea>().attackStrength = this.enemyBasicAI.GetCurrentCombatMove().strength;
        arrow.GetComponent<ApplyBallistics>().enabled = true;
        arrow.GetComponent<ApplyBallistics>().flying = true;

        // Detaching the arrow and turning off kinematic hands it to physics. BallisticVel supplies
        // the launch velocity toward the centre of the player's collider.
        arrow.rigidbody.detectCollisions = true;
        arrow.rigidbody.isKinematic = false;
        arrow.transform.parent = null;
        arrow.rigidbody.velocity = Utils.BallisticVel (arrow.transform.position, this.enemyBasicAI.player.collider.bounds.center, 15, 12.5f);

        this.bowString.transform.parent = bowStringOriParent;
        this.bowString.transform.localPosition = bowStringOriPos;
        this.bowString.transform.localRotation = Quaternion.identity;

        // Waits out the rest of the combat move before re-arming, so a new arrow appears only
        // after the shot animation.
        yield return new WaitForSeconds (this.combatMoveTime - Time.time);
        this.CreateArrow();
    }
    
    private void CreateArrow()
    {
        GameObject leftItem = transform.Find ("Armature/Item_L").gameObject;
        
        // If an arrow object still exists, it is moved back to the hand. A new one is created only
        // when none exists or Unity reports it destroyed.
        if(arrow == null)
            arrow = (GameObject)Instantiate(this.arrowPrefab, leftItem.transform.position + leftItem.transform.right * -0.4f, leftItem.transform.rotation * Quaternion.Euler(0, -90, 0));

        else
        {
            arrow.transform.localPosition = leftItem.transform.position + leftItem.transform.right * -0.4f;
            arrow.transform.localRotation = leftItem.transform.rotation * Quaternion.Euler(0, -90, 0);
        }
	
        arrow.transform.parent = leftItem.transform;
        // While kinematic and with ballistics disabled, the arrow just follows the hand until
        // Shoot releases it.
        arrow.rigidbody.isKinematic = true;
        arrow.GetComponent<ApplyBallistics>().enabled = false;
    }

    private IEnumerator WakeUp()
    {
        if(!wakingUp)
        {
            wakingUp = true;
            
            GameObject fireFX1 = transform.Find ("Armature/EyeFX_L/HadesFireFX").gameObject;
            fireFX1.SetActive (true);
            GameObject fireFX2 = transform.Find ("Armature/EyeFX_R/HadesFireFX").gameObject;
            fireFX2.SetActive (true);

            // When the AI still has to move to a position, the stand-up clip and sound are skipped
            // and waking completes at once.
            if(!this.enemyBasicAI.HasToMoveToPosition())
            {
                enemyBasicAI.meshAnimation.Play(skeletonIdleBehavior.standUpClip.name, PlayMode.StopAll);
                enemyBasicAI.PlayRandomClip(wakeUpAudioClips);

                yield return new WaitForSeconds(skeletonIdleBehavior.standUpClip.length);
            }

            // Only after the stand-up finishes is the skeleton tagged Enemy and given its standing
            // collider.
            this.tag = "Enemy";
            this.skeletonIdleBehavior.standUpCollider.SetActive(true);
            this.skeletonIdleBehavior.idleDownCollider.SetActive(false);

            this.enemyBasicAI.wakeUp = true;
        }
    }
    
    private void Ressurect()
    {
        this.tag = "Enemy";
        
        GameObject fireFX1 = transform.Find ("Armature/EyeFX_L/HadesFireFX").gameObject;
        fireFX1.SetActive (true);
        GameObject fireFX2 = transform.Find ("Armature/EyeFX_R/HadesFireFX").gameObject;
        fireFX2.SetActive (true);

        enemyBasicAI.meshAnimation.Play(skeletonIdleBehavior.idleClip.name, PlayMode.StopAll);

        this.skeletonIdleBehavior.standUpCollider.SetActive(true);
        this.skeletonIdleBehavior.idleDownCollider.SetActive(false);
        
        // Clearing both flags makes Update start WakeUp again, so a resurrected skeleton still
        // goes through waking before it fights.
        this.wakingUp = false;
        this.enemyBasicAI.wakeUp = false;
    }
}
