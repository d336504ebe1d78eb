/*
 * Rotates its object about the z axis from two input sources, each sampled on its own timer.
 * OnClick and OnDrag store touch points as offsets from relativeCenter. Update turns the angle
 * swept between the stored points, plus the scaled input axis, into a z step. That step is capped
 * per frame and can also be held within limits. When linked to another transform, those limits
 * move by that transform's z change. Rotation stops while the Puzzle4Locker reports this transform
 * as locked, and selection changes are passed to the SelectionList and the marker object.
 */
using UnityEngine;

[System.Serializable]
public class ClickNRotate : MonoBehaviour
{
	public string rotateInputAxis = "Horizontal";
	public Camera cam;
	public float speed = 15.0f;
	public float maxRotationAngle = 5.0f;
	public bool rotateOnlyMaxAngle;
	public float inputAxisWeight = 5.0f;
	public bool applyLimits;
	public float limitMin;
	public float limitMax;
	public Transform linkedTo;
	public Puzzle4Locker locker;
	public bool alwaysSelected;
	private bool isSelected;
	public float delayKbd = 0.1f;
	public float delayTouch = 0.875f;
	public float sensibilityKbd = 0.125f;
	public float sensibilityTouch = 0.125f;
	public GameObject selectionGO;
	public SelectionList selectionList;
	public Vector2 relativeCenter;
	private float delayKbdAcc;
	private float delayTouchAcc;
	private Vector3 rotationEuler;
	
	private Vector3 curTouchPosition;
	private Vector3 lastTouchPosition;
	private int missDragLock = -1;
	
	private float lastLinkedRotationZ;
	
	void Awake ()
	{
		// Both touch points start equal, so the first touch sample yields no angle until a click
		// sets real points.
		curTouchPosition = lastTouchPosition = transform.forward;
	
		if (linkedTo != null)
		{
			lastLinkedRotationZ = linkedTo.transform.eulerAngles.z;
		}

		if (alwaysSelected)
		{
			isSelected = true;
		}

		// A zero vector counts as unset and falls back to the object's own x and y position.
		if (relativeCenter == Vector2.zero)
		{
			relativeCenter = transform.position;
		}
		
		// Only z of this cached rotation is changed afterwards, so x and y keep the values read
		// here.
		rotationEuler = transform.eulerAngles;
	}
	
	void Update ()
	{
		ApplyLinkedRotation();

		if (locker == null || !locker.IsLocked(transform))
		{
			float rotateValue = 0;
			float diff = 0;
			
			if (delayTouchAcc > delayTouch)
			{
				// Every delayTouch seconds, the angle swept around the forward axis from the last
				// sampled touch offset to the current one is taken.
				rotateValue = Utils.AngleBetween(lastTouchPosition, curTouchPosition, transform.forward);
				delayTouchAcc = 0;
				
				// Resetting the reference point makes each sample measure only the drag since the
				// previous sample.
				lastTouchPosition = curTouchPosition;
			}
			else
				delayTouchAcc += Time.deltaTime;
			
			if (delayKbdAcc > delayKbd)
			{
				// The axis is negated and scaled; for example an axis value of 1 with weight 5
				// gives a step of -5.
				diff = isSelected ? - Input.GetAxis(rotateInputAxis) * inputAxisWeight : 0;
				rotateValue += diff;
				delayKbdAcc = 0;
			}
			else
				delayKbdAcc += Time.deltaTime;
			
			// diff is reset to zero each frame, so the keyboard threshold can only pass on frames
			// where the keyboard timer fired.
			if (isSelected && (Mathf.Abs(rotateValue) >= sensibilityTouch || Mathf.Abs(diff) >= sensibilityKbd))
			{
				float newValue;
				
				// Fixed-size steps: any passing input turns by the full maxRotationAngle in its
				// direction, for example -0.3 becomes -5.
				if (rotateOnlyMaxAngle)
					newValue = Mathf.Sign(rotateValue) * maxRotationAngle;
				else
					newValue = Mathf.Clamp(rotateValue * Time.deltaTime * speed, -maxRotationAngle, maxRotationAngle);
				
				var oldValue = rotationEuler.z;
				
				var rotationZ = oldValue + newValue;

				if (applyLimits)
					rotationEuler.z = Utils.ClampAngle(rotationZ, limitMin, limitMax);
				else
					rotationEuler.z = rotationZ;
				
				transform.eulerAngles = rotationEuler;
			}
		}
	}
	
	void ApplyLinkedRotation ()
	{
		// Linked movement only matters when limits are applied, since it shifts the limits rather
		// than the rotation.
		if (applyLimits && linkedTo != null)
		{
			if (locker == null || !locker.IsLocked(transform))
			{
				var linkedToRotationZ = linkedTo.transform.eulerAngles.z;

				if (linkedToRotationZ != lastLinkedRotationZ)
				{
					// Limits move by the linked ring's delta; for example linked z going from 30
					// to 40 gives diff -10, raising both limits by 10; from 350 to 10 it is -20.
					var diff = Mathf.DeltaAngle(linkedToRotationZ, lastLinkedRotationZ);
					limitMin -= diff;
					limitMax -= diff;
					// The current angle is pulled into the shifted range, so the ring follows when
					// the linked ring pushes a limit past it.
					rotationEuler.z = Utils.ClampAngle(transform.eulerAngles.z, limitMin, limitMax);
					transform.eulerAngles = rotationEuler;
				}
				
				// This is only updated while unlocked, so a linked change made during a lock is
				// applied in full once the lock ends.
				lastLinkedRotationZ = linkedToRotationZ;
			}
		}
	}
	
	public void OnClick (Vector2 touchPosition)
	{
		Select(true);
		// Both points are set to the same offset, so the click itself produces no rotation; the
		// Vector2 centre becomes a Vector3 with z of 0.
		curTouchPosition = lastTouchPosition = cam.ScreenToWorldPoint(touchPosition) -(Vector3)(relativeCenter);
	}
	
	public void OnDrag (Vector2 touchPosition)
	{
		if (isSelected)
			curTouchPosition = cam.ScreenToWorldPoint(touchPosition) - (Vector3)(relativeCenter);
	}
	
	public void Select (bool _isSelected)
	{
		// With alwaysSelected set, calls are ignored. Otherwise the list is told about this
		// transform on both selecting and deselecting.
		if (!alwaysSelected && isSelected != _isSelected)
		{
			isSelected = _isSelected;
			if (selectionList != null)
				selectionList.SetSelection(transform);
			if (selectionGO != null)
				selectionGO.SetActive(isSelected);
		}
	}
}
