/*
 * Keeps the camera's field of view equal to GlobalProperties.fieldOfView, checking in Awake and on
 * every physics step.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(Camera))]
public class CheckFieldOfViewAngle : MonoBehaviour 
{
	private float defaultFieldOfView;
	private float defaultNearClipPlane;
	
	void Awake ()
	{
		defaultFieldOfView = camera.fieldOfView;
		defaultNearClipPlane = camera.nearClipPlane;
		
		ChangeFOV();
	}
	
	void FixedUpdate () 
	{
		ChangeFOV();
	}
	
	void ChangeFOV () 
	{
		if (camera.fieldOfView != GlobalProperties.fieldOfView) {
			camera.fieldOfView = GlobalProperties.fieldOfView;
			// The near clip plane scales inversely with the FOV: defaults of 60 and 0.3 with a new
			// FOV of 90 give 0.3 * 60 / 90 = 0.2.
			camera.nearClipPlane = defaultNearClipPlane * defaultFieldOfView / camera.fieldOfView;
		}
	}
}
