/*
 * Moves a camera's far clip plane toward farClipPlane over fadeTime seconds after the chosen
 * activation event. Each event handler only records when the window starts and ends, and Update
 * applies the change while that window is open.
 */
using System;
using UnityEngine;

[Serializable]
public class CameraZDepth : MonoBehaviour
{
    public Camera targetCamera;

    public float farClipPlane;

    public float fadeTime = 1f;

    public ActivationEvent @event = ActivationEvent.OnTriggerEnter;

    private float beginTime;

    /// <summary>
    /// Starts at -1, so Update does nothing until an event opens a window.
    /// </summary>
    private float endTime = -1;

    public virtual void Awake()
    {
        if (@event == ActivationEvent.Awake)
        {
            beginTime = Time.time;
            endTime = beginTime + fadeTime;
        }
    }

    public virtual void Start()
    {
        if (@event == ActivationEvent.Start)
        {
            beginTime = Time.time;
            endTime = beginTime + fadeTime;
        }
    }

    public virtual void OnClick()
    {
        if (@event == ActivationEvent.OnClick)
        {
            beginTime = Time.time;
            endTime = beginTime + fadeTime;
        }
    }

    public virtual void OnTriggerEnter(Collider other)
    {
        if (@event == ActivationEvent.OnTriggerEnter && other.CompareTag("Player"))
        {
            beginTime = Time.time;
            endTime = beginTime + fadeTime;
        }
    }

    public virtual void OnTriggerExit(Collider other)
    {
        if (@event == ActivationEvent.OnTriggerExit && other.CompareTag("Player"))
        {
            beginTime = Time.time;
            endTime = beginTime + fadeTime;
        }
    }

    public virtual void Update()
    {
        // Each frame lerps from the camera's current value, not the starting one, so progress
        // eases out: with fadeTime 1, half a second in moves half of the gap still remaining. A
        // fadeTime of zero or less uses t = 1 and snaps at once.
        if (!(endTime < Time.time))
            targetCamera.farClipPlane = Mathf.Lerp(targetCamera.farClipPlane, farClipPlane, fadeTime > 0 ? ((Time.time - beginTime)) / fadeTime : 1f);
    }
}
