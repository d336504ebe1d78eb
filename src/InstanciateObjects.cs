/*
 * Spawns a copy of every listed prefab at its paired transform when the configured event fires;
 * OnClick is the default. Trigger events respond only to colliders tagged Player, and each firing
 * spawns the whole list again.
 */
using System;
using UnityEngine;

[Serializable]
public class InstanciateObjects : MonoBehaviour
{

	public InstanciateObject[] objects;
	public ActivationEvent @event;

	public InstanciateObjects()
	{
		this.@event = ActivationEvent.OnClick;
	}

	public virtual void Awake()
	{
		if (this.@event == ActivationEvent.Awake)
		{
			this.Instanciate();
		}
	}

	public virtual void Start()
	{
		if (this.@event == ActivationEvent.Start)
		{
			this.Instanciate();
		}
	}

	public virtual void OnClick()
	{
		if (this.@event == ActivationEvent.OnClick)
		{
			this.Instanciate();
		}
	}

	public virtual void OnTriggerEnter(Collider other)
	{
		if (this.@event == ActivationEvent.OnTriggerEnter && other.CompareTag("Player"))
		{
			this.Instanciate();
		}
	}

	public virtual void OnTriggerExit(Collider other)
	{
		if (this.@event == ActivationEvent.OnTriggerExit && other.CompareTag("Player"))
		{
			this.Instanciate();
		}
	}

	private void Instanciate()
	{
		InstanciateObject _spawn;
		
		GameObject _clone;
		int _i = 0;
		InstanciateObject[] _objects = this.objects;
		for (int _count = _objects.Length; _i < _count; _i++)
		{
			_spawn = _objects[_i];
			// Position and rotation are read at spawn time, so moving that transform changes where
			// later copies appear.
			_clone = (GameObject)Instantiate(_spawn.gameObject, _spawn.transform.position, _spawn.transform.rotation);
			// Renaming to the prefab's name drops the (Clone) suffix Unity adds.
			_clone.name = (_spawn.gameObject).name;
		}
	}
}
