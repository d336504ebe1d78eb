/// <summary>
/// The input setup for which an objective is shown; All shows it for every setup.
/// </summary>
public enum InputMode
{
	All,
	KeyboardAndMouse,
	Joystick,
	Touch,
	TouchWithNavSys
}
