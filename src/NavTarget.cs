using System;
using UnityEngine;

[Serializable]
public class NavTarget : MonoBehaviour
{
	/// <summary>
	/// Matched against NavAgent.currentScenario to pick which component on a waypoint applies;
	/// defaults to 1.
	/// </summary>
	public int scenario;

	public GameObject[] connectedPoints;

	public bool passThrough;

	public bool endPoint;

	[NonSerialized]
	public bool disposed;

	[NonSerialized]
	public bool drawn;

	public NavTarget()
	{
		scenario = 1;
	}
}
