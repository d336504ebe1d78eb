/*
 * Pairs a prefab to copy with the transform that places the copy.
 */
using System;
using UnityEngine;

[Serializable]
public class InstanciateObject
{

	public GameObject gameObject;
	public Transform transform;

	public InstanciateObject()
	{
	}
}
