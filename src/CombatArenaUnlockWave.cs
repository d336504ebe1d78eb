/*
 * Raises the saved maxWaveIndex in PlayerPrefs to waveNumber when the configured activation event
 * fires; CombatArenaController reads that value in Start as its cap.
 */
using System;
using UnityEngine;

[Serializable]
public class CombatArenaUnlockWave : MonoBehaviour
{
    public int waveNumber;

    public ActivationEvent @event = ActivationEvent.OnTriggerEnter;

    /// <summary>
    /// Only the trigger events check this tag.
    /// </summary>
    public string colliderTag = "Player";

    public virtual void Awake()
    {
        if (@event == ActivationEvent.Awake)
            UnlockWave();
    }

    public virtual void Start()
    {
        if (@event == ActivationEvent.Start)
            UnlockWave();
    }

    public virtual void OnClick()
    {
        if (@event == ActivationEvent.OnClick)
            UnlockWave();
    }

    public virtual void OnTriggerEnter(Collider other)
    {
        if (@event == ActivationEvent.OnTriggerEnter && other.CompareTag(colliderTag))
            UnlockWave();
    }

    public virtual void OnTriggerExit(Collider other)
    {
        if (@event == ActivationEvent.OnTriggerExit && other.CompareTag(colliderTag))
            UnlockWave();
    }

    public virtual void OnEnable()
    {
        if (@event == ActivationEvent.OnEnable)
            UnlockWave();
    }

    public virtual void OnDisable()
    {
        if (@event == ActivationEvent.OnDisable)
            UnlockWave();
    }

    /// <summary>
    /// Only ever raises the stored value: with 4 saved, a waveNumber of 3 leaves it at 4 and a
    /// waveNumber of 6 stores 6. An unset key reads as 0.
    /// </summary>
    public virtual void UnlockWave()
    {
        if (PlayerPrefs.GetInt("maxWaveIndex") < waveNumber)
            PlayerPrefs.SetInt("maxWaveIndex", waveNumber);
    }
}
