/*
 * Moves the linear fog start and end distances toward linearFogStart and linearFogEnd over
 * fadeTime seconds, starting when the event in @event fires, OnDisable included. Trigger events
 * count only for colliders tagged Player. Update applies the change while the current time is
 * within the window.
 */
using UnityEngine;

[System.Serializable]
public class FogZDepth : MonoBehaviour
{
	public float linearFogStart;
	public float linearFogEnd;
	public float fadeTime = 1.0f;
	public ActivationEvent @event = ActivationEvent.OnTriggerEnter;
	
	private float beginTime;
	/// <summary>
	/// -1 keeps Update idle until an event sets a window.
	/// </summary>
	private float endTime = -1;
	
	void Awake () 
	{
		if (@event == ActivationEvent.Awake) {
			beginTime = Time.time;
			endTime = beginTime + fadeTime;
		}
	}
	void Start () 
	{
		if (@event == ActivationEvent.Start) {
			beginTime = Time.time;
			endTime = beginTime + fadeTime;
		}
	}
	void OnClick () 
	{
		if (@event == ActivationEvent.OnClick) {
			beginTime = Time.time;
			endTime = beginTime + fadeTime;
		}
	}
	void OnTriggerEnter (Collider other) 
	{
		if (@event == ActivationEvent.OnTriggerEnter && other.CompareTag("Player")) {
			beginTime = Time.time;
			endTime = beginTime + fadeTime;
		}
	}
	void OnTriggerExit (Collider other) 
	{
		if (@event == ActivationEvent.OnTriggerExit && other.CompareTag("Player")) {
			beginTime = Time.time;
			endTime = beginTime + fadeTime;
		}
	}
	void OnEnable () 
	{
		if (@event == ActivationEvent.OnEnable) {
			beginTime = Time.time;
			endTime = beginTime + fadeTime;
		}
	}
	/// <summary>
	/// Update is not called while the component is disabled, so this window only has an effect if
	/// the component is enabled again before endTime.
	/// </summary>
	void OnDisable () 
	{
		if (@event == ActivationEvent.OnDisable) {
			beginTime = Time.time;
			endTime = beginTime + fadeTime;
		}
	}
	void Update () 
	{
		// Both distances use the same fraction of fadeTime, which reaches 1 at endTime. With
		// fadeTime 2, 1.5 seconds in it is 1.5 / 2 = 0.75; with fadeTime 0 it is 1.
		if (endTime >= Time.time) {
			// The start and end distances each ease from their current values, closing the same
			// share of their own gap each frame.
			RenderSettings.fogStartDistance = Mathf.Lerp(RenderSettings.fogStartDistance, linearFogStart, fadeTime > 0 ? (Time.time - beginTime) / fadeTime : 1f);
			RenderSettings.fogEndDistance = Mathf.Lerp(RenderSettings.fogEndDistance, linearFogEnd, fadeTime > 0 ? (Time.time - beginTime) / fadeTime : 1f);
		}
	}
}
