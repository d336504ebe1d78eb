/*
 * Reparents child under parent when the configured ActivationEvent fires; a null parent leaves the
 * child at the scene root. With whoCollidedAsChild, trigger events first make the colliding object
 * the child. Most events defer the change until after the next physics step through a coroutine.
 * OnDisable reparents immediately, since a coroutine started while the object is being deactivated
 * would not run.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class SetAsParent : MonoBehaviour
{
	public Transform parent;

	public Transform child;

	public bool whoCollidedAsChild;

	public ActivationEvent @event = ActivationEvent.OnTriggerEnter;

	public string colliderTag = "Player";

	public virtual void Awake()
	{
		if (@event == ActivationEvent.Awake)
		{
			StartCoroutine(SetParentParallel());
		}
	}

	public virtual void Start()
	{
		if (@event == ActivationEvent.Start)
		{
			StartCoroutine(SetParentParallel());
		}
	}

	public virtual void OnClick()
	{
		if (@event == ActivationEvent.OnClick)
		{
			StartCoroutine(SetParentParallel());
		}
	}

	public virtual void OnTriggerEnter(Collider other)
	{
		if (@event != ActivationEvent.OnTriggerEnter)
		{
			return;
		}
		// An empty colliderTag accepts any collider; a non-matching tag returns before anything
		// changes.
		if (colliderTag.Length == 0 || other.CompareTag(colliderTag))
		{
			if (whoCollidedAsChild)
			{
				child = other.transform;
			}
		}
		else
		{
			return;
		}
		StartCoroutine(SetParentParallel());
	}

	public virtual void OnTriggerExit(Collider other)
	{
		if (@event != ActivationEvent.OnTriggerExit)
		{
			return;
		}
		if (colliderTag.Length == 0 || other.CompareTag(colliderTag))
		{
			if (whoCollidedAsChild)
			{
				child = other.transform;
			}
		}
		else
		{
			return;
		}
		StartCoroutine(SetParentParallel());
	}

	public virtual void OnEnable()
	{
		if (@event == ActivationEvent.OnEnable)
		{
			StartCoroutine(SetParentParallel());
		}
	}

	public virtual void OnDisable()
	{
		if (@event == ActivationEvent.OnDisable)
		{
			SetParent();
		}
	}

	private void SetParent()
	{
		// The child is detached first and its scale reset to one. Attaching with
		// worldPositionStays true then keeps its world position and rotation, with unit scale.
		child.parent = null;
		child.localScale = Vector3.one;
		if (parent != null)
		{
			child.SetParent(parent, true);
		}
	}

	private IEnumerator SetParentParallel()
	{
		// This defers the change until after the next physics step instead of running it inside
		// the triggering callback.
		yield return new WaitForFixedUpdate();
		SetParent();
	}
}
