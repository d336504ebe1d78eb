/*
 * Loads the saved game through the required SceneLoader once a configured event fires and any
 * fade-out has finished. Event handlers only set the load flag, and LateUpdate polls the fade
 * every frame until it reports finished.
 */
using System;
using UnityEngine;

[Serializable]
[RequireComponent(typeof(SceneLoader))]
public class LoadSavedGame : MonoBehaviour
{

	public ActivationEvent @event;
	public GameObject fadeOutGameObject;
	private FadeInOutScene fadeOutScript;
	private bool load;

	public LoadSavedGame()
	{
		this.@event = ActivationEvent.OnClick;
	}

	public virtual void Awake()
	{
		if (this.fadeOutGameObject != null)
		{
			this.fadeOutScript = fadeOutGameObject.GetComponent<FadeInOutScene>();
		}
		if (this.@event == ActivationEvent.Awake)
		{
			this.load = true;
		}
	}

	public virtual void Start()
	{
		if (this.@event == ActivationEvent.Start)
		{
			this.load = true;
		}
	}

	public virtual void OnClick(Vector2 touchPosition)
	{
		if (this.@event == ActivationEvent.OnClick)
		{
			this.load = true;
		}
	}

	public virtual void OnTriggerEnter(Collider other)
	{
		if (this.@event == ActivationEvent.OnTriggerEnter && other.CompareTag("Player"))
		{
			this.load = true;
		}
	}

	public virtual void OnTriggerExit(Collider other)
	{
		if (this.@event == ActivationEvent.OnTriggerExit && other.CompareTag("Player"))
		{
			this.load = true;
		}
	}

	public virtual void LateUpdate()
	{
		if (this.load && this.CallFadeOut())
		{
			this.LoadTheSavedGame();
			// The flag is cleared after LoadGame is called, so one request leads to one call.
			this.load = false;
		}
	}

	private void LoadTheSavedGame()
	{
		this.GetComponent<SceneLoader>().LoadGame();
	}

	private bool CallFadeOut()
	{
		bool fadeOutFinished;
		if (this.fadeOutGameObject != null)
		{
			if (!fadeOutGameObject.activeSelf)
			{
				// Activated on the first poll; finished is read from the FadeInOutScene found in
				// Awake.
				fadeOutGameObject.SetActive(true);
			}
			fadeOutFinished = this.fadeOutScript.finished;
		}
		else
		{
			fadeOutFinished = true;
		}
		return fadeOutFinished;
	}
}
