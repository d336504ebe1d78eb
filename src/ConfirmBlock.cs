/*
 * Sets confirm when the Player-tagged collider enters this trigger while the player is blocking;
 * the flag is never cleared here.
 */
using System;
using UnityEngine;

[Serializable]
public class ConfirmBlock : MonoBehaviour {
	private PlayerController player;
	[NonSerialized]
	public bool confirm;
	
	public virtual void Awake()
	{
		player = GameObject.FindWithTag("Player").GetComponent<PlayerController>();
	}
	
	public virtual void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("Player") && player.IsBlocking()) {
			confirm = true;
		}
	}
}
