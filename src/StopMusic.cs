/*
 * Stops the MusicController playlist when the configured activation event fires. The event can be
 * Awake, Start, OnClick, a colliderTag object entering or leaving the trigger, or this component
 * being enabled or disabled. The scene needs an object named MusicController with that component,
 * because the lookup result is used directly.
 */
using System;
using UnityEngine;

[Serializable]
public class StopMusic : MonoBehaviour {
	private MusicController musicController;
	public ActivationEvent @event = ActivationEvent.OnTriggerEnter;
	public string colliderTag = "Player";
	
	
	public virtual void Awake()
	{
		musicController = GameObject.Find("MusicController").GetComponent<MusicController>();
		if (@event == ActivationEvent.Awake)
            musicController.Stop();
	}

	public virtual void Start()
	{		
		if (@event == ActivationEvent.Start)
            musicController.Stop();
	}
	
	public virtual void OnClick()
	{
		if (@event == ActivationEvent.OnClick)
            musicController.Stop();
	}
	
	public virtual void OnTriggerEnter(Collider other)
	{
		if (@event == ActivationEvent.OnTriggerEnter && other.CompareTag(colliderTag))
            musicController.Stop();
	}
	
	public virtual void OnTriggerExit(Collider other)
	{
		if (@event == ActivationEvent.OnTriggerExit && other.CompareTag(colliderTag))
            musicController.Stop();
	}
	
	public virtual void OnEnable()
	{
		if (@event == ActivationEvent.OnEnable)
            musicController.Stop();
	}
	
	public virtual void OnDisable()
	{
		if (@event == ActivationEvent.OnDisable)
            musicController.Stop();
	}
}
