/*
 * Makes an enemy turn toward a target and leap at it when one chosen ActivationEvent fires,
 * working through the enemy's EnemyBasicAI. Each event callback compares its own event with the
 * configured one and starts the Jump coroutine. The trigger callbacks also require the other
 * collider's tag to equal colliderTag. Jump raises the AI's jumping flag, launches partway into
 * the jump clip, then plays the fall clip and lowers the flag.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class EnemyBasicAIJump : MonoBehaviour
{
	public EnemyBasicAI enemyBasicAI;
	public float angle;
	public float minVelocity;
	public Transform target;
	public ActivationEvent @event = ActivationEvent.OnTriggerEnter;
	public string colliderTag = "Enemy";
	public AudioClip[] jumpAudioClips;

	public virtual void Awake ()
	{
		if (@event == ActivationEvent.Awake)
			StartCoroutine(Jump());
	}
	
	public virtual void Start ()
	{
		if (@event == ActivationEvent.Start)
			StartCoroutine(Jump());
	}
	
	public virtual void OnClick ()
	{
		if (@event == ActivationEvent.OnClick)
			StartCoroutine(Jump());
	}
	
	public virtual void OnTriggerEnter (Collider other)
	{
		if (@event == ActivationEvent.OnTriggerEnter && other.CompareTag(colliderTag))
			StartCoroutine(Jump());
	}
	
	public virtual void OnTriggerExit (Collider other)
	{
		if (@event == ActivationEvent.OnTriggerExit && other.CompareTag(colliderTag))
			StartCoroutine(Jump());
	}
	
	public virtual void OnEnable ()
	{
		if (@event == ActivationEvent.OnEnable)
			StartCoroutine(Jump());
	}
	
	public virtual void OnDisable ()
	{
		// Disabling this component always lowers the AI's jumping flag, including while a Jump is
		// still in progress.
		if (enemyBasicAI.jumping)
			enemyBasicAI.jumping = false;
		if (@event == ActivationEvent.OnDisable)
			StartCoroutine(Jump());
	}
	
	IEnumerator Jump ()
	{
		var targetDir = target.position - transform.position;
		// Zeroing Y keeps the facing change about the vertical axis only, so a target above or
		// below does not tilt the body.
		targetDir.y = 0;
		enemyBasicAI.gameObject.rigidbody.rotation = Quaternion.LookRotation(targetDir);
		enemyBasicAI.meshAnimation.CrossFade("Jumping");
		enemyBasicAI.jumping = true;
		enemyBasicAI.PlayRandomClip(jumpAudioClips);
		// The launch comes a quarter of the way into the jump clip. For example, a 2 s clip gives
		// a 0.5 s wait.
		yield return new WaitForSeconds(enemyBasicAI.meshAnimation["Jumping"].length * 0.25f);
		// Facing is set again from the direction taken at the start, not from where the target is
		// now.
		enemyBasicAI.gameObject.rigidbody.rotation = Quaternion.LookRotation(targetDir);
		enemyBasicAI.gameObject.rigidbody.velocity = Utils.BallisticVel(transform.position, target.position, angle, minVelocity);
		yield return new WaitForSeconds(0.25f);
		enemyBasicAI.meshAnimation.CrossFade("Falling");
		yield return new WaitForSeconds(enemyBasicAI.meshAnimation["Falling"].length);
		enemyBasicAI.jumping = false;
	}
}
