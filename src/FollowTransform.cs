/*
 * Every frame, moves this object to a target transform's position and, if faceForward is set, also
 * turns it to the target's forward direction.
 */
using System;

[Serializable]
public class FollowTransform : UnityEngine.MonoBehaviour
{
    public UnityEngine.Transform targetTransform;
    public bool faceForward;

    private UnityEngine.Transform thisTransform;

    public virtual void Start()
    {
        // Cached in Start, which Unity runs before the first Update.
        thisTransform = this.transform;
    }

    public virtual void Update()
    {
        thisTransform.position = targetTransform.position;

        if (faceForward) thisTransform.forward = targetTransform.forward;
    }
}
