using System;

/// <summary>
/// The screen area of an ActionButton, as fractions of the screen width (x) and height (y).
/// </summary>
[Serializable]
public class RelativeScreenLimits
{
	public float minX;
	public float minY;
	public float maxX;
	public float maxY;
}
