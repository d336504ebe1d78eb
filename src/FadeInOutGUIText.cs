using UnityEngine;

// This script just toggles the alpha channel on the attached GUIText component
// between a high and a low threshold. Whenever the alpha value is at either 
// the high or low threshold, the alpha value will be toggled so that the value
// will change either up or down.
[System.Serializable]
public class FadeInOutGUIText : MonoBehaviour {
	public float minAlpha;
	public float maxAlpha = 1.0f;
	public float interval = 1.0f;
	public bool fadeIn;
	public bool repeat = true;

	private float beginTime = -1;
	private float endTime = -1;

	public void Awake () {
		// Sets the starting alpha before the first frame so the text does not flash at its
		// authored alpha.
		if (fadeIn) {
			Color textColor = GetComponent<GUIText>().color;
			textColor.a = minAlpha;
			GetComponent<GUIText>().color = textColor;
		} else {
			Color textColor = GetComponent<GUIText>().color;
			textColor.a = maxAlpha;
			GetComponent<GUIText>().color = textColor;
		}	
	}

	public void Start () {
		beginTime = Time.time;
		endTime = beginTime + interval;
	}

	public void Update () {
		// While the current interval is running, alpha is interpolated across it; once it ends,
		// repeat flips direction and starts a new interval of the same length.
		if (endTime >= Time.time) {
			if (fadeIn) {
				// The fraction runs 0 to 1 over the interval; with interval 2 and 1 second elapsed
				// it is 0.5, giving alpha halfway between minAlpha and maxAlpha.
				float newAlpha = Mathf.Lerp(minAlpha, maxAlpha, (Time.time - beginTime) / (endTime - beginTime));	
				Color textColor = GetComponent<GUIText>().color;
				textColor.a = newAlpha;
				GetComponent<GUIText>().color = textColor;
			} else {
				float newAlpha = Mathf.Lerp(maxAlpha, minAlpha, (Time.time - beginTime) / (endTime - beginTime));	
				Color textColor = GetComponent<GUIText>().color;
				textColor.a = newAlpha;
				GetComponent<GUIText>().color = textColor;
			}
		} else if (repeat) {
			fadeIn = !fadeIn;
			beginTime = Time.time;
			endTime = beginTime + interval;
		}
	}
}
