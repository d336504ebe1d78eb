/*
 * Slides the GUITexture's pixel inset from its position at Awake to endPosition after an optional
 * delay, and sets finished on arrival. Each enable restarts the move, and disabling snaps the
 * inset back to the start.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(GUITexture))]
[RequireComponent(typeof(ApplyScaleGUITexture))]
public class MoveGUITexture : MonoBehaviour {
	public Vector2 endPosition;
	public float speed;
	public float delay = 0;
	private float delayCountDown;

	private Vector2 startPosition;
	private float startTime = -1;
	[System.NonSerialized]
	public bool finished = false;

	public void Awake() {
		ApplyScaleGUITexture scaleScript = this.GetComponent<ApplyScaleGUITexture>();
		// endPosition is scaled once here by ApplyScaleGUITexture's scale, so it is set in
		// unscaled units.
		endPosition *= scaleScript.scale;
		
		startPosition = new Vector2(this.guiTexture.pixelInset.x, this.guiTexture.pixelInset.y);
		OnEnable();
	}

	public void OnEnable() {
		if(delay > 0) delayCountDown = Time.fixedTime + delay;
		finished = false;
		startTime = -1;
	}

	public void OnDisable() {
		Rect insetX = this.guiTexture.pixelInset;
		insetX.x = startPosition.x;
		this.guiTexture.pixelInset = insetX;
		Rect insetY = this.guiTexture.pixelInset;
		insetY.y = startPosition.y;
		this.guiTexture.pixelInset = insetY;
	}

	public void Update () {
		if(!finished) {
			if(delay == 0 || delayCountDown < Time.fixedTime) {
				float t;
				
				if(startTime == -1)
					startTime = Time.fixedTime;
				
				// Timing uses Time.fixedTime. With speed 2 the move takes half a second; Lerp
				// clamps t, and finished turns true once t passes 1.
				t = (Time.fixedTime - startTime) * speed;
				float x = Mathf.Lerp(startPosition.x, endPosition.x, t);
				Rect insetX = this.guiTexture.pixelInset;
				insetX.x = x;
				this.guiTexture.pixelInset = insetX;
				float y = Mathf.Lerp(startPosition.y, endPosition.y, t);
				Rect insetY = this.guiTexture.pixelInset;
				insetY.y = y;
				this.guiTexture.pixelInset = insetY;
				
				finished = (t > 1);
			}
		}
	}
}
