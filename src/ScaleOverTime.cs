/*
 * Each time it is enabled, resets the scale captured in Awake and eases it toward scale over
 * interval.
 */
using System;
using UnityEngine;

[Serializable]
public class ScaleOverTime : MonoBehaviour
{
    public Vector3 scale;

    public float interval;

    private Vector3 oriScale;

    private float beginTime;

    private float endTime;

    public ScaleOverTime() {
        this.endTime = -1;
    }

    public virtual void Awake() {
        this.oriScale = this.transform.localScale;
    }

    public virtual void Update() {
        if (this.endTime < Time.time) {
            return;
        }
        // The factor is elapsed time over remaining time, so it reaches 1 halfway through and Lerp
        // clamps it after that.
        this.transform.localScale = Vector3.Lerp(
            this.transform.localScale, this.scale, (Time.time - this.beginTime)
            / (this.endTime - Time.time));
    }

    public virtual void OnEnable() {
        // Starting from the Awake size each time keeps repeated enables from compounding.
        this.transform.localScale = this.oriScale;
        this.beginTime = Time.time;
        this.endTime = this.beginTime + this.interval;
    }
}
