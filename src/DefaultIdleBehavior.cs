using UnityEngine;

using System;

[Serializable]
[RequireComponent(typeof(EnemyBasicAI))]
public class DefaultIdleBehavior : MonoBehaviour
{
	private EnemyBasicAI enemyBasicAI;
	public bool useGravity;
	public bool randomTurn;
	private float lastRotY;
	public AudioClip[] idleAudioClips;
	public float idleAudioClipsInterval;
	[NonSerialized]
	public float idleAudioClipsTime;
	public DefaultIdleBehavior()
	{
		randomTurn = true;
	}
	public virtual void Awake()
	{
		enemyBasicAI = GetComponent<EnemyBasicAI>();
		lastRotY = this.transform.localRotation.eulerAngles.y;
	}
	public virtual void Update()
	{
		if (enemyBasicAI.HasToMoveToPosition())
		{
			// Stuck check: no more than 1 unit moved since the last 5-second sample, so a new
			// nearest waypoint is chosen.
			if (enemyBasicAI.last5sPosCheckTime < Time.time && Vector3.Distance(enemyBasicAI.last5sPos, this.transform.position) < 1f)
			{ // Enemy is stuck, try to force movement
				enemyBasicAI.CheckNearestWayPoint();
			}
			enemyBasicAI.DoMoveToPosition();
		}
		else
		{
			if (randomTurn)
			{
				float rotationY = enemyBasicAI.TurnRandomDirection(90 * UnityEngine.Random.value);
				// The yaw change since last frame picks the turn clip. LateUpdate records the
				// angle after all rotation this frame. The ±0.1 deadband avoids flicker between
				// clips. The change is wrapped into -180..180, so a turn across 0/360 keeps its side.
				float yawChange = Mathf.DeltaAngle(lastRotY, this.transform.localRotation.eulerAngles.y);
				if (yawChange <= -0.1f && enemyBasicAI.turnLeftClip != null)
				{
					enemyBasicAI.meshAnimation.CrossFade(enemyBasicAI.turnLeftClip.name);
				}
				else if (yawChange >= 0.1f && enemyBasicAI.turnRightClip != null)
				{
					enemyBasicAI.meshAnimation.CrossFade(enemyBasicAI.turnRightClip.name);
				}
				else
				{
					enemyBasicAI.meshAnimation.CrossFade("Idle");
				}
			}
			else
			{
				enemyBasicAI.meshAnimation.CrossFade("Idle");
			}
			idleAudioClipsTime = enemyBasicAI.PlayRandomClip(idleAudioClips, idleAudioClipsTime, idleAudioClipsInterval);
			// Gravity is enabled only while idling in place, never turned back off here.
			if (useGravity && !this.rigidbody.useGravity)
			{
				this.rigidbody.useGravity = true;
			}
		}
	}
	public virtual void LateUpdate()
	{
		lastRotY = this.transform.localRotation.eulerAngles.y;
	}
	public virtual void OnEnable()
	{
		// Re-picks a waypoint after the object is reactivated, since the old target may be stale.
		if (enemyBasicAI.HasToMoveToPosition())
		{
			enemyBasicAI.CheckNearestWayPoint();
		}
	}
}
