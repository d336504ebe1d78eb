/*
 * Once it has been enabled for wait seconds, it makes this object the player's CombatController
 * sole visible enemy and current target at index 0. It then disables itself, so it acts once per
 * enable.
 */
using System;
using UnityEngine;

[Serializable]
public class SetTarget : MonoBehaviour {
    private CombatController combatController;
    public float wait;
    private float waitUntil;
    
    /// <summary>
    /// A waitUntil of -1 keeps Update idle until OnEnable schedules a time.
    /// </summary>
    public SetTarget() {
        waitUntil = -1;
    }
    
    public virtual void Awake() {
        combatController = GameObject.FindWithTag("Player").GetComponent<CombatController>();
    }
    
    public virtual void OnEnable() {
        waitUntil = Time.time + wait;
    }
    
    public virtual void Update() {
        if(waitUntil >= 0 && waitUntil < Time.time) {
            combatController.visibleEnemies = new GameObject[1];
            combatController.visibleEnemies[0] = gameObject;
            combatController.targetEnemy = gameObject;
            combatController.targetEnemyIndex = 0;
            enabled = false;
        }
    }
}
