/*
 * A trigger volume that drives a set of MazePavilionTrapWall objects. While the player stays
 * inside, the walls are kept active and open. When the player or an enemy leaves, or when this
 * trigger is disabled, each wall is asked to close.
 */
using System;
using UnityEngine;

[Serializable]
public class AnimateObject
{
	public GameObject gameObject;
}

[Serializable]
public class MazePavilionTrapTrigger : MonoBehaviour
{
	public AnimateObject[] animateObjects;

	public virtual void Awake()
	{
	}

	public virtual void OnTriggerExit(Collider other)
	{
		if (other.CompareTag("Player") || other.CompareTag("Enemy"))
		{
			for (int i = 0; i < animateObjects.Length; i++)
			{
				animateObjects[i].gameObject.GetComponent<MazePavilionTrapWall>().OnExit();
			}
		}
	}

	public virtual void OnTriggerStay(Collider other)
	{
		if (other.CompareTag("Player"))
		{
			for (int i = 0; i < animateObjects.Length; i++)
			{
				// Walls are reactivated first because a wall deactivates itself after closing, and
				// its OnExit only acts while it is active.
				animateObjects[i].gameObject.SetActive(true);
				animateObjects[i].gameObject.GetComponent<MazePavilionTrapWall>().OnStay();
			}
		}
	}

	public virtual void OnDisable()
	{
		for (int i = 0; i < animateObjects.Length; i++)
		{
			// A destroyed wall compares equal to null, so it is skipped when this trigger is
			// disabled during teardown.
			if (animateObjects[i].gameObject != null)
			{
				animateObjects[i].gameObject.GetComponent<MazePavilionTrapWall>().OnExit();
			}
		}
	}
}
