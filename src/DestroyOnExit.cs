using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using Boo.Lang.Runtime.DynamicDispatching;
using UnityEngine;
using UnityScript.Lang;

/// <summary>
/// Destroys whatever tagged object leaves this trigger, not this object.
/// </summary>
[Serializable]
public class DestroyOnExit : MonoBehaviour
{
    public string colliderTag = "Player";

    public virtual void OnTriggerExit(Collider other)
    {
        if (other.CompareTag(colliderTag))
            UnityEngine.Object.Destroy(other.gameObject);
    }

    public virtual void Main()
    {
    }
}
