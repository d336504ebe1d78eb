/// <summary>
/// Kinds of combat move: three attack directions, a throw and a block.
/// </summary>
public enum CombatMoveType
{
	VerticalAttack,
	HorizontalAttack,
	FrontalAttack,
	Throw,
	Block
}
