/// <summary>
/// How VirtualJoystick reads an ActionButton. None, the default, hides the button.
/// </summary>
public enum ButtonType
{
	None,
	Default,
	OctagonalPad,
	FreeGesture,
	Accelerometer
}
