/*
 * Starts the MusicController playlist given by musicIndexes on one configured event. The event can
 * be Awake, Start, OnClick, a colliderTag object entering or leaving the trigger, or this
 * component being enabled or disabled. Every handler checks that the event matches, that a
 * controller was found and that the list is not empty, then calls Play, which restarts from the
 * first index.
 */
using UnityEngine;
using System;

[Serializable]
public class PlayMusic : MonoBehaviour
{
	private MusicController musicController;
	public int[] musicIndexes;
	public ActivationEvent @event = ActivationEvent.OnTriggerEnter;
	public string colliderTag = "Player";
	
	public virtual void Awake()
	{
		// The controller is looked up by object name; if none exists, every handler does nothing.
		var musicControllerObj = GameObject.Find("MusicController");
		if(musicControllerObj != null) {
			musicController = musicControllerObj.GetComponent<MusicController>();
			
			// Unity runs this Awake before OnEnable on the same object, so the controller is
			// already set when OnEnable checks it.
			if (@event == ActivationEvent.Awake && musicIndexes.Length > 0)
	            musicController.Play(musicIndexes);
		}
	}

	public virtual void Start()
	{
		if (musicController != null && @event == ActivationEvent.Start && musicIndexes.Length > 0)
            musicController.Play(musicIndexes);
	}
	
	public virtual void OnClick()
	{
		if (musicController != null && @event == ActivationEvent.OnClick && musicIndexes.Length > 0)
            musicController.Play(musicIndexes);
	}
	
	public virtual void OnTriggerEnter(Collider other)
	{
		if (musicController != null && @event == ActivationEvent.OnTriggerEnter && other.CompareTag(colliderTag) && musicIndexes.Length > 0)
            musicController.Play(musicIndexes);
	}
	
	public virtual void OnTriggerExit(Collider other)
	{
		if (musicController != null && @event == ActivationEvent.OnTriggerExit && other.CompareTag(colliderTag) && musicIndexes.Length > 0)
            musicController.Play(musicIndexes);
	}
	
	public virtual void OnEnable()
	{
		if (musicController != null && @event == ActivationEvent.OnEnable && musicIndexes.Length > 0)
            musicController.Play(musicIndexes);
	}
	
	public virtual void OnDisable()
	{
		if (musicController != null && @event == ActivationEvent.OnDisable && musicIndexes.Length > 0)
            musicController.Play(musicIndexes);
	}
}
