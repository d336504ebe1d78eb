/*
 * Fades targetLight toward lightTargetIntensity over fadeTime seconds, starting when the Unity
 * event chosen in @event fires. Trigger events count only for colliders tagged Player. Each start
 * records beginTime and endTime, and Update moves the intensity while the current time has not
 * passed endTime.
 */
using UnityEngine;

[System.Serializable]
public class FadeLights : MonoBehaviour
{
	public Light targetLight;
	public float lightTargetIntensity;
	public float fadeTime = 1.0f;
	public ActivationEvent @event = ActivationEvent.OnTriggerEnter;
	
	private float beginTime;
	/// <summary>
	/// -1 keeps Update idle until an event starts a fade.
	/// </summary>
	private float endTime = -1;
	
	void Awake () 
	{
		if (@event == ActivationEvent.Awake) {
			// If the light is already within 0.01 of the target, no fade starts, and resetting
			// endTime stops any fade that is running.
			if (Mathf.Abs(targetLight.intensity - lightTargetIntensity) > 0.01f) {
				beginTime = Time.time;
				endTime = beginTime + fadeTime;
			}
			else endTime = -1;
		}
	}
	void Start () 
	{
		if (@event == ActivationEvent.Start) {
			if (Mathf.Abs(targetLight.intensity - lightTargetIntensity) > 0.01f) {
				beginTime = Time.time;
				endTime = beginTime + fadeTime;
			}
			else endTime = -1;
		}
	}
	void OnClick () 
	{
		if (@event == ActivationEvent.OnClick) {
			if (Mathf.Abs(targetLight.intensity - lightTargetIntensity) > 0.01f) {
				beginTime = Time.time;
				endTime = beginTime + fadeTime;
			}
			else endTime = -1;
		}
	}
	void OnTriggerEnter (Collider other) 
	{
		if (@event == ActivationEvent.OnTriggerEnter && other.CompareTag("Player")) {
			if (Mathf.Abs(targetLight.intensity - lightTargetIntensity) > 0.01f) {
				beginTime = Time.time;
				endTime = beginTime + fadeTime;
			}
			else endTime = -1;
		}
	}
	void OnTriggerExit (Collider other) 
	{
		if (@event == ActivationEvent.OnTriggerExit && other.CompareTag("Player")) {
			if (Mathf.Abs(targetLight.intensity - lightTargetIntensity) > 0.01f) {		
				beginTime = Time.time;
				endTime = beginTime + fadeTime;
			}
			else endTime = -1;
		}
	}
	void OnEnable () 
	{
		if (@event == ActivationEvent.OnEnable) {
			if (Mathf.Abs(targetLight.intensity - lightTargetIntensity) > 0.01f) {
				beginTime = Time.time;
				endTime = beginTime + fadeTime;
			}
			else endTime = -1;
		}
	}
	/// <summary>
	/// Each frame lerps from the current intensity rather than the starting one, so the per-frame
	/// change compounds instead of following a straight line.
	/// </summary>
	void Update () 
	{
		// The step fraction starts at 0 and reaches 1 at endTime. With fadeTime 1, half a second in
		// it is 0.5 / 1 = 0.5; with fadeTime 0 it is 1.
		if (endTime >= Time.time)
			targetLight.intensity = Mathf.Lerp(targetLight.intensity, lightTargetIntensity, fadeTime > 0 ? (Time.time - beginTime) / fadeTime : 1f);
	}
}
