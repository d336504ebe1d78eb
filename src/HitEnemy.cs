/*
 * Deals hitDamage to an EnemyBasicAI, from this object's position, when the configured
 * ActivationEvent fires. Trigger events also require the other collider's tag to equal
 * colliderTag. When no enemy is assigned, a trigger event hits the collider's own EnemyBasicAI for
 * that single call.
 */
using System;
using UnityEngine;

[Serializable]
public class HitEnemy : MonoBehaviour 
{
	public EnemyBasicAI enemyAI;
	public float hitDamage;
	public ActivationEvent @event = ActivationEvent.OnClick;
	public string colliderTag = "Enemy";
	
	public virtual void Awake ()
	{
		if (@event == ActivationEvent.Awake)
			Hit();
	}
	
	public virtual void Start ()
	{
		if (@event == ActivationEvent.Start)
			Hit();
	}
	
	public virtual void OnClick ()
	{
		if (@event == ActivationEvent.OnClick)
			Hit();
	}
	
	public virtual void OnTriggerEnter (Collider other)
	{
		if (@event == ActivationEvent.OnTriggerEnter && other.CompareTag(colliderTag)) {
			// With no enemy assigned, the hit goes to the tagged collider's own EnemyBasicAI.
			EnemyBasicAI assigned = enemyAI;
			if (enemyAI == null)
				enemyAI = other.GetComponent<EnemyBasicAI>();
			Hit();
			// Restoring the assigned value keeps a borrowed target from staying in place for later
			// hits.
			enemyAI = assigned;
		}
	}
	
	public virtual void OnTriggerExit (Collider other)
	{
		if (@event == ActivationEvent.OnTriggerExit && other.CompareTag(colliderTag)) {
			EnemyBasicAI assigned = enemyAI;
			if (enemyAI == null)
				enemyAI = other.GetComponent<EnemyBasicAI>();
			Hit();
			enemyAI = assigned;
		}
	}

	public virtual void OnEnable ()
	{
		if (@event == ActivationEvent.OnEnable)
			Hit();
	}
	
	public virtual void OnDisable ()
	{
		if (@event == ActivationEvent.OnDisable)
			Hit();
	}

	private void Hit ()
	{
		// When there is no target, for example a tagged collider without an EnemyBasicAI, nothing
		// is hit.
		if (enemyAI != null)
			enemyAI.Hit(transform.position, Quaternion.identity, hitDamage);
	}
}
