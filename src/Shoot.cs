/*
 * Holds an arrow frozen in place and launches it along this object's forward direction at force
 * speed when the configured activation event occurs. Fire detaches the arrow, hands it to physics
 * and ApplyBallistics, and sets its velocity. Each event handler only checks which event was
 * configured.
 */
using System;
using UnityEngine;

[Serializable]
public class Shoot : MonoBehaviour
{
	public GameObject arrow;
	public float force;
	public ActivationEvent @event = ActivationEvent.Awake;
	public string colliderTag = "Player";
	
	public virtual void Awake()
	{
		// The arrow stays kinematic with ballistics off until Fire, so it rests where it was
		// placed.
		arrow.rigidbody.isKinematic = true;
		
		arrow.GetComponent<ApplyBallistics>().enabled = false;
		arrow.GetComponent<ApplyBallistics>().flying = false; 
		
		if (@event == ActivationEvent.Awake)
			Fire();
	}

	public virtual void Start()
	{
		if (@event == ActivationEvent.Start)
			Fire();
	}
	
	public virtual void OnClick()
	{
		if (@event == ActivationEvent.OnClick)
			Fire();
	}
	
	public virtual void OnTriggerEnter(Collider other)
	{
		if (@event == ActivationEvent.OnTriggerEnter && other.CompareTag(colliderTag))
			Fire();
	}
	
	public virtual void OnTriggerExit(Collider other)
	{
		if (@event == ActivationEvent.OnTriggerExit && other.CompareTag(colliderTag))
			Fire();
	}
	
	public virtual void OnEnable()
	{
		if (@event == ActivationEvent.OnEnable)
			Fire();
	}
	
	public virtual void OnDisable()
	{
		if (@event == ActivationEvent.OnDisable)
			Fire();
	}
	
	private void  Fire()
	{	
		arrow.transform.parent = null;
		arrow.rigidbody.isKinematic = false;
		
		arrow.GetComponent<ApplyBallistics>().enabled = true;
		arrow.GetComponent<ApplyBallistics>().flying = true;
		
		arrow.rigidbody.velocity = transform.forward * force;
	}
}
