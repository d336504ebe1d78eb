/*
 * Turns the object every LateUpdate to face the main camera, with world up as its up axis.
 */
using System;
using UnityEngine;

[Serializable]
public class CameraFacingBillboard : MonoBehaviour
{
    public virtual void LateUpdate()
    {
        if (renderer == null || (renderer.isVisible && Camera.main != null)) {
            transform.LookAt(Camera.main.transform.position, Vector3.up);
        }
    }
}
