/*
 * Each physics step, walks to the assigned position while HasToMoveToPosition holds and otherwise
 * plays the "Idle" clip, stopping all others.
 */
using System;
using UnityEngine;

[Serializable]
[RequireComponent (typeof (EnemyBasicAI))]
public class DaemonIdleBehavior : MonoBehaviour
{
	private EnemyBasicAI enemyBasicAI;

	public virtual void  Awake (){
		enemyBasicAI = GetComponent<EnemyBasicAI>();
	}

	public virtual void  FixedUpdate (){
		if (enemyBasicAI.HasToMoveToPosition ()) {
			enemyBasicAI.DoMoveToPosition ();
		} else {
			enemyBasicAI.meshAnimation.Play ("Idle", PlayMode.StopAll);
		}
	}
}
