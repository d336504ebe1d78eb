/*
 * Tracks an agent moving through a graph of NavTarget waypoints. When the agent touches a
 * waypoint, it picks that waypoint's NavTarget for currentScenario and decides nextNavTarget.
 * Pass-through points continue onward, while a non-end point with one connection turns the agent
 * back and marks its last junction choice as a dead end. Points with no connections, or with no
 * NavTarget, release navigation. SetDestination records a choice made at a junction, and Release
 * clears all navigation state.
 */
using System;
using UnityEngine;

[Serializable]
public class NavAgent : MonoBehaviour
{
	/// <summary>
	/// Selects which NavTarget component counts on each waypoint; MoveMazeBlock changes it.
	/// </summary>
	public int currentScenario;

	[NonSerialized]
	public GameObject curNavTarget;

	[NonSerialized]
	public GameObject lastNavTarget;

	[NonSerialized]
	public GameObject nextNavTarget;

	[NonSerialized]
	public NavTarget curNavTargetComponent;

	[NonSerialized]
	public GameObject lastNavTargetDecision;

	[NonSerialized]
	public bool mazeNavigation;

	[NonSerialized]
	public bool deadEnd;

	public NavAgent()
	{
		currentScenario = 1;
	}

	public virtual void OnControllerColliderHit(ControllerColliderHit other)
	{
		// Hits from a CharacterController are forwarded so they run the same waypoint logic as
		// triggers.
		OnTriggerEnter(other.collider);
	}

	public virtual void OnTriggerEnter(Collider other)
	{
		if (gameObject.activeSelf && GlobalProperties.useNavSys)
		{
			// The current and just-left waypoints are ignored, so touching them again does not
			// repeat the decision.
			if (other.CompareTag("NavTarget") && other.gameObject != curNavTarget && other.gameObject != lastNavTarget)
			{
				Component[] components = null;
				deadEnd = false;
				mazeNavigation = true;
				curNavTarget = other.gameObject;
				nextNavTarget = null;
				curNavTargetComponent = null;
				components = curNavTarget.GetComponents(typeof(NavTarget));
				// If no component matches the scenario, the first one is used. Example: components
				// for scenarios 2 and 3 with currentScenario 1 fall back to the scenario 2
				// component.
				if (components.Length > 0)
				{
					curNavTargetComponent = (NavTarget)components[0];
					for (int i = 0; i < components.Length; i++)
					{
						NavTarget navTarget = (NavTarget)components[i];
						if (navTarget.scenario == currentScenario)
						{
							curNavTargetComponent = (NavTarget)components[i];
							break;
						}
					}
				}
				if (curNavTargetComponent != null)
				{
					if (curNavTargetComponent.connectedPoints.Length == 0)
					{
						Release();
					}
					else if (curNavTargetComponent.passThrough)
					{
						// With one connection the agent continues there. With several, it takes
						// the first one that is not where it came from. With no lastNavTarget
						// nothing is chosen, and curNavTarget stays set so that NavTarget.OnClick
						// can pick a branch.
						if (curNavTargetComponent.connectedPoints.Length == 1)
						{
							nextNavTarget = curNavTargetComponent.connectedPoints[0];
							lastNavTarget = curNavTarget;
							curNavTarget = null;
						}
						else if (lastNavTarget != null)
						{
							for (int j = 0; j < curNavTargetComponent.connectedPoints.Length; j++)
							{
								GameObject connectedPoint = curNavTargetComponent.connectedPoints[j];
								if (connectedPoint != lastNavTarget)
								{
									nextNavTarget = connectedPoint;
									lastNavTarget = curNavTarget;
									curNavTarget = null;
									break;
								}
							}
						}
					}
					else if (curNavTargetComponent.connectedPoints.Length == 1)
					{
						// An end point releases navigation only when the agent arrived from
						// another waypoint.
						if (curNavTargetComponent.endPoint)
						{
							if (lastNavTarget != null)
							{
								Release();
							}
						}
						else if (lastNavTarget != null)
						{
							// A dead end: the agent heads back the way it came, and the branch
							// last picked through SetDestination is flagged as disposed.
							nextNavTarget = lastNavTarget;
							lastNavTarget = curNavTarget;
							curNavTarget = null;
							MarkAsDeadEnd(lastNavTargetDecision, currentScenario);
						}
					}
				}
				else
				{
					Release();
				}
			}
		}
		else
		{
			// This else belongs to the outer check, so any contact while the agent is inactive or
			// the nav system is off releases navigation.
			Release();
		}
	}

	public virtual void SetDestination(GameObject nextNavTarget_)
	{
		nextNavTarget = nextNavTarget_;
		lastNavTarget = curNavTarget;
		curNavTarget = null;
		curNavTargetComponent = null;
		// Remembered so that a later dead end can be traced back to this choice.
		lastNavTargetDecision = nextNavTarget_;
	}

	private void MarkAsDeadEnd(GameObject navTarget, int scenario)
	{
		if (navTarget != null)
		{
			Component[] components = navTarget.GetComponents(typeof(NavTarget));
			for (int i = 0; i < components.Length; i++)
			{
				NavTarget scenarioTarget = (NavTarget)components[i];
				if (scenarioTarget.scenario == currentScenario)
				{
					// Only the first matching component is flagged. deadEnd is set even when none
					// match.
					scenarioTarget.disposed = true;
					break;
				}
			}
			deadEnd = true;
		}
	}

	public virtual void Release()
	{
		nextNavTarget = null;
		lastNavTarget = null;
		curNavTarget = null;
		curNavTargetComponent = null;
		mazeNavigation = false;
	}
}
