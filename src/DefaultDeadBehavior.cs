/*
 * Runs an enemy's death once Start fires. It switches off EnemyBasicAI and wakes the enableMe
 * component, which has been kept off since Awake. It then either plays a death clip or replaces
 * the body with a ragdoll that is frozen after three seconds. Meanwhile Update keeps playing
 * random death sounds.
 */
using UnityEngine;
using System.Collections;

using System;

[Serializable]
[RequireComponent(typeof(EnemyBasicAI))]
public class DefaultDeadBehavior : MonoBehaviour
{
	public AnimationClip deathClip;
	public float deathClipDestroyAfter;
	public GameObject ragdollPrefab;
	public MonoBehaviour enableMe;
	public string[] inactivateInRagdoll;
	[NonSerialized]
	public GameObject ragdoll;
	public AudioClip[] deadAudioClips;
	public float deadAudioClipsInterval;
	[NonSerialized]
	public float deadAudioClipsTime;
	/// <summary>
	/// True by default via the constructor; when false, this class never destroys the body.
	/// </summary>
	public bool destroy;
	private EnemyBasicAI enemyBasicAI;
	public DefaultDeadBehavior()
	{
		destroy = true;
	}
	public virtual void Awake()
	{
		enemyBasicAI = GetComponent<EnemyBasicAI>();
		if (enableMe != null)
		{
			enableMe.enabled = false;
		}
	}
	public virtual IEnumerator Start()
	{
		gameObject.tag = "Untagged";
		enemyBasicAI.enabled = false;
		if (enableMe != null)
		{
			enableMe.enabled = true;
		}
		// A death clip takes priority over the ragdoll; with neither set, nothing is spawned or
		// destroyed.
		if (deathClip != null)
		{
			enemyBasicAI.meshAnimation.Play(deathClip.name, PlayMode.StopAll);
			if (destroy)
			{
				Destroy(gameObject, deathClipDestroyAfter);
			}
		}
		else
		{
			if (ragdollPrefab != null)
			{
				Collider[] colliders = GetComponents<Collider>();
				for (int i = 0; i < colliders.Length; i++)
				{
					Collider bodyCollider = colliders[i];
					bodyCollider.enabled = false;
				}
				ragdoll = ((GameObject)Instantiate(ragdollPrefab, transform.position, transform.rotation));
				Utils.CopyTransformsRecurse(transform, ragdoll.transform);
				for (int i = 0; i < this.transform.childCount; i++)
				{
					this.transform.GetChild(i).gameObject.SetActive(false);
				}
				// For these three seconds the ragdoll moves freely under physics before it is
				// frozen.
				yield return new WaitForSeconds(3);
				if (ragdoll != null)
				{
					Component[] componentsInRagDoll = ragdoll.GetComponentsInChildren(typeof(Rigidbody));
					for (int i = 0; i < componentsInRagDoll.Length; i++)
					{
						Rigidbody rb = ((Rigidbody)componentsInRagDoll[i]);
						// Disable collider detection on objects without weapon component.
						if (rb.gameObject.GetComponent<Weapon>() == null)
						{
							rb.detectCollisions = false;
						}
						else
						{ // Parent weapons to nothing so they don't get deactivated
							rb.transform.parent = null;
						}
						// Every rigidbody ends kinematic, weapons included, so the corpse holds
						// its final pose.
						rb.isKinematic = true;
					}
					if (inactivateInRagdoll != null)
					{
						for (int i = 0; i < inactivateInRagdoll.Length; i++)
						{
							String childPath = inactivateInRagdoll[i];
							// Paths are relative to the ragdoll root; any path that is not found
							// is skipped.
							Transform child = ragdoll.transform.Find(childPath);
							if (child != null)
							{
								child.gameObject.SetActive(false);
							}
						}
					}
				}
				if (destroy)
				{
					// The ragdoll is a separate instance, so it stays in the scene after this
					// object is destroyed.
					Destroy(gameObject);
				}
			}
		}
    }

	public virtual void Update()
	{
		if (deadAudioClips != null)
		{
			// The returned time is stored and passed back next frame, so the interval timing
			// carries across calls.
			deadAudioClipsTime = enemyBasicAI.PlayRandomClip(deadAudioClips, deadAudioClipsTime, deadAudioClipsInterval);
		}
	}
}
