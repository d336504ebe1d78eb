/*
 * Blends RenderSettings.fogColor toward fogColor over fadeTime seconds after the event chosen in
 * @event. Trigger events count only for colliders tagged Player. Each event restarts the time
 * window, with no check on how close the color already is, and Update lerps from the current fog
 * color while inside that window.
 */
using UnityEngine;

[System.Serializable]
public class FogColor : MonoBehaviour
{
	public Color fogColor;
	public float fadeTime = 1.0f;
	public ActivationEvent @event = ActivationEvent.OnTriggerEnter;
	
	private float beginTime;
	/// <summary>
	/// -1 leaves Update idle until an event sets a window.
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
	void Update () 
	{
		// Example: with fadeTime 1, at 0.25 s the color closes a quarter of its remaining gap. A
		// fadeTime of 0 gives a fraction of 1, a jump to fogColor in that frame's Update.
		if (endTime >= Time.time) 
			RenderSettings.fogColor = Color.Lerp(RenderSettings.fogColor, fogColor, fadeTime > 0 ? (Time.time - beginTime) / fadeTime : 1f);
	}
	void OnEnable () 
	{
		if (@event == ActivationEvent.OnEnable) {
			beginTime = Time.time;
			endTime = beginTime + fadeTime;
		}
	}
}
