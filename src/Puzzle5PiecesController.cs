/*
 * Holds the board as rows of register slots. A piece's place is the slot it is parented to: x is
 * the register index and y the row index. At Awake, each slot's first child is scanned to give
 * every piece found its cell list. MovePieceX and MovePieceY check that every covered cell can
 * shift into bounds without hitting another piece. They then reparent the piece to the shifted
 * top-left slot and rebuild its cells, and the piece animates itself. navTargetBlocker is moved to
 * the slot the piece leaves, and navigation targets are recalculated only when
 * recalculateNavTarget is set.
 */
using UnityEngine;
using System;

[Serializable]
public class Puzzle5Reg
{
	public string name;
	public Transform position;
}

[Serializable]
public class Puzzle5BoardLine
{
	public string name;
	public Puzzle5Reg[] registers;
}

[Serializable]
public class Puzzle5PiecesController : MonoBehaviour
{
	public Puzzle5BoardLine[] boardLines;
	public Puzzle5Piece[] keyPieces;
	public Puzzle5Piece[] allPieces;
	public SelectionList selectionList;
	public CombineChildren combineChildren;
	private Puzzle5Piece selectedPiece;
	public bool recalculateNavTarget;
	public GameObject[] navTargets;
	public Transform navTargetBlocker;
	
	void Awake ()
	{
		InitBoardOccupation();
	}
	
	void InitBoardOccupation ()
	{
		for (var i = 0; i < boardLines.Length; i++)
		{
			for (var j = 0; j < boardLines[i].registers.Length; j++)
			{
				
				// A piece sits only under its top-left slot, so the other cells it covers come
				// from its size rather than from this scan.
				if (boardLines[i].registers[j].position.childCount > 0)
				{
					Transform child = boardLines[i].registers[j].position.GetChild(0);
					var piece = child.gameObject.GetComponent<Puzzle5Piece>();
					if (piece != null)
						piece.SetPuzzle5MatrixPos(new Vector2(j, i));
				}
			}
		}
		
		DoRecalculateNavTargets();
	}
	
	public bool MovePieceX (Puzzle5Piece piece, int x)
	{
		for (var i = 0; i < piece.puzzle5MatrixPos.Length; i++)
		{
			var cell = piece.puzzle5MatrixPos[i];
			// The x bound uses the length of the cell's own row, so rows may differ in length;
			// with 4 registers a cell at x 3 cannot move +1.
			if (!Utils.IsBetween(cell.x + x, 0, boardLines[(int) cell.y].registers.Length-1) ||
			    AnyOtherPieceInThisPosition(piece, new Vector2(cell.x + x, cell.y)))
				return false;
		}
		
		if (navTargetBlocker != null)
		{
			// The blocker is placed on the old slot before the piece is reparented away from it.
			navTargetBlocker.parent = piece.transform.parent;
			navTargetBlocker.localPosition = Vector3.zero;
		}

		var topLeftCell = piece.puzzle5MatrixPos[0];
		// The new parent is the slot of the shifted top-left cell, index 0 of the cell list.
		piece.transform.parent = boardLines[(int) topLeftCell.y].registers[(int) (topLeftCell.x+x)].position;
		piece.SetPuzzle5MatrixPos(new Vector2(topLeftCell.x + x, topLeftCell.y));
		return true;
	}
	
	public bool MovePieceY (Puzzle5Piece piece, int y)
	{
		for (var i = 0; i < piece.puzzle5MatrixPos.Length; i++)
		{
			var cell = piece.puzzle5MatrixPos[i];
			// The y bound is the number of rows; each covered cell is also checked against every
			// other piece.
			if (!Utils.IsBetween(cell.y + y, 0, boardLines.Length-1) ||
			    AnyOtherPieceInThisPosition(piece, new Vector2(cell.x, cell.y + y)))
				return false;
		}
		
		if (navTargetBlocker != null)
		{
			navTargetBlocker.parent = piece.transform.parent;
			navTargetBlocker.localPosition = Vector3.zero;
		}
		
		var topLeftCell = piece.puzzle5MatrixPos[0];
		piece.transform.parent = boardLines[(int) (topLeftCell.y+y)].registers[(int) (topLeftCell.x)].position;
		piece.SetPuzzle5MatrixPos(new Vector2(topLeftCell.x , topLeftCell.y + y));
		return true;
	}
	
	bool AnyOtherPieceInThisPosition (Puzzle5Piece piece, Vector2 pos)
	{
		for (var i = 0; i < allPieces.Length; i++)
		{
			var other = allPieces[i];
			// Every piece is checked for each target cell.
			if (other != piece && other.HasMatrixPos(pos))
				return true;
		}
		
		return false;
	}
	
	public void SetSelectedPiece (Puzzle5Piece piece)
	{
		if (selectedPiece != piece)
		{
			selectedPiece = piece;
			selectionList.SetSelection(selectedPiece.transform);
		}
	}
	
	public void DoRecalculateNavTargets ()
	{
		// Also runs once from InitBoardOccupation, so the flag decides whether startup
		// recalculates too.
		if (recalculateNavTarget)
		{
			RecalculateNavTargets.Recalculate(navTargets);
		}
	}
}
