/*
 * Scales the GUITexture's pixel inset position and size once, in Awake, by a factor from
 * GUIScaler.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(GUITexture))]
public class ApplyScaleGUITexture : MonoBehaviour 
{
	public bool applyDpiScale = true;
	public bool applyResolutionScale = true;
	public float minScale;
	public float maxScale = 5.0f;

	[System.NonSerialized]
	public float scale;
	
	void Awake ()
	{
		GUIScaler.Initialize();
		
		// A disabled source counts as 1, and the two scales are multiplied: dpi 1.5 and res 2 give
		// 3, which is then clamped between minScale and maxScale.
		scale = Mathf.Clamp((applyDpiScale ? GUIScaler.dpiScale : 1.0f) * (applyResolutionScale ? GUIScaler.resScale : 1.0f), minScale, maxScale);
		
		guiTexture.pixelInset = new Rect(guiTexture.pixelInset.x * scale,
		                                 guiTexture.pixelInset.y * scale,
		                                 guiTexture.pixelInset.width * scale,
		                                 guiTexture.pixelInset.height * scale);
	}
}
