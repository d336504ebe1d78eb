/*
 * Moves targetObject's local position to target when the chosen ActivationEvent fires. Each event
 * handler records the start position when repeat is set, then calls MoveMyObject. A negative speed
 * teleports the object at once. Otherwise Update steps it toward the target and then either stops
 * or jumps back to the start to loop.
 */
using System;
using UnityEngine;

[Serializable]
public class MoveObject : MonoBehaviour
{
	public GameObject targetObject;

	public float speed;

	public Vector3 target;

	private bool startMovement;

	public ActivationEvent @event = ActivationEvent.OnClick;

	public string colliderTag = "Player";

	public bool repeat;

	/// <summary>
	/// This is set only when repeat is true, and Update uses it as the point to return to on each
	/// loop.
	/// </summary>
	private Vector3 localPosOri;

	public virtual void Awake()
	{
		if (@event == ActivationEvent.Awake)
		{
			if (repeat)
			{
				localPosOri = targetObject.transform.localPosition;
			}
			MoveMyObject();
		}
	}

	public virtual void Start()
	{
		if (@event == ActivationEvent.Start)
		{
			if (repeat)
			{
				localPosOri = targetObject.transform.localPosition;
			}
			MoveMyObject();
		}
	}

	public virtual void OnClick()
	{
		if (@event == ActivationEvent.OnClick)
		{
			if (repeat)
			{
				localPosOri = targetObject.transform.localPosition;
			}
			MoveMyObject();
		}
	}

	public virtual void OnTriggerEnter(Collider other)
	{
		if (@event == ActivationEvent.OnTriggerEnter && other.CompareTag(colliderTag))
		{
			if (repeat)
			{
				localPosOri = targetObject.transform.localPosition;
			}
			MoveMyObject();
		}
	}

	public virtual void OnTriggerExit(Collider other)
	{
		if (@event == ActivationEvent.OnTriggerExit && other.CompareTag(colliderTag))
		{
			if (repeat)
			{
				localPosOri = targetObject.transform.localPosition;
			}
			MoveMyObject();
		}
	}

	public virtual void OnEnable()
	{
		if (@event == ActivationEvent.OnEnable)
		{
			if (repeat)
			{
				localPosOri = targetObject.transform.localPosition;
			}
			MoveMyObject();
		}
	}

	public virtual void OnDisable()
	{
		if (@event == ActivationEvent.OnDisable)
		{
			if (repeat)
			{
				localPosOri = targetObject.transform.localPosition;
			}
			MoveMyObject();
		}
	}

	public virtual void MoveMyObject()
	{
		// A negative speed teleports the object now; zero or a positive speed hands the movement
		// to Update.
		if (speed >= 0f)
		{
			startMovement = true;
		}
		else
		{
			if (targetObject != null)
			{
				targetObject.transform.localPosition = target;
			}
			startMovement = false;
		}
	}

	public virtual void Update()
	{
		if (startMovement)
		{
			// Arrival means within 0.05 units, or a speed above 9999, which snaps. With repeat,
			// the object jumps back to the recorded start and movement stays on, so it loops.
			// Without repeat, it snaps to the target and stops.
			if (speed > 9999f || !(Vector3.Distance(targetObject.transform.localPosition, target) >= 0.05f))
			{
				if (repeat)
				{
					targetObject.transform.localPosition = localPosOri;
				}
				else
				{
					targetObject.transform.localPosition = target;
					startMovement = false;
				}
			}
			else
			{
				// For example, a speed of 3 at 60 fps moves 0.05 units per frame.
				targetObject.transform.localPosition = Vector3.MoveTowards(targetObject.transform.localPosition, target, Time.deltaTime * speed);
			}
		}
	}
}
