/// <summary>
/// An item change of one of two kinds: adding or removing.
/// </summary>
public enum ItemAction
{
	Add,
	Remove
}
