/*
 * Fades a full-screen GUITexture overlay's alpha from 1 to 0 when fadeIn is set, or from 0 to 1
 * otherwise, after an optional delay, and sets finished when done. Each enable restarts the fade,
 * and disabling puts the alpha back to its start value.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(GUITexture))]
public class FadeInOutScene : MonoBehaviour {
	public bool fadeIn;
	public float speed;
	[System.NonSerialized]
	public bool finished = false;
	public float delay = 0;
	private float delayCountDown;

	private float startValue;
	private float endValue;
	private float startTime = -1;

	public void Awake() {
		this.guiTexture.pixelInset = new Rect(0, 0, Screen.width, Screen.height);
		OnEnable();
	}

	public void OnEnable() {
		startValue = fadeIn ? 1 : 0;
		endValue = fadeIn ? 0 : 1;
		if(delay > 0) delayCountDown = Time.time + delay;
		finished = false;
		startTime = -1;
	}

	public void OnDisable() {
		Color overlayColor = guiTexture.color;
		overlayColor.a = startValue;
		guiTexture.color = overlayColor;
	}

	public void Update () {
		if(!finished) {
			if(delay == 0 || delayCountDown < Time.time) {
				float t;
				
				if(startTime == -1)
					startTime = Time.time;
				
				// t grows by speed per second and Lerp clamps it, so speed 0.5 takes 2 seconds;
				// finished waits until t passes 1.
				t = (Time.time - startTime) * speed;
				float newAlpha = Mathf.Lerp(startValue, endValue, t);
				Color overlayColor = guiTexture.color;
				overlayColor.a = newAlpha;
				guiTexture.color = overlayColor;
				
				finished = (t > 1);
			}
		}
	}
}
