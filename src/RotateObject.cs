/*
 * Turns a target toward the local Euler angle, or spins it continuously by that angle per second,
 * once the configured activation event fires. Each event handler only calls Rotate when it matches
 * the chosen event. Update then eases the target with Slerp until it is close, or keeps spinning
 * forever when continuous is set. Trigger events also require the other collider to carry
 * colliderTag.
 */
using System;
using UnityEngine;

[Serializable]
public class RotateObject : MonoBehaviour
{
    public Transform target;

    public Vector3 angle;

    public float speed;

    public ActivationEvent @event;

    public string colliderTag;

    public bool continuous;

    private bool rotating;

    private float angleDiffOri;

    public RotateObject() {
        this.@event = ActivationEvent.OnClick;
        this.colliderTag = "Player";
    }

    public virtual void Awake() {
        // With no target set, the object rotates itself.
        if (this.target == null) {
            this.target = this.transform;
        }
        if (this.@event != ActivationEvent.Awake) {
            return;
        }
        this.Rotate();
    }

    public virtual void Start() {
        if (this.@event != ActivationEvent.Start) {
            return;
        }
        this.Rotate();
    }

    public virtual void OnClick() {
        if (this.@event != ActivationEvent.OnClick) {
            return;
        }
        this.Rotate();
    }

    public virtual void OnTriggerEnter(Collider other) {
        if (this.@event != ActivationEvent.OnTriggerEnter || !other.CompareTag(this.colliderTag)) {
            return;
        }
        this.Rotate();
    }

    public virtual void OnTriggerExit(Collider other) {
        if (this.@event != ActivationEvent.OnTriggerExit || !other.CompareTag(this.colliderTag)) {
            return;
        }
        this.Rotate();
    }

    public virtual void OnEnable() {
        if (this.@event != ActivationEvent.OnEnable) {
            return;
        }
        this.Rotate();
    }

    public virtual void OnDisable() {
        // Disabling mid-ease snaps the target to its final angle, so a one-shot rotation is never
        // left half done.
        if (this.rotating && !this.continuous) {
            this.target.transform.localRotation = Quaternion.Euler(this.angle);
            this.rotating = false;
        }
    }

    public virtual void Rotate() {
        // The starting gap sets the stopping point: a 90 degree gap ends the ease once less than
        // 0.9 degrees remain.
        this.angleDiffOri = Quaternion.Angle(
            this.target.transform.localRotation, Quaternion.Euler(this.angle));
        this.rotating = true;
    }

    public virtual void Update() {
        if (!this.rotating) {
            return;
        }
        if (this.continuous) {
            // In continuous mode, angle is a rate in degrees per second, scaled by speed and by
            // unscaled time, so it keeps spinning while time scale is zero.
            this.target.transform.Rotate(
                this.angle * Time.unscaledDeltaTime * this.speed, Space.Self);
            return;
        }
        if (Quaternion.Angle(
                this.target.transform.localRotation, Quaternion.Euler(this.angle))
            > this.angleDiffOri * 0.01f) {
            // Slerp toward the target by a fixed fraction each frame, which slows down as the gap
            // shrinks and would never quite arrive without the 1% cutoff.
            this.target.transform.localRotation = Quaternion.Slerp(
                this.target.transform.localRotation, Quaternion.Euler(this.angle),
                    Time.unscaledDeltaTime * this.speed);
        } else {
            this.target.transform.localRotation = Quaternion.Euler(this.angle);
            this.rotating = false;
        }
    }
}
