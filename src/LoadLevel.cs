/*
 * Loads a scene once a configured event fires and any fade-out has finished. Each event handler
 * only sets the load flag. LateUpdate then polls CallFadeOut every frame, which activates the fade
 * object and reads its finished flag, and loads once that flag is set. A levelID of -1 means load
 * the game through sceneLoader, or reload the current scene when there is none.
 */
using System;
using UnityEngine;

[Serializable]
public class LoadLevel : MonoBehaviour
{

	public int levelID;
	public ActivationEvent @event;
	public GameObject fadeOutGameObject;
	public SceneLoader sceneLoader;
	private FadeInOutScene fadeOutScript;
	private bool load;

	public LoadLevel()
	{
		// -1 selects the saved-game or reload path in LateUpdate.
		this.levelID = -1;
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

	public virtual void OnEnable()
	{
		if (this.@event == ActivationEvent.OnEnable)
		{
			this.load = true;
		}
	}

	public virtual void OnDisable()
	{
		if (this.@event == ActivationEvent.OnDisable)
		{
			this.load = true;
		}
	}

	public virtual void ForceLoad()
	{
		this.load = true;
	}

	public virtual void LateUpdate()
	{
		if (this.load && this.CallFadeOut())
		{
			// Cleared before loading so that one request triggers only one load.
			this.load = false;
			if (this.levelID == -1)
			{
				if (sceneLoader != null)
				{
					sceneLoader.LoadGame();
				}
				else
				{
					this.LoadTheLevel();
				}
			}
			else
			{
				if (sceneLoader != null)
				{
					// sceneLoader is told the level first, and the scene is loaded here in either
					// case.
					sceneLoader.OnLoadLevel(levelID);
				}
				this.LoadTheLevel();
			}
		}
	}

	private void LoadTheLevel()
	{
		if (this.levelID == -1)
		{
			Application.LoadLevel(Application.loadedLevel);
		}
		else
		{
			Application.LoadLevel(this.levelID);
		}
	}

	private bool CallFadeOut()
	{
		bool fadeOutFinished;
		if (this.fadeOutGameObject != null)
		{
			if (!fadeOutGameObject.activeSelf)
			{
				fadeOutGameObject.SetActive(true);
			}
			// finished comes from the FadeInOutScene found on the fade object in Awake.
			fadeOutFinished = this.fadeOutScript.finished;
		}
		else
		{
			fadeOutFinished = true;
		}
		return fadeOutFinished;
	}
}
