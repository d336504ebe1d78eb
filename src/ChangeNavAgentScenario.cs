/*
 * Sets the current scenario on the Player-tagged object's NavAgent when the configured activation
 * event fires. Each Unity callback checks @event, and activated, set to !repeat after a run, makes
 * a non-repeating instance fire at most once.
 */
using System;
using UnityEngine;

[Serializable]
public class ChangeNavAgentScenario : MonoBehaviour
{
    public ActivationEvent @event = ActivationEvent.OnTriggerEnter;

    /// <summary>
    /// Only the trigger events compare against this tag.
    /// </summary>
    public string colliderTag = "Player";

    /// <summary>
    /// The value written to navAgent.currentScenario.
    /// </summary>
    public int setScenario;

    public bool repeat = true;

    private bool activated;

    private NavAgent navAgent;

    public virtual void Awake()
    {
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        // The NavAgent is looked up in Awake before the Awake case runs, and every later handler
        // relies on it.
        navAgent = player.GetComponent<NavAgent>();
        if (!activated && @event == ActivationEvent.Awake)
        {
            navAgent.currentScenario = setScenario;
            // With repeat true, activated stays false and the change may run again; with repeat
            // false, every handler skips from now on.
            activated = !repeat;
        }
    }

    public virtual void Start()
    {
        if (!activated && @event == ActivationEvent.Start)
        {
            navAgent.currentScenario = setScenario;
            activated = !repeat;
        }
    }

    public virtual void OnClick()
    {
        if (!activated && @event == ActivationEvent.OnClick)
        {
            navAgent.currentScenario = setScenario;
            activated = !repeat;
        }
    }

    public virtual void OnTriggerEnter(Collider other)
    {
        if (!activated && @event == ActivationEvent.OnTriggerEnter && other.CompareTag(colliderTag))
        {
            navAgent.currentScenario = setScenario;
            activated = !repeat;
        }
    }

    public virtual void OnTriggerExit(Collider other)
    {
        if (!activated && @event == ActivationEvent.OnTriggerExit && other.CompareTag(colliderTag))
        {
            navAgent.currentScenario = setScenario;
            activated = !repeat;
        }
    }

    public virtual void OnEnable()
    {
        if (!activated && @event == ActivationEvent.OnEnable)
        {
            navAgent.currentScenario = setScenario;
            activated = !repeat;
        }
    }

    public virtual void OnDisable()
    {
        if (!activated && @event == ActivationEvent.OnDisable)
        {
            navAgent.currentScenario = setScenario;
            activated = !repeat;
        }
    }
}
