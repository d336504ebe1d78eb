/// <summary>
/// Picks the player's attack and idle animations. It is not the prefab id that SceneLoader uses.
/// </summary>
public enum WeaponType
{
	Sword,
	Axe,
	Bow,
	Spear
}
