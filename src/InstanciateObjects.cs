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
		InstanciateObjects _self = this;
		if (this.@event == ActivationEvent.Awake)
		{
			_self.Instanciate();
		}
	}

	public virtual void Start()
	{
		InstanciateObjects _self = this;
		if (this.@event == ActivationEvent.Start)
		{
			_self.Instanciate();
		}
	}

	public virtual void OnClick()
	{
		InstanciateObjects _self = this;
		if (this.@event == ActivationEvent.OnClick)
		{
			_self.Instanciate();
		}
	}

	public virtual void OnTriggerEnter(Collider other)
	{
		InstanciateObjects _self = this;
		if (this.@event == ActivationEvent.OnTriggerEnter && other.CompareTag("Player"))
		{
			_self.Instanciate();
		}
	}

	public virtual void OnTriggerExit(Collider other)
	{
		InstanciateObjects _self = this;
		if (this.@event == ActivationEvent.OnTriggerExit && other.CompareTag("Player"))
		{
			_self.Instanciate();
		}
	}

	private void Instanciate()
	{
		InstanciateObject _object;
		
		GameObject _go;
		int _i = 0;
		InstanciateObject[] _objects = this.objects;
		for (int _count = _objects.Length; _i < _count; _i++)
		{
			_object = _objects[_i];
			_go = (GameObject)Instantiate(_object.gameObject, _object.transform.position, _object.transform.rotation);
			// Keeps the prefab's name rather than the default name Unity gives a clone, so lookups
			// by name still match.
			_go.name = (_object.gameObject).name;
		}
	}

	public virtual void Main()
	{
	}
}
