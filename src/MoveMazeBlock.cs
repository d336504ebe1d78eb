/*
 * Slides a block toward a local target position once the player enters the trigger, and sets the
 * player's NavAgent scenario. It also plays lists of animations on enter, stay and exit. When the
 * block reaches the target, FixedUpdate stops the movement and stops the enter animations.
 */
using System;
using UnityEngine;

[Serializable]
public class MoveMazeBlock : MonoBehaviour
{
	public GameObject block;

	public float speed;

	public Vector3 target;

	public bool startMovement;

	public GameObject[] onEnterAnimations;

	public GameObject[] onStayAnimations;

	public GameObject[] onExitAnimations;

	public int setScenario;

	public virtual void FixedUpdate()
	{
		// Exact equality works because MoveTowards lands exactly on the target when it is within
		// one step. The check runs every step, so enter animations keep being stopped after
		// arrival.
		if (block.transform.localPosition == target)
		{
			startMovement = false;
			for (int i = 0; i < onEnterAnimations.Length; i++)
			{
				onEnterAnimations[i].GetComponent<Animation>().Stop();
			}
		}
		if (startMovement)
		{
			// The step is deltaTime times speed. For example, a speed of 2 with a 0.02 s fixed
			// step moves 0.04 units per step.
			block.transform.localPosition = Vector3.MoveTowards(block.transform.localPosition, target, Time.deltaTime * speed);
		}
	}

	public virtual void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("Player"))
		{
			// The player object must carry a NavAgent. Its currentScenario decides which NavTarget
			// component it uses at each waypoint.
			NavAgent navAgent = other.GetComponent<NavAgent>();
			navAgent.currentScenario = setScenario;
			startMovement = true;
			for (int i = 0; i < onEnterAnimations.Length; i++)
			{
				onEnterAnimations[i].GetComponent<Animation>().Play();
			}
		}
	}

	public virtual void OnTriggerStay(Collider other)
	{
		if (other.CompareTag("Player"))
		{
			for (int i = 0; i < onStayAnimations.Length; i++)
			{
				onStayAnimations[i].GetComponent<Animation>().Play();
			}
		}
	}

	public virtual void OnTriggerExit(Collider other)
	{
		if (other.CompareTag("Player"))
		{
			for (int i = 0; i < onExitAnimations.Length; i++)
			{
				onExitAnimations[i].GetComponent<Animation>().Play();
			}
		}
	}
}
