/*
 * Data for a damaging area: its strength, whether it can be blocked, and its source enemy.
 */
using System;
using UnityEngine;

[Serializable]
public class DamageArea : MonoBehaviour
{
    [NonSerialized]
    public EnemyBasicAI origin;

    public float attackStrength;

    public bool blockable = true;
}
