using System;

/**
 * Stores a layer and properties to calculate the parallax effect on it.
 */
[Serializable]
public class LayerParallax {
	/// <summary>
	/// Scale applied to the parallax movement of this layer.
	/// </summary>
	public float parallaxScale;
	/// <summary>
	/// Smoothing applied when the layer follows its target parallax position.
	/// </summary>
	public float smoothing;
	
	public LayerParallax() {
	}
}
