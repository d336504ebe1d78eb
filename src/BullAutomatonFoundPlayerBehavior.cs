/*
 * Runs a bull-like automaton's charge cycle with end times instead of timers. Each frame the first
 * active state wins: charging straight ahead, braking, or snorting while turning to the player.
 * Otherwise it turns and decides whether to charge, brake after overshooting, snort, walk or run.
 * The walking flag picks the turn rate and marks when a brake is needed.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof (EnemyBasicAI))]
public class BullAutomatonFoundPlayerBehavior : MonoBehaviour
{
    private EnemyBasicAI enemyBasicAI;
    public float attackRange;
    public float turnRange;
    public float walkRotationSpeed;
    public float snortInterval;
    public AudioClip[] snortAudioClips;
    public float snortAudioClipsInterval;
    [System.NonSerialized]
    public float snortAudioClipsTime = -1;
    private float combatMoveTime;
    private float brakingTime;
    private float brakeLength;
    private bool walking = true;
    private bool wakeUp;
    private bool wakingUp;
    private float snortingTime;
    /// <summary>
    /// Starting at -1 makes the first decision frame snort, unless it attacks or brakes first.
    /// </summary>
    private float nextSnortTime = -1;
    private float kickingTime;

    // Start is called once before Update() ------------------------------------
    void Awake()
    {
        enemyBasicAI = GetComponent<EnemyBasicAI>();
    }

    // Update is called once per frame -----------------------------------------
    void Update()
    {
        Vector3 vectorToPlayer = new Vector3();

        if (combatMoveTime >= Time.time)
            rigidbody.MovePosition(transform.position + transform.forward * enemyBasicAI.runSpeed * Time.deltaTime);

        else if (brakingTime >= Time.time)
            rigidbody.MovePosition(transform.position + Vector3.Lerp(Vector3.zero, transform.forward * enemyBasicAI.runSpeed * Time.deltaTime, (brakingTime - Time.time) / brakeLength));

        else if (snortingTime >= Time.time)
        {
            transform.rotation = Utils.LookAt(transform, enemyBasicAI.player.transform.position, new Vector3(1, 0, 1), Time.deltaTime * walkRotationSpeed);
            snortAudioClipsTime = enemyBasicAI.PlayRandomClip(snortAudioClips, snortAudioClipsTime, snortAudioClipsInterval);
        }

        else
        {
            // Yaw before this frame's turn, used to measure how far it turned.
            float oldY = transform.rotation.eulerAngles.y;
            vectorToPlayer = enemyBasicAI.player.transform.position - transform.position;
            transform.rotation = Utils.LookAt(transform, enemyBasicAI.player.transform.position, new Vector3(1, 0, 1), Time.deltaTime * (walking ? walkRotationSpeed : enemyBasicAI.rotationSpeed));
            float lookDifference = oldY - transform.rotation.eulerAngles.y;

            // Charges only from between half and full attackRange, for example 4 to 8 units for a
            // range of 8.
            if (Utils.IsBetween(enemyBasicAI.distanceToPlayer, attackRange / 2f, attackRange))
            {
                combatMoveTime = enemyBasicAI.Attack(0);
                walking = false;
                // A turn of up to 30 degrees becomes a roll of 75 percent of it, so 10 degrees
                // gives 7.5. eulerAngles wrap at 360, so a turn across 0 reads near 360 and gets
                // no lean.
                if (Mathf.Abs(lookDifference) <= 30) transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, lookDifference * 0.75f);
            }
            else if (!walking && enemyBasicAI.distanceToPlayer > turnRange && Vector3.Dot(transform.forward, vectorToPlayer) < 0)
            {
                // Brakes only after running, when the player is beyond turnRange and behind it
                // (negative dot product).
                Brake();
                walking = true;
            }
            else if (nextSnortTime < Time.time)
            {
                Snort();
                if (Mathf.Abs(lookDifference) <= 30) transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, lookDifference * 0.75f);
            }
            else if (enemyBasicAI.distanceToPlayer > turnRange && Vector3.Angle(transform.forward, vectorToPlayer) > 30)
            {
                // Walks, with the slower walk turn rate, when the player is far and more than 30
                // degrees off; otherwise it runs.
                enemyBasicAI.Walk();
                walking = true;
                if (Mathf.Abs(lookDifference) <= 30) transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, lookDifference * 0.75f);
            }
            else
            {
                enemyBasicAI.Run();
                walking = false;
                if (Mathf.Abs(lookDifference) <= 30) transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, lookDifference * 0.75f);
            }
        }

        enemyBasicAI.attacking = combatMoveTime > Time.time;
    }

    // Brake
    private void Brake()
    {
        enemyBasicAI.meshAnimation.CrossFade("Brake", 0.25f);
        // The brake lasts exactly the Brake clip's length, which also sets the slow-down rate in
        // Update.
        brakeLength = enemyBasicAI.meshAnimation["Brake"].length;
        brakingTime = Time.time + brakeLength;
    }

    // Snort
    private void Snort()
    {
        enemyBasicAI.meshAnimation.CrossFade("Snort", 0.25f);
        snortingTime = Time.time + enemyBasicAI.meshAnimation["Snort"].length;
        // The next snort is due snortInterval after this one ends.
        nextSnortTime = snortingTime + snortInterval;
    }
}
