/*
 * Keeps its parent object inactive until the player enters this trigger sphere, by swapping which
 * of the two is the parent. While disabled, the target hangs under this object; while enabled,
 * this object hangs under the target again.
 */
using UnityEngine;

using System;

[Serializable]
[RequireComponent(typeof(SphereCollider))]
public class DisableOutsideRadius : MonoBehaviour
{
	private GameObject target;
	private SphereCollider sphereCollider;
	private float activeRadius;
	public virtual void Awake()
	{
		target = this.transform.parent.gameObject;
		sphereCollider = this.GetComponent<SphereCollider>();
		activeRadius = sphereCollider.radius;
		Disable();
	}
	public virtual void OnTriggerEnter(Collider other)
	{
		// The parent check means Enable runs only while the target is this object's child, that
		// is, while it is disabled.
		if (other.CompareTag("Player") && target.transform.parent == this.transform)
		{
			Enable();
		}
	}
	public virtual void OnTriggerExit(Collider other)
	{
		if (other.CompareTag("Player"))
		{
			Disable();
		}
	}
	public virtual void Disable()
	{
		this.transform.parent = target.transform.parent;
		target.transform.parent = this.transform;
		target.SetActive(false);
		sphereCollider.radius = activeRadius;
	}
	public virtual void Enable()
    {
		target.transform.parent = this.transform.parent;
		target.SetActive(true);
		this.transform.parent = target.transform;
		// Growing the radius by 10% gives hysteresis: with radius 10 the target wakes at 10 and
		// sleeps again at 11.
		sphereCollider.radius = activeRadius * 1.1f;
	}
}
