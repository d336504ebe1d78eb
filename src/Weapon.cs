/*
 * Serializable component holding a weapon's type, attack values, colliders and related transforms;
 * it has no behaviour of its own.
 */
using System;

[Serializable]
public class Weapon : UnityEngine.MonoBehaviour
{
    public WeaponType type;
    public float attackStrenght = 1;
    public float attackSpeed = 1;
    public UnityEngine.Transform bowString;
    public UnityEngine.Collider catchCollider;
    public UnityEngine.Collider damageCollider;
    public float dropHeight;
    public UnityEngine.GameObject targetGO;
}
