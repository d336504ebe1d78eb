/*
 * Drives a spider enemy once it has found the player, using end times compared with Time.time
 * rather than countdown timers. Each frame, unless it is jumping or mid-move, it faces the player
 * and picks one action in priority order: block if the player is attacking, jump if at the right
 * distance and facing within 10 degrees, attack if in range, otherwise walk. Jump sets the shared
 * jumping flag, and only OnTriggerEnter clears it on landing, so decisions pause for the whole
 * jump.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
[RequireComponent(typeof (EnemyBasicAI))]
public class ArachneFoundPlayerBehavior : MonoBehaviour
{
    private EnemyBasicAI enemyBasicAI;
    public float attackRange;
    public float attackInterval;
    public float blockInterval;
    public float jumpMinDist;
    public float jumpMaxDist;
    public AudioClip[] jumpAudioClips;
    public AudioClip[] landAudioClips;
    private float cooldownTime;
    private float combatMoveTime;
    private float blockingTime;
    private float blockingCooldownTime;

    // Start is called once before Update() ------------------------------------
	void Awake()
    {
        enemyBasicAI = GetComponent<EnemyBasicAI>();
    }

    // Update is called once per frame -----------------------------------------
	void Update () 
	{
        if (!enemyBasicAI.jumping && combatMoveTime < Time.time)
        {
            Vector3 vectorToPlayer = enemyBasicAI.player.transform.position - transform.position;
            transform.rotation = Utils.LookAt(transform, enemyBasicAI.player.transform.position, new Vector3(1, 0, 1), (combatMoveTime < Time.time ? 1 : 0.5f) * Time.deltaTime * enemyBasicAI.rotationSpeed);

            if (blockingCooldownTime <= Time.time && enemyBasicAI.player.GetAttackStrenght() > 0)
            {
                combatMoveTime = enemyBasicAI.Attack(3);
                cooldownTime = blockingTime = combatMoveTime;
                // The next block is allowed blockInterval seconds after this one ends; for
                // example, a block ending at 10 with blockInterval 3 allows another from 13.
                blockingCooldownTime = blockingTime + blockInterval;
            }
            else if (cooldownTime <= Time.time)
            {
                if (enemyBasicAI.distanceToPlayer >= jumpMinDist && enemyBasicAI.distanceToPlayer <= jumpMaxDist && Mathf.Abs(Utils.AngleBetween(transform.forward, vectorToPlayer, Vector3.up)) <= 10)
                    StartCoroutine(Jump());
                else if (enemyBasicAI.distanceToPlayer <= attackRange)
                {
                    // Integer Random.Range excludes its maximum, so only indices 0 to Length-2 are
                    // picked.
                    combatMoveTime = enemyBasicAI.Attack(Random.Range(0, enemyBasicAI.combatMoves.Length - 1));
                    cooldownTime = combatMoveTime + attackInterval;
                }
                else
                    enemyBasicAI.Walk();
            }
        }

        // Both flags are recomputed every frame from the stored end times, so they switch off by
        // themselves once those times pass.
        enemyBasicAI.blocking = blockingTime > Time.time;
        enemyBasicAI.attacking = combatMoveTime > Time.time;
    }

    // Colliders ---------------------------------------------------------------
    #region Colliders

    // OnTriggerEnter is called when the Collider other enters this object's trigger
    public void OnTriggerEnter(Collider other)
    {
        // Any solid collider ends the jump, and its launch velocity is cleared.
        if (enemyBasicAI.jumping && !other.isTrigger)
        {
            enemyBasicAI.PlayRandomClip(landAudioClips);
            rigidbody.velocity = Vector3.zero;
            enemyBasicAI.jumping = false;
        }
    }

    #endregion

    // Coroutines --------------------------------------------------------------
    #region Coroutines

    // Jump the object towards the player.
    private IEnumerator Jump()
    {
        enemyBasicAI.meshAnimation.Play("Jumping", PlayMode.StopAll);
        enemyBasicAI.jumping = true;
        enemyBasicAI.PlayRandomClip(jumpAudioClips);
        // The launch comes a quarter of the way into the Jumping clip, for example 0.5 s into a 2
        // s clip.
        yield return new WaitForSeconds(enemyBasicAI.meshAnimation["Jumping"].length * 0.25f);
        // Aims two units short of the player, measured along this object's forward direction.
        rigidbody.velocity = Utils.BallisticVel(transform.position, enemyBasicAI.player.transform.position - transform.forward * 2, 45, 12.5f);
        yield return new WaitForSeconds(0.5f);
        // jumping stays true after this, until a landing in OnTriggerEnter clears it.
        enemyBasicAI.meshAnimation.Play("Falling", PlayMode.StopAll);
    }

    #endregion
}
