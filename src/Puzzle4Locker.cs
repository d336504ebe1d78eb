/*
 * LockablePiece ties a ring to the z angle at which it can lock, a key slot, and the waypoint
 * index where it locks. Puzzle4Locker steps itself between waypoints. Vertical axis input, or a
 * drag that changes distance from relativeCenter, moves the index up or down by one. A step is
 * allowed only while every ring is within 1.25 degrees of its lock angle and every key slot is
 * empty. Each step reparents the locker to the new waypoint and eases it there over timeInterval;
 * otherwise it stays at the waypoint's origin. IsLocked and IsKeyPosLocked report whether a ring
 * or key slot is held at the current waypoint; ClickNRotate uses IsLocked.
 */
using UnityEngine;
using System;

[Serializable]
public class LockablePiece
{
	public Transform circle;
	public float ableToLockRotation;
	public Transform keyPos;
	public int wayPointIndex;
}

[System.Serializable]
public class Puzzle4Locker : MonoBehaviour
{
	public string translateInputAxis = "Vertical";
	public Camera cam;
	public Transform relativeCenter;
	public LockablePiece[] lockablePieces;
	public Transform[] wayPoints;
	public float timeInterval;
	public GameObject selectionGO;
	public SelectionList selectionList;
	public float delayKbd = 0.01f;
	public float delayTouch = 0.05f;
	public float sensibilityKbd = 0.01f;
	public float sensibilityTouch = 0.001f;
	private float delayKbdAcc;
	private float delayTouchAcc;
	private int index;
	private bool isSelected;
	
	private Vector3 curTouchPosition;
	private Vector3 lastTouchPosition;


	private float beginTime;
	private float endTime = -1;
	
	void Awake ()
	{
		curTouchPosition = lastTouchPosition = transform.localPosition;
	}
	
	void Update ()
	{
		if (isSelected)
		{
			CheckKeyAxisInput();
			CheckTouchInput();
		}

		// Same elapsed-over-remaining factor as the other movers, so the locker reaches the
		// waypoint by the halfway point of the interval.
		if (Time.time <= endTime)
			transform.position = Vector3.Lerp(transform.position, wayPoints[index].position, (Time.time - beginTime) / (endTime - Time.time));
		else
			transform.localPosition = Vector3.zero;
	}

	void CheckKeyAxisInput ()
	{
		var axisInput = Input.GetAxis(translateInputAxis);
		
		if (delayKbdAcc > delayKbd)
		{
			if (Mathf.Abs(axisInput) >= sensibilityKbd)
				SetWaypoint((int) Mathf.Sign(-axisInput));
			delayKbdAcc = 0;
		}
		else
			delayKbdAcc += Time.deltaTime;
	}

	void CheckTouchInput ()
	{
		if (delayTouchAcc > delayTouch)
		{
			var dOld = Vector3.Distance(lastTouchPosition, relativeCenter.position);
			var dCurrent = Vector3.Distance(curTouchPosition, relativeCenter.position);
			
			if (Mathf.Abs(dOld-dCurrent) >= sensibilityTouch)
				SetWaypoint((int) Mathf.Sign (dCurrent-dOld));	
			
			delayTouchAcc = 0;
			
			lastTouchPosition = curTouchPosition;
		}
		else
			delayTouchAcc += Time.deltaTime;
	}
	
	bool CanMove ()
	{
		for (var i = 0; i < lockablePieces.Length; i++)
		{
			// Each ring's z is compared as a plain difference of degrees against a 1.25 tolerance,
			// and any child in a key slot also blocks movement.
			if (Mathf.Abs(lockablePieces[i].ableToLockRotation - lockablePieces[i].circle.eulerAngles.z) > 1.25f ||
			    lockablePieces[i].keyPos.transform.childCount > 0)
				return false;
		}

		return true;
	}
	
	void SetWaypoint (int direction)
	{
		if (CanMove())
		{
			// At either end the index stays put, but the locker is still reparented and the move
			// timer restarts.
			index = Mathf.Clamp(index + direction, 0, wayPoints.Length-1);
			transform.parent = wayPoints[index];
			
			beginTime = Time.time;
			endTime = beginTime + timeInterval;
		}
	}
	
	public void OnClick (Vector2 touchPosition)
	{
		Select(true);
		// Touch points are stored relative to the locker's own position, while CheckTouchInput
		// measures their distance from relativeCenter.position.
		curTouchPosition = lastTouchPosition = cam.ScreenToWorldPoint(touchPosition) - transform.position;
	}
	
	public void OnDrag (Vector2 touchPosition)
	{
		if (isSelected)
			curTouchPosition = cam.ScreenToWorldPoint(touchPosition) - transform.position;
	}

	public void Select (bool _isSelected)
	{
		if (isSelected != _isSelected)
		{
			isSelected = _isSelected;
			if (selectionList != null)
				selectionList.SetSelection(transform);
			if (selectionGO != null)
				selectionGO.SetActive(isSelected);
		}
	}
	
	public bool IsLocked (Transform piece)
	{
		for (var i = 0; i < lockablePieces.Length; i++)
		{
			// The first entry matching both the current waypoint and this ring decides; a ring not
			// registered at the current waypoint is never locked.
			if (index == lockablePieces[i].wayPointIndex && lockablePieces[i].circle == piece)
			{
				return Mathf.Abs(lockablePieces[i].ableToLockRotation - lockablePieces[i].circle.eulerAngles.z) <= 1.25f;
			}
		}

		return false;
	}
	
	public bool IsKeyPosLocked (Transform keyPos)
	{
		for (var i = 0; i < lockablePieces.Length; i++)
		{
			if (index == lockablePieces[i].wayPointIndex && lockablePieces[i].keyPos == keyPos)
			{
				return Mathf.Abs(lockablePieces[i].ableToLockRotation - lockablePieces[i].circle.eulerAngles.z) <= 1.25f;
			}
		}
		
		return false;
	}
}
