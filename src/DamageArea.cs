using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using Boo.Lang.Runtime.DynamicDispatching;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class DamageArea : MonoBehaviour
{
    /// <summary>
    /// Set at runtime, not saved with the scene.
    /// </summary>
    [NonSerialized]
    public EnemyBasicAI origin;

    public float attackStrength;

    public bool blockable = true;

    public virtual void Main()
    {
    }
}
