/*
 * Keeps a spider enemy idle. Each physics step it either continues a pending move, or plays Idle
 * and turns a random amount of up to 90 degrees; once the player is lost, it snaps back to
 * defaultPosition if it is more than 0.25 units away.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof (EnemyBasicAI))]
public class ArachneIdleBehavior : MonoBehaviour
{
    private EnemyBasicAI enemyBasicAI;
    public Vector3 defaultPosition;

    // Start is called once before Update() ------------------------------------
	void Awake()
    {
        enemyBasicAI = GetComponent<EnemyBasicAI>();
    }

    // FixedUpdate is called every fixed framerate frame -----------------------
    public void FixedUpdate()
    {
        if (enemyBasicAI.HasToMoveToPosition())
            enemyBasicAI.DoMoveToPosition();
        else
        {
            enemyBasicAI.meshAnimation.CrossFade("Idle", 0.5f, PlayMode.StopAll);
            enemyBasicAI.TurnRandomDirection(90 * Random.value);

            if (enemyBasicAI.lostPlayer && Vector3.Distance(transform.position, defaultPosition) > 0.25f)
                transform.position = defaultPosition;
        }
    }
}
