using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using Boo.Lang.Runtime.DynamicDispatching;
using UnityEngine;
using UnityScript.Lang;

/// <summary>
/// Destroys this object the first time a "Player" collider enters its trigger.
/// </summary>
[Serializable]
public class DestroyOnTouch : MonoBehaviour
{
    public virtual void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
            UnityEngine.Object.Destroy(gameObject);
    }

    public virtual void Main()
    {
    }
}
