using UnityEngine;

public static class GUIScaler {
	public static float DEFAULT_H_RES = 853.33f;
	public static float DEFAULT_V_RES = 480.0f;
	public static float DEFAULT_DPI = 160.0f;

	public static float dpiScale = 1.0f;
	public static float resScale = 1.0f;
	public static float horiResScale = 1.0f;

	private static bool initialized;
	private static bool scaling;
	private static bool scaled;

	public static Matrix4x4 restoreMatrix = Matrix4x4.identity;

	/// <summary>
	/// Scales are never below 1; DPI scale only applies from 1.1 up, so screens close to the
	/// reference density are not scaled at all.
	/// </summary>
	private static void Initialize(float dpiScale_, float resScale_, float horiResScale_) {
		if(dpiScale_ >= 1.1f)
			dpiScale = dpiScale_;
		else
			dpiScale = 1.0f;

		if (resScale_ >= 1.0f)
			resScale = resScale_;
		else
			resScale = 1.0f; // scale less than 1.0 in low-res displays would look blurry

		if (horiResScale_ >= 1.0f)
			horiResScale = horiResScale_;
		else
			horiResScale = 1.0f;

		// When nothing scales, Begin(bool, bool) and its End leave GUI.matrix untouched.
		scaling = dpiScale != 1.0f || resScale != 1.0f;
	}

	public static void Initialize() {
		if (!initialized) {
			initialized = true;
			// Without a main camera the scales keep their defaults of 1, and initialized stays
			// true so this is not retried.
			if(Camera.main) Initialize(Screen.dpi / DEFAULT_DPI, Camera.main.pixelHeight / DEFAULT_V_RES, Camera.main.pixelWidth / DEFAULT_H_RES);
		}
	}

	public static void Begin(bool applyDpiScale, bool applyResolutionScale) {
		if (!applyDpiScale && !applyResolutionScale) {
			return;
		}

		if (!initialized) {
			Initialize();
		}

		if (!scaling) {
			return;
		}

		// The smaller of the requested scales is used, so a dense but low-resolution screen is not
		// oversized; a scale not requested takes the other's value, so it drops out of the Min.
		float scale = Mathf.Min(applyDpiScale ? dpiScale : resScale, applyResolutionScale ? resScale : dpiScale);

		// Saved so End can undo the scale; Begin and End must be called in pairs within the same
		// OnGUI.
		restoreMatrix = GUI.matrix;
		scaled = true;

		// Scaling around the camera centre keeps centred windows centred.
		GUIUtility.ScaleAroundPivot(new Vector2(scale, scale), new Vector2(Camera.main.pixelWidth / 2, Camera.main.pixelHeight / 2));
	}

	/// <summary>
	/// Applies an explicit scale regardless of the computed ones; a scale of exactly 1 is skipped.
	/// </summary>
	public static void Begin(float scale_) {
		if (scale_ == 1) {
			return;
		}

		if (!initialized) {
			Initialize();
		}

		float scale = scale_;

		restoreMatrix = GUI.matrix;
		scaled = true;

		GUIUtility.ScaleAroundPivot(new Vector2(scale, scale), new Vector2(Camera.main.pixelWidth / 2, Camera.main.pixelHeight / 2));
	}

	public static void End() {
		if(!scaled)
			return;

		scaled = false;
		GUI.matrix = restoreMatrix;
	}
}
