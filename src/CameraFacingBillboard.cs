using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using Boo.Lang.Runtime.DynamicDispatching;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class CameraFacingBillboard : MonoBehaviour
{
    /// <summary>
    /// Runs after all Update calls so the facing uses the camera position already moved this frame.
    /// </summary>
    public virtual void LateUpdate()
    {
        // With no renderer the object always turns; with one it turns only while visible and a
        // main camera exists.
        if ((((Component)this).renderer == null) || (((((Component)this).renderer.isVisible && (Camera.main != null))))) {
            ((Component)this).transform.LookAt(((Component)Camera.main).transform.position, Vector3.up);
        }
    }

    public virtual void Main()
    {
    }
}
