/*
 * Swaps this object for an instance of prefab with the same position, rotation and parent as soon
 * as it wakes, then destroys the original.
 */
using System;
using UnityEngine;
using UnityObject = UnityEngine.Object;

[Serializable]
public class ReplaceByPrefab : MonoBehaviour
{
    public GameObject prefab;

    public ReplaceByPrefab() {
    }

    public virtual void Awake() {
        GameObject replacement = (GameObject) UnityObject.Instantiate(
            this.prefab, this.transform.position, this.transform.rotation);
        replacement.transform.parent = this.transform.parent;
        // Destroy takes effect at the end of the frame, so the copy and the original exist
        // together until then.
        UnityObject.Destroy(this.gameObject);
    }
}
