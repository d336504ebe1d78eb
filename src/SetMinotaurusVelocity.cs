/*
 * Raises a shared static velocity multiplier by a set amount when the selected activation event
 * fires. It uses the same event hooks and tag filter as the waypoint setter.
 */
using UnityEngine;

public class SetMinotaurusVelocity: MonoBehaviour
{
    public float multiplier = 0.125f;
    public ActivationEvent @event = ActivationEvent.OnClick;
    public string colliderTag = "Player";

    public void Awake()
    {
        if (@event == ActivationEvent.Awake)
            DoSet();
    }

    public void Start()
    {
        if (@event == ActivationEvent.Start)
            DoSet();
    }

    public void OnClick()
    {
        if (@event == ActivationEvent.OnClick)
            DoSet();
    }

    public void OnTriggerEnter(Collider other)
    {
        if (@event == ActivationEvent.OnTriggerEnter && other.CompareTag(colliderTag))
            DoSet();
    }

    public void OnTriggerExit(Collider other)
    {
        if (@event == ActivationEvent.OnTriggerExit && other.CompareTag(colliderTag))
            DoSet();
    }

    public void OnEnable()
    {
        if (@event == ActivationEvent.OnEnable)
            DoSet();
    }

    public void OnDisable()
    {
        if (@event == ActivationEvent.OnDisable)
            DoSet();
    }

    private void DoSet()
    {
        // This adds rather than assigns, so every activation stacks. With the default 0.125,
        // firing twice raises the shared value by 0.25, and every reader of the static field sees
        // the change.
        MinotaurusVelocityMultiplier.multiplier += multiplier;
    }
}
