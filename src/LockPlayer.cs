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
		LockPlayer _self = this;
		// Needs an object tagged Player with a PlayerController when this wakes; colliderTag only
		// filters triggers, not this lookup.
		player = (PlayerController)GameObject.FindWithTag("Player").GetComponent(typeof(PlayerController));
		if (this.@event == ActivationEvent.Awake)
		{
			_self.LockExecute();
		}
	}

	public virtual void Start()
	{
		LockPlayer _self = this;
		if (this.@event == ActivationEvent.Start)
		{
			_self.LockExecute();
		}
	}

	public virtual void OnClick()
	{
		LockPlayer _self = this;
		if (this.@event == ActivationEvent.OnClick)
		{
			_self.LockExecute();
		}
	}

	public virtual void OnTriggerEnter(Collider other)
	{
		LockPlayer _self = this;
		if (this.@event == ActivationEvent.OnTriggerEnter && other.CompareTag(this.colliderTag))
		{
			_self.LockExecute();
		}
	}

	public virtual void OnTriggerExit(Collider other)
	{
		LockPlayer _self = this;
		if (this.@event == ActivationEvent.OnTriggerExit && other.CompareTag(this.colliderTag))
		{
			_self.LockExecute();
		}
	}

	public virtual void OnEnable()
	{
		LockPlayer _self = this;
		if (this.@event == ActivationEvent.OnEnable)
		{
			_self.LockExecute();
		}
	}

	public virtual void OnDisable()
	{
		LockPlayer _self = this;
		if (this.@event == ActivationEvent.OnDisable)
		{
			_self.LockExecute();
		}
	}

	private void LockExecute()
	{
		player.isControllable = this.unlock;
	}

	public virtual void Main()
	{
	}
}
