/*
 * Controls one sliding-block piece on the grid owned by Puzzle5PiecesController. When selected and
 * idle, it samples the axes and drag deltas on separate timers. It then asks the controller to
 * move it one cell in x or y. A successful move reparents the piece to its new cell, and Update
 * eases it onto that cell over timeInterval. Navigation targets are recalculated once after each
 * move settles. puzzle5MatrixPos lists every cell the piece covers, built from size and its
 * top-left cell.
 */
using UnityEngine;

[System.Serializable]
public class Puzzle5Piece : MonoBehaviour
{
	private float beginTime;
	private float endTime = -1;
	private Vector3 curTouchPosition;
	private Vector3 lastTouchPosition;
	private int missDragLock = -1;
	public Puzzle5PiecesController controller;
	public Camera cam;
	public float timeInterval;
	public Vector2 size = Vector2.one;
	public Vector2[] puzzle5MatrixPos;
	public float movementSpeed;
	public GameObject selectionGO;
	private bool isSelected;
	public float delayKbd = 0.1f;
	public float delayTouch = 0.875f;
	private float delayKbdAcc;
	private float delayTouchAcc;
	public float sensibilityKbd = 0.125f;
	public float sensibilityTouch = 0.125f;
	private bool recalculate;

	void Awake ()
	{
		curTouchPosition = lastTouchPosition = transform.localPosition;
	}
	
	void Update ()
	{
		// While a move is animating, input is not read; the flag defers recalculation until the
		// piece has settled.
		if (Time.time <= endTime)
		{
			transform.localPosition = Vector3.Lerp(transform.localPosition, Vector3.zero, (Time.time - beginTime) / (endTime - Time.time));
			recalculate = true;
		}
		else if (controller.isActiveAndEnabled && isSelected)
		{
			transform.localPosition = Vector3.zero;
			if (recalculate)
			{
				controller.DoRecalculateNavTargets();
				recalculate = false;
			}

			CheckKeyAxisInput();
			CheckTouchInput();
		}
	}
	
	void CheckKeyAxisInput ()
	{
		var hAxis = Input.GetAxis("Horizontal");
		var vAxis = Input.GetAxis("Vertical");
		
		if (delayKbdAcc > delayKbd)
		{
			// Horizontal moves are tried first; vertical is tried only if that fails. Positive
			// vertical input moves to a lower row index.
			if (Mathf.Abs(hAxis) >= sensibilityKbd && controller.MovePieceX(this, (int) Mathf.Sign(hAxis)))
			{
				beginTime = Time.time;
				endTime = beginTime + timeInterval;
			}
			else if (Mathf.Abs(vAxis) >= sensibilityKbd && controller.MovePieceY(this, (int) Mathf.Sign(-vAxis)))
			{
				beginTime = Time.time;
				endTime = beginTime + timeInterval;
			}
			delayKbdAcc = 0;
		}
		else
			delayKbdAcc += Time.deltaTime;
	}
	
	void CheckTouchInput ()
	{
		// Delta is last minus current, so a rightward drag gives negative x and Sign(-x) = +1; an
		// upward drag in viewport space gives -1, a lower row index.
		var touchDelta = lastTouchPosition - curTouchPosition;
		
		// The timer only advances in OnDrag, so touch moves fire after enough time spent dragging;
		// OnClick resets it.
		if (delayTouchAcc > delayTouch)
		{
			if (Mathf.Abs(touchDelta.x) >= sensibilityTouch && controller.MovePieceX(this, (int) Mathf.Sign (- touchDelta.x)))
			{
				beginTime = Time.time;
				endTime = beginTime + timeInterval;
			}
			else if (Mathf.Abs(touchDelta.y) >= sensibilityTouch && controller.MovePieceY(this, (int) Mathf.Sign (touchDelta.y)))
			{
				beginTime = Time.time;
				endTime = beginTime + timeInterval;
			}
			delayTouchAcc = 0;
			lastTouchPosition = curTouchPosition;
		}
	}
	
	public void SetPuzzle5MatrixPos (Vector2 posZero)
	{
		// Cells run column by column from posZero, which stays at index 0: size (2,1) at (3,0)
		// gives (3,0),(4,0). The controller reads index 0 as the top-left cell.
		puzzle5MatrixPos = new Vector2[(int) (size.x * size.y)];
		var total = 0;
		for (var i = 0; i < size.x; i++)
		{
			for (var j = 0; j < size.y; j++)
			{
				puzzle5MatrixPos[total++] = new Vector2(posZero.x + i, posZero.y + j);
			}
		}
	}
	
	public bool HasMatrixPos (Vector2 pos)
	{
		for (var i = 0; i < puzzle5MatrixPos.Length; i++)
		{
			if (puzzle5MatrixPos[i] == pos)
				return true;
		}
		return false;
	}
	
	public void Select (bool _isSelected)
	{
		if (isSelected != _isSelected)
		{
			isSelected = _isSelected;
			// Only selecting notifies the controller; deselecting leaves its selected piece
			// unchanged.
			if (isSelected)
				controller.SetSelectedPiece(this);
			if (selectionGO != null)
				selectionGO.SetActive(isSelected);
		}
	}
	
	public void OnClick (Vector2 touchPosition)
	{
		Select(true);
		curTouchPosition = lastTouchPosition = cam.ScreenToViewportPoint(touchPosition);
		delayTouchAcc = 0;
	}
	
	public void OnDrag (Vector2 touchPosition)
	{
		if (isSelected)
		{
			curTouchPosition = cam.ScreenToViewportPoint(touchPosition);
			delayTouchAcc += Time.deltaTime;
		}
	}
}
