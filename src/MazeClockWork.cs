/*
 * An empty component: its Start and Update do nothing.
 */
using System;
using UnityEngine;

[Serializable]
public class MazeClockWork : MonoBehaviour
{

	public MazeClockWork()
	{
	}

	public virtual void Start()
	{
	}

	public virtual void Update()
	{
	}
}
