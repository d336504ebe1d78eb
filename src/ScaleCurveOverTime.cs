/*
 * Each time it is enabled, records the current scale and, for interval seconds, multiplies it by
 * the curve sampled at the elapsed time.
 */
using System;
using UnityEngine;

[Serializable]
public class ScaleCurveOverTime : MonoBehaviour
{
    public AnimationCurve curve;

    public float interval;

    private Vector3 oriScale;

    private float beginTime;

    private float endTime;

    public ScaleCurveOverTime() {
        this.oriScale = Vector3.one;
        this.endTime = -1;
    }

    public virtual void Update() {
        // After the interval the last applied scale is kept.
        if (this.endTime < Time.time) {
            return;
        }
        this.transform.localScale = this.oriScale
            * this.curve.Evaluate(Time.time - this.beginTime);
    }

    public virtual void OnEnable() {
        // Re-enabling during an animation takes the already-scaled size as the new base, so the
        // effects compound.
        this.oriScale = this.transform.localScale;
        this.beginTime = Time.time;
        this.endTime = this.beginTime + this.interval;
    }
}
