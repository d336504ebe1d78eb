/*
 * Builds a random starting layout. It shuffles the pieces and picks one at random to sit at
 * outsidePos as the free piece. The rest fill insidePos slots in order with random quarter-turn
 * rotations. It then recalculates navigation targets and the combined mesh, and deactivates every
 * piece. insidePos needs at least one slot fewer than there are pieces.
 */
using UnityEngine;

[System.Serializable]
public class Puzzle2Setup : MonoBehaviour
{
	public Transform[] pieces;
	public GameObject[] navTargets;
	public Transform[] insidePos;
	public Transform outsidePos;
	public Transform freePiece;
	public CombineChildren combineChildren;
	
	[System.NonSerialized]
	public bool lockAddBlock;

	void Awake ()
	{
		pieces = (Transform[]) Utils.Shuffle(pieces);
		
		var ixFreePiece = Random.Range(0, pieces.Length);
		var ixCount = 0;

		freePiece = pieces[ixFreePiece];
		SetPiecePos(freePiece, outsidePos);
		
		for (var i = 0; i < pieces.Length; i++)
		{
			if (i != ixFreePiece)
			{
				var t = pieces[i];
				SetPiecePos(t, insidePos[ixCount]);
				ixCount++;

				t.gameObject.SetActive(true);
			}
		}
		
		RecalculateNavTargets.Recalculate(navTargets);
		
		combineChildren.Calculate();
		
		// The free piece is included here, although the loop above never activated it.
		for (var i = 0; i < pieces.Length; i++)
			pieces[i].gameObject.SetActive(false);
	}
	
	void SetPiecePos (Transform piece, Transform pos)
	{
		piece.parent = pos;
		piece.localPosition = Vector3.zero;
		// The integer range is 0 to 4, so the angle is 0, 90, 180, 270 or 360; the last equals 0.
		piece.localRotation = Quaternion.Euler(0, 0, 90 * Random.Range(0, 5));
	}
}
