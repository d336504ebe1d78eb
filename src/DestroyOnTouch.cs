/*
 * Destroys this object when a Player-tagged collider enters its trigger.
 */
using System;
using UnityEngine;

[Serializable]
public class DestroyOnTouch : MonoBehaviour
{
    public virtual void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
            UnityEngine.Object.Destroy(gameObject);
    }
}
