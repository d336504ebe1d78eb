/*
 * Keeps the cyclops lying down until it wakes: Start plays the lying idle clip and enables the
 * lying collider instead of the standing one, which the wake-up coroutine swaps later. Each
 * physics step it walks to its assigned position when HasToMoveToPosition holds; otherwise it
 * plays the standing idle clip once the player is lost and plays idle sounds spaced by the
 * interval.
 */
using System;
using UnityEngine;

[Serializable]
[RequireComponent (typeof (EnemyBasicAI))]
public class CyclopeIdleBehavior : MonoBehaviour
{
	private EnemyBasicAI enemyBasicAI;

	public AnimationClip idleDownClip;
	public GameObject idleDownCollider;
	public AnimationClip standUpClip;
	public GameObject standUpCollider;
	public AnimationClip idleClip;

	public AudioClip[] idleAudioClips;
	public float idleAudioClipsInterval;
	/// <summary>
	/// Holds the time PlayRandomClip returns, passed back each step to space the sounds.
	/// </summary>
	[NonSerialized]
	public float idleAudioClipsTime;

	public virtual void  Awake (){
		enemyBasicAI = GetComponent<EnemyBasicAI>();
	}

	public virtual void  Start (){
		enemyBasicAI.meshAnimation.Play (idleDownClip.name, PlayMode.StopAll);

		if (idleDownCollider != null) {
			idleDownCollider.SetActive (true);
		}

		if (standUpCollider != null) {
			standUpCollider.SetActive (false);
		}
	}

	public virtual void  FixedUpdate (){
		if (enemyBasicAI.HasToMoveToPosition ()) {
			enemyBasicAI.DoMoveToPosition ();
		} else {
			if (enemyBasicAI.lostPlayer) {
				enemyBasicAI.meshAnimation.Play (idleClip.name, PlayMode.StopAll);
			}

			idleAudioClipsTime = enemyBasicAI.PlayRandomClip (idleAudioClips, idleAudioClipsTime, idleAudioClipsInterval);
		}
	}
}
