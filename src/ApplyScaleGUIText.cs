/*
 * Scales a GUIText's pixel offset and font size once, at Start, by one factor from GUIScaler,
 * clamped between minScale and maxScale.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(GUIText))]
public class ApplyScaleGUIText : MonoBehaviour 
{
	public bool applyDpiScale = true;
	public bool applyResolutionScale = true;
	public float minScale;
	public float maxScale = 5.0f;

	[System.NonSerialized]
	public float scale;
	
	void Start ()
	{
		GUIScaler.Initialize();
		
		float dpiScale = applyDpiScale ? GUIScaler.dpiScale : 0.0f;
		float resScale = applyResolutionScale ? GUIScaler.resScale : 0.0f;
		
		// A disabled source counts as 0, so the larger enabled scale wins. Example: dpi 1.5 and
		// res 2 give 2. With both disabled the result is minScale.
		scale = Mathf.Clamp(Mathf.Max(dpiScale, resScale), minScale, maxScale);
		
		guiText.pixelOffset = new Vector2(guiText.pixelOffset.x * scale, guiText.pixelOffset.y * scale);
		guiText.fontSize = (int) (guiText.fontSize * scale);
	}
}
