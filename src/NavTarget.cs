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

	/// <summary>
	/// VirtualJoystick sends a tap on the waypoint here: while the agent stands on a waypoint, a
	/// waypoint connected to it becomes its destination, which is how a branch is chosen at a
	/// junction.
	/// </summary>
	public virtual void OnClick()
	{
		NavAgent agent = (NavAgent)FindObjectOfType(typeof(NavAgent));
		if (agent != null && agent.curNavTarget != null && Array.IndexOf(agent.curNavTargetComponent.connectedPoints, gameObject) >= 0)
		{
			agent.SetDestination(gameObject);
		}
	}
}
