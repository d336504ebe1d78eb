/// <summary>
/// The panel PauseMenuWindow draws. OptionsOnly is the options panel opened from the main menu,
/// drawn without the back and confirm buttons.
/// </summary>
public enum PausePanel
{
	Default,
	Options,
	OptionsOnly,
	Inventory,
	Debug
}
