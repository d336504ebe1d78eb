/*
 * Destroys every object in targets, each after interval seconds, when the configured activation
 * event fires; each Unity callback checks @event, and only the matching one calls DestroyTargets.
 */
using System;
using UnityEngine;

[Serializable]
public class DestroyBefore : MonoBehaviour
{
    public GameObject[] targets;

    public float interval;

    /// <summary>
    /// Defaults to OnClick; the trigger events only count colliders tagged colliderTag.
    /// </summary>
    public ActivationEvent @event = ActivationEvent.OnClick;

    public string colliderTag = "Player";

    public virtual void Awake()
    {
        if (@event == ActivationEvent.Awake)
            DestroyTargets();
    }

    public virtual void Start()
    {
        if (@event == ActivationEvent.Start)
            DestroyTargets();
    }

    public virtual void OnClick()
    {
        if (@event == ActivationEvent.OnClick)
            DestroyTargets();
    }

    public virtual void OnTriggerEnter(Collider other)
    {
        if (@event == ActivationEvent.OnTriggerEnter && other.CompareTag(colliderTag))
            DestroyTargets();
    }

    public virtual void OnTriggerExit(Collider other)
    {
        if (@event == ActivationEvent.OnTriggerExit && other.CompareTag(colliderTag))
            DestroyTargets();
    }

    public virtual void OnEnable()
    {
        if (@event == ActivationEvent.OnEnable)
            DestroyTargets();
    }

    public virtual void OnDisable()
    {
        if (@event == ActivationEvent.OnDisable)
            DestroyTargets();
    }

    public virtual void DestroyTargets()
    {
        {
            GameObject[] targetList = targets;
            for (int i = 0; i < targetList.Length; i++)
            {
                GameObject target = targetList[i];
                // Destroy with a delay only schedules the removal, so the loop returns at once and
                // every target goes after the same interval, counted from this call.
                UnityEngine.Object.Destroy(target, interval);
            }
        }
    }
}
