/*
 * Controls an idle harpy on every physics step. A pending move-to-position order comes first.
 * Otherwise a harpy that has lost the player wanders at a set height above the ground, and one
 * that has not holds its IdleDown pose. Idle sounds play on a timer in either case.
 */
using System;
using UnityEngine;

[Serializable]
[RequireComponent(typeof(EnemyBasicAI))]
public class HarpyIdleBehavior : MonoBehaviour
{
	private EnemyBasicAI enemyBasicAI;
	public float flightAltitude;
	public AudioClip[] idleAudioClips;
	public float idleAudioClipsInterval;
	[NonSerialized]
	public float idleAudioClipsTime;

	public virtual void Awake() {
		enemyBasicAI = GetComponent<EnemyBasicAI>();
	}
	
	public virtual void FixedUpdate() {
		if (enemyBasicAI.HasToMoveToPosition())
			enemyBasicAI.DoMoveToPosition();
		else {
			if (enemyBasicAI.lostPlayer) {
				var distanceToGround = enemyBasicAI.CheckDistance(transform.position, -transform.up, 9999f);
				enemyBasicAI.TurnRandomDirection(180 * UnityEngine.Random.value);
				// A result equal to the 9999 probe length gives no lift. For example, altitude 5,
				// ground at 3 and a 0.02 step give a yForce of 0.04.
				enemyBasicAI.yForce = distanceToGround == 9999 ? 0 : (flightAltitude - distanceToGround) * Time.fixedDeltaTime;
				enemyBasicAI.Walk(0.5f);
			}
			else
				enemyBasicAI.meshAnimation.Play("IdleDown", PlayMode.StopAll);
			// PlayRandomClip returns the updated time, which is kept so the interval carries
			// across steps.
			idleAudioClipsTime = enemyBasicAI.PlayRandomClip(idleAudioClips, idleAudioClipsTime, idleAudioClipsInterval);
		}
	}
}
