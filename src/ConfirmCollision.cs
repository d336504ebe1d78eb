/*
 * Raises confirm when a collider with colliderTag enters or stays in the trigger, or any collider
 * does when the tag is null. With repeat set, that collider leaving or this component being
 * disabled clears it again.
 */
using System;
using UnityEngine;

[Serializable]
public class ConfirmCollision : MonoBehaviour {
	public bool confirm;
	public string colliderTag = "Player";
	public bool repeat;
	
	public virtual void OnTriggerEnter(Collider other)
	{
		if(!confirm)
			confirm = colliderTag == null || other.CompareTag(colliderTag);
	}

	public virtual void OnTriggerStay(Collider other)
	{
		if(!confirm)
			confirm = colliderTag == null || other.CompareTag(colliderTag);
	}

	public virtual void OnTriggerExit(Collider other)
	{
		if(repeat && (colliderTag == null || other.CompareTag(colliderTag)))
			confirm = false;
	}
	
	public virtual void OnDisable()
	{
		if(repeat)
			confirm = false;		
	}
}
