/// <summary>
/// The moment at which a component does its action: a Unity message, or an OnClick sent by
/// VirtualJoystick, MenuController or ButtonPressed.
/// </summary>
public enum ActivationEvent
{
	Awake,
	Start,
	OnClick,
	OnTriggerEnter,
	OnTriggerExit,
	OnEnable,
	OnDisable,
	OnDestroy
}
