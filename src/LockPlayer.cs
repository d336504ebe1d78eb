/*
 * Sets the player's isControllable flag to the unlock value when a configured event fires, so
 * unlock false locks the player and true frees it. Trigger events respond only to colliders tagged
 * colliderTag.
 */
using System;
using UnityEngine;

[Serializable]
public class LockPlayer : MonoBehaviour
{

	public bool unlock;
	public ActivationEvent @event;
	public string colliderTag;
	private PlayerController player;

	public LockPlayer()
	{
		this.@event = ActivationEvent.OnClick;
		this.colliderTag = "Player";
	}

	public virtual void Awake()
	{
		// The player is always found by the Player tag, whatever colliderTag holds. It is looked
		// up before any event can fire, including OnEnable, which Unity calls after Awake.
		player = GameObject.FindWithTag("Player").GetComponent<PlayerController>();
		if (this.@event == ActivationEvent.Awake)
		{
			this.LockExecute();
		}
	}

	public virtual void Start()
	{
		if (this.@event == ActivationEvent.Start)
		{
			this.LockExecute();
		}
	}

	public virtual void OnClick()
	{
		if (this.@event == ActivationEvent.OnClick)
		{
			this.LockExecute();
		}
	}

	public virtual void OnTriggerEnter(Collider other)
	{
		if (this.@event == ActivationEvent.OnTriggerEnter && other.CompareTag(this.colliderTag))
		{
			this.LockExecute();
		}
	}

	public virtual void OnTriggerExit(Collider other)
	{
		if (this.@event == ActivationEvent.OnTriggerExit && other.CompareTag(this.colliderTag))
		{
			this.LockExecute();
		}
	}

	public virtual void OnEnable()
	{
		if (this.@event == ActivationEvent.OnEnable)
		{
			this.LockExecute();
		}
	}

	public virtual void OnDisable()
	{
		if (this.@event == ActivationEvent.OnDisable)
		{
			this.LockExecute();
		}
	}

	private void LockExecute()
	{
		player.isControllable = this.unlock;
	}
}
