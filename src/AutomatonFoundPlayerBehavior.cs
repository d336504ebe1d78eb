/*
 * Controls an automaton that fights with or without the spear owned by its AutomatonIdleBehavior,
 * whose withSpear and spear fields both behaviours share. While unarmed, fetching a visible spear
 * takes priority. Otherwise it faces the player and, once its cooldown ends, attacks with the
 * spear or its fists, throws the spear from long range, or walks closer. The throw coroutine
 * detaches the spear and sets findSpearTime, and OnTriggerEnter re-arms the automaton when it
 * touches the spear again.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
[RequireComponent(typeof (AutomatonIdleBehavior))]
[RequireComponent(typeof (EnemyBasicAI))]
public class AutomatonFoundPlayerBehavior : MonoBehaviour
{
    private EnemyBasicAI enemyBasicAI;
    private AutomatonIdleBehavior automatonIdleBehavior;
    public float attackRange;
    public float attackInterval;
    public float attackRangeWithSpear;
    public float attackIntervalWithSpear;
    public float throwSpearInterval;
    public float findSpearInterval;
    private float cooldownTime;
    private float combatMoveTime;
    private float throwSpearTime;
    private float findSpearTime;

    // Start is called once before Update() ------------------------------------
    void Awake()
    {
        enemyBasicAI = GetComponent<EnemyBasicAI>();
        automatonIdleBehavior = GetComponent<AutomatonIdleBehavior>();
    }

    // Called when object is enabled -------------------------------------------
    void OnEnable()
    {
        // Delays the first throw by throwSpearInterval after each enable.
        throwSpearTime = Time.time + throwSpearInterval;
    }

    // Update is called once per frame -----------------------------------------
    void Update()
    {
        // Seeking the spear waits until findSpearTime, set when a throw starts, has passed.
        if (!automatonIdleBehavior.withSpear && combatMoveTime < Time.time && findSpearTime < Time.time && SpearOnSight())
        {
            transform.rotation = Utils.LookAt(transform, automatonIdleBehavior.spear.transform.position, new Vector3(1, 0, 1), Time.deltaTime * enemyBasicAI.rotationSpeed);
            transform.rotation = transform.rotation * Quaternion.Euler(0, -5 * enemyBasicAI.CheckLateralCollision(), 0);
            // Spear collisions are switched on so that its contact with this object can fire
            // OnTriggerEnter.
            automatonIdleBehavior.spear.rigidbody.detectCollisions = true;
            enemyBasicAI.Walk();
        }
        else if (combatMoveTime < Time.time)
        {
            transform.rotation = Utils.LookAt(transform, enemyBasicAI.player.transform.position, new Vector3(1, 0, 1), Time.deltaTime * enemyBasicAI.rotationSpeed);
            Vector3 vectorToPlayer = enemyBasicAI.player.transform.position - transform.position;

            if (cooldownTime <= Time.time)
            {
                if (automatonIdleBehavior.withSpear && enemyBasicAI.distanceToPlayer <= attackRangeWithSpear)
                {
                    // Integer Random.Range(2, 5) picks move 2, 3 or 4; move 5 is kept for the
                    // throw.
                    combatMoveTime = enemyBasicAI.Attack(Random.Range(2, 5));
                    cooldownTime = combatMoveTime + attackIntervalWithSpear;
                }

                else if (!automatonIdleBehavior.withSpear && enemyBasicAI.distanceToPlayer <= attackRange)
                {
                    // Unarmed attacks use move 0 or 1.
                    combatMoveTime = enemyBasicAI.Attack(Random.Range(0, 2));
                    cooldownTime = combatMoveTime + attackInterval;
                }

                else if (automatonIdleBehavior.withSpear && throwSpearTime < Time.time && enemyBasicAI.distanceToPlayer > 1.5f * attackRangeWithSpear && Vector3.Angle(transform.forward, vectorToPlayer) <= 5)
                {
                    // A throw needs the spear in hand, an elapsed throw timer, the player beyond
                    // 1.5 times the spear range (past 3 for a range of 2) and a facing within 5
                    // degrees.
                    combatMoveTime = enemyBasicAI.Attack(5);
                    cooldownTime = combatMoveTime + attackIntervalWithSpear;
                    StartCoroutine(ThrowSpear());
                }

                else
                {
                    transform.rotation = transform.rotation * Quaternion.Euler(0, -5 * enemyBasicAI.CheckLateralCollision(), 0);

                    if (automatonIdleBehavior.withSpear)
                        WalkWithSpear(1);
                    else  
                        enemyBasicAI.Walk();
                }
            }
        }

        enemyBasicAI.attacking = combatMoveTime > Time.time;
    }

    /// <summary>
    /// speed scales the step, the animation playback and the footstep interval together; the time
    /// PlayRandomClip returns is stored back so the next clip is spaced from it.
    /// </summary>
    private void WalkWithSpear(float speed)
    {
        rigidbody.MovePosition(transform.position + transform.forward * enemyBasicAI.walkSpeed * Time.deltaTime * speed);
        enemyBasicAI.meshAnimation["WalkSpear"].speed = speed;
        enemyBasicAI.meshAnimation.Play("WalkSpear", PlayMode.StopSameLayer);
        enemyBasicAI.walkAudioClipsTime = enemyBasicAI.PlayRandomClip(enemyBasicAI.walkAudioClips, enemyBasicAI.walkAudioClipsTime, enemyBasicAI.walkAudioClipsInterval * speed);
    }

    // Wait some seconds for spear to reach player and kick him if he's not blocking
    private IEnumerator ThrowSpear()
    {
        // Set first, so Update does not chase the spear until findSpearInterval has passed.
        findSpearTime = Time.time + findSpearInterval;
        yield return new WaitForSeconds(0.5f);
        // The spear carries the throw move's damage only in flight; AddSpear resets it to zero.
        automatonIdleBehavior.spear.GetComponent<DamageArea>().attackStrength = enemyBasicAI.GetCurrentCombatMove().strength;
        automatonIdleBehavior.spear.rigidbody.isKinematic = false;
        // Detaching it from the hand and turning kinematic off lets the launch velocity move it.
        automatonIdleBehavior.spear.transform.parent = null;
        automatonIdleBehavior.spear.rigidbody.velocity = Utils.BallisticVel(automatonIdleBehavior.spear.transform.position, enemyBasicAI.player.collider.bounds.center, 15, 20);
        automatonIdleBehavior.spear.GetComponent<ApplyBallistics>().enabled = true;
        automatonIdleBehavior.spear.GetComponent<ApplyBallistics>().flying = true;
        automatonIdleBehavior.spear.rigidbody.detectCollisions = true;
        // withSpear stays true until the throw move ends, which keeps Update out of the
        // spear-seeking branch until then.
        yield return new WaitForSeconds(combatMoveTime - Time.time);
        automatonIdleBehavior.withSpear = false;
    }

    // Return true if it will have the spear in sight
    private bool SpearOnSight()
    {
        if (automatonIdleBehavior.spear != null)
        {
            int layerMask = 769;
            // The spear counts as visible when no collider on the masked layers lies between its
            // centre and this object's centre.
            return !Physics.Linecast(automatonIdleBehavior.spear.collider.bounds.center, collider.bounds.center, layerMask);
        }

        return false;
    }

    // Trigger when finds spear on the ground
    public void OnTriggerEnter(Collider other)
    {
        // Pickup is ignored while the cooldown runs, so the spear touching the body during a throw
        // does not re-arm it.
        if (!automatonIdleBehavior.withSpear && cooldownTime < Time.time && other.gameObject == automatonIdleBehavior.spear)
        {
            automatonIdleBehavior.withSpear = true;
            automatonIdleBehavior.AddSpear();
            // Restarts the throw timer, so a freshly picked-up spear is not thrown at once.
            throwSpearTime = Time.time + throwSpearInterval;
        }
    }
}
