/*
 * Pulses the alpha of the GUITexture, or else the SpriteRenderer, back and forth between minAlpha
 * and maxAlpha, using fixed time. Each pass takes 1/speed seconds.
 */
using UnityEngine;

[System.Serializable]
public class BlinkGUITexture : MonoBehaviour
{
	public float minAlpha;
	public float maxAlpha = 1;
	public float speed;
	
	/// <summary>
	/// Direction of the current pass. It starts false, so the first pass fades from maxAlpha down
	/// to minAlpha.
	/// </summary>
	private bool fadeIn;
	private float startTime = -1;
	private GUITexture texture;
	private SpriteRenderer sprite;
	
	void Start ()
	{
		startTime = Time.fixedTime;
		texture = GetComponent<GUITexture>();
		sprite = GetComponent<SpriteRenderer>();
	}
	
	void Update ()
	{
		// t runs from 0 to 1 over one pass: with speed 2, half a second in gives t = 1. With speed
		// 0, t stays 0 and the alpha holds at the pass's starting value.
		float t = (Time.fixedTime - startTime) * speed;
		
		if (guiTexture != null) {
			if (fadeIn) {
				float alpha = Mathf.Lerp(minAlpha, maxAlpha, t);
				Color alphaColor = texture.color;
				alphaColor.a = alpha;
				texture.color = alphaColor;
			}
			else {
				float alpha = Mathf.Lerp(maxAlpha, minAlpha, t);
				Color alphaColor = texture.color;
				alphaColor.a = alpha;
				texture.color = alphaColor;
			}
		}
		else if (sprite != null) {
			if (fadeIn) {
				float alpha = Mathf.Lerp(minAlpha, maxAlpha, t);
				Color alphaColor = sprite.color;
				alphaColor.a = alpha;
				sprite.color = alphaColor;
			}
			else {
				float alpha = Mathf.Lerp(maxAlpha, minAlpha, t);
				Color alphaColor = sprite.color;
				alphaColor.a = alpha;
				sprite.color = alphaColor;
			}
		}
		
		// Once t passes 1, the direction flips and the next pass is timed from the current fixed
		// time.
		if (t > 1) {
			fadeIn = !fadeIn;
			startTime = Time.fixedTime;
		}
	}
}
