/*
 * Instantiates woodenSwordPrefab and attaches it to the player as weapon 1 each time a
 * Player-tagged collider enters this trigger.
 */
using System;
using UnityEngine;

[Serializable]
public class TutorialTalkWithNisos : MonoBehaviour {
    public GameObject woodenSwordPrefab;
    
    public virtual void OnTriggerEnter(Collider other) {
        if(other.CompareTag("Player")) {            
            PlayerController player = other.GetComponent<PlayerController>();
            player.AttachWeapon((GameObject)Instantiate(woodenSwordPrefab), true);
        }
    }
}
