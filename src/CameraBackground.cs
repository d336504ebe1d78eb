/*
 * Sets a camera's clear flags and background color once the configured activation event fires;
 * each Unity callback checks @event, and only the matching one calls ChangeBackground.
 */
using System;
using UnityEngine;

[Serializable]
public class CameraBackground : MonoBehaviour
{
    public Camera targetCamera;

    public CameraClearFlags clearFlags;

    public Color color;

    /// <summary>
    /// Picks which callback applies the change; the two trigger events only count colliders tagged
    /// Player.
    /// </summary>
    public ActivationEvent @event = ActivationEvent.OnTriggerEnter;

    public virtual void Awake()
    {
        if (@event == ActivationEvent.Awake)
            ChangeBackground();
    }

    public virtual void Start()
    {
        if (@event == ActivationEvent.Start)
            ChangeBackground();
    }

    public virtual void OnClick()
    {
        if (@event == ActivationEvent.OnClick)
            ChangeBackground();
    }

    public virtual void OnTriggerEnter(Collider other)
    {
        if (@event == ActivationEvent.OnTriggerEnter && other.CompareTag("Player"))
            ChangeBackground();
    }

    public virtual void OnTriggerExit(Collider other)
    {
        if (@event == ActivationEvent.OnTriggerExit && other.CompareTag("Player"))
            ChangeBackground();
    }

    /// <summary>
    /// Writes both camera settings every time it runs, so a repeated trigger reapplies the same
    /// values rather than toggling them.
    /// </summary>
    public virtual void ChangeBackground()
    {
        targetCamera.clearFlags = clearFlags;
        targetCamera.backgroundColor = color;
    }

    public virtual void OnEnable()
    {
        if (@event == ActivationEvent.OnEnable)
            ChangeBackground();
    }
}
