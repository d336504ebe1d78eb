using System;
using UnityEngine;

/**
 * Stores a frame with a text and a collection of frame images to be displayed.
 */
[Serializable]
public class Frame {
	/// <summary>
	/// Identifier of the frame's text.
	/// </summary>
	public int textID;
	/// <summary>
	/// Images shown for this frame.
	/// </summary>
	public GameObject[] frameImages;
	
	public Frame() {
	}
}
