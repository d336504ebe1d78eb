/*
 * Destroys the entering object, not this one, when its collider tagged colliderTag leaves this
 * trigger.
 */
using System;
using UnityEngine;

[Serializable]
public class DestroyOnExit : MonoBehaviour
{
    public string colliderTag = "Player";

    public virtual void OnTriggerExit(Collider other)
    {
        if (other.CompareTag(colliderTag))
            UnityEngine.Object.Destroy(other.gameObject);
    }
}
