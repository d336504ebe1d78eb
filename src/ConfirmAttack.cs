/*
 * Sets confirm once a PlayerWeapon-tagged collider enters this trigger while the player's attack
 * strength is positive and its combat move type matches combatMoveType; nothing here clears it.
 */
using System;
using UnityEngine;

[Serializable]
public class ConfirmAttack : MonoBehaviour {
	private PlayerController player;
	public bool confirm;
	public CombatMoveType combatMoveType;
	
	public virtual void Awake()
	{
		player = GameObject.FindWithTag("Player").GetComponent<PlayerController>();
	}
	
	public virtual void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("PlayerWeapon") && player.GetAttackStrenght() > 0 && combatMoveType == player.combatMoveType) {
			confirm = true;
		}
	}
}
