/*
 * Pushes the row of blocks along by one slot. A confirm press while selected, or a click, calls
 * AddBlock. AddBlock puts the free piece into the first slot, moves each earlier slot's piece one
 * slot forward, and sends the piece from the second-to-last slot outside as the new free piece.
 * For timeInterval seconds, Update eases the moved pieces toward their new slots. It then clears
 * Puzzle2Setup.lockAddBlock and rebuilds the navigation targets and the combined mesh. That shared
 * flag blocks further pushes until the movement has finished.
 */
using UnityEngine;

[System.Serializable]
public class Puzzle2AddBlock : MonoBehaviour
{
	public Transform[] positions;
	public Puzzle2Setup puzzle2Setup;
	public float timeInterval;
	public Transform elevatorIn;
	public Transform elevatorOut;
	public float elevatorUpPosY;
	public float elevatorDownPosY;

	private float beginTime = -1;
	private float endTime = -1;
	private bool afterMovement;
	private bool isSelected;
	public GameObject selectionGO;
	public SelectionList selectionList;
	
	void Update ()
	{
		if (!puzzle2Setup.lockAddBlock && isSelected && Input.GetButton("Confirm"))
			AddBlock();

		if (Time.time <= endTime)
		{
			for (var i = 1; i < positions.Length; i++)
			{
				if (positions[i].childCount > 0)
				{
					Transform t = positions[i].GetChild(0);
					// Lerp factor is elapsed over remaining time: with a 1 s interval it is 0.33
					// at 0.25 s and reaches 1 at the halfway point, after which pieces sit on the
					// target.
					t.localPosition = Vector3.Lerp(t.localPosition, Vector3.zero, (Time.time - beginTime) / (endTime - Time.time));
				}
			}
			
			puzzle2Setup.freePiece.localPosition = Vector3.Lerp(puzzle2Setup.freePiece.localPosition, Vector3.zero, (Time.time - beginTime) / (endTime - Time.time));
			
			afterMovement = true;
		}
		else if (afterMovement)
		{
			puzzle2Setup.lockAddBlock = false;
			afterMovement = false;
			StartCoroutine("RecalculateAfterMovement");
		}
	}
	
	/// <summary>
	/// Rebuilds navigation targets and the combined mesh from the pieces' settled positions.
	/// </summary>
	void RecalculateAfterMovement ()
	{
		RecalculateNavTargets.Recalculate(puzzle2Setup.navTargets);
		puzzle2Setup.combineChildren.Calculate();
	}

	void OnClick (Vector2 touchPosition)
	{
		if (!puzzle2Setup.lockAddBlock)
		{
			Select(true);
			AddBlock();
		}
	}

	void AddBlock ()
	{
		// A push started while the previous one is still moving is ignored.
		if (Time.time <= endTime)
			return;

		Transform piece = null;
		var stepBack = true;
		puzzle2Setup.lockAddBlock = true;
		// Combined children are cleared before pieces change parents.
		puzzle2Setup.combineChildren.ClearCombinedChildren();

		puzzle2Setup.freePiece.parent = positions[0];

		// Walking backwards means slot i+1 has already given up its piece before slot i's piece is
		// moved into it.
		for (var i = positions.Length - 2; i >= 0; i--)
		{
			piece = positions[i].GetChild(0);

			if (stepBack)
			{
			    piece.parent = puzzle2Setup.outsidePos;
				puzzle2Setup.freePiece = piece;
				stepBack = false;
			}
			else
		    	piece.parent = positions[i + 1];
		}

		beginTime = Time.time;
		endTime = Time.time + timeInterval;
	}

	public void Select (bool _isSelected)
	{
		if (isSelected != _isSelected)
		{
			isSelected = _isSelected;
			if (selectionList != null)
				selectionList.SetSelection(transform);
			// The marker, when assigned, shows with joystick or on non-mobile.
			if ((GlobalProperties.useJoystick || !GlobalProperties.mobile) && selectionGO != null)
				selectionGO.SetActive(isSelected);
		}
	}
}
