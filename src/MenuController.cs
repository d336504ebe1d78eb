/*
 * Turns a camera to face menu items arranged around it. Horizontal input, or the virtual joystick,
 * steps currentIndex to the next or previous active item, and the camera slerps toward that item's
 * angle. Confirm sends OnClick to the selected item and Escape quits. Lock and Unlock suspend all
 * of this, and CancelRotation blocks new steps for 0.25 s.
 */
using System;
using UnityEngine;

[Serializable]
public class MenuController : MonoBehaviour
{
	public VirtualJoystick virtualJoystick;

	public float speed;

	public Transform cameraTransform;

	private Quaternion toRotation;

	public bool isRotating;

	private bool showTips;

	private GameObject tips;

	public GameObject[] menuItens;

	/// <summary>
	/// This must stay a valid index into menuItens, because Update reads that element directly.
	/// </summary>
	public int currentIndex;

	private float cancelRotationTimeOut;

	private bool locked;

	public MenuController()
	{
		showTips = true;
		// -1 means no cancel window, since Time.time is never negative.
		cancelRotationTimeOut = -1;
	}

	public virtual void Awake()
	{
		toRotation = cameraTransform.rotation;
		tips = GameObject.Find("Tips");
	}

	public virtual void Update()
	{
		if (showTips != tips.activeInHierarchy)
		{
			// The tips object is found by name in Awake and hidden after the first selection step.
			tips.SetActive(showTips);
		}
		if (!locked)
		{
			if (Input.GetKey(KeyCode.Escape))
			{
				Application.Quit();
			}
			else if (Input.GetButtonDown("Confirm") && menuItens[currentIndex].activeInHierarchy)
			{
				menuItens[currentIndex].SendMessage("OnClick", Vector2.zero, SendMessageOptions.DontRequireReceiver);
			}
			UpdateCameraRotation();
		}
	}

	public virtual void UpdateCameraRotation()
	{
		// A new step is taken only outside the cancel window and once the previous rotation is
		// nearly done, so a held input steps once per completed turn.
		if (!(cancelRotationTimeOut >= Time.time) && !isRotating)
		{
			float direction = default(float);
			float axisRaw = Input.GetAxisRaw("Horizontal");
			if (axisRaw != 0f)
			{
				direction = axisRaw;
			}
			else
			{
				// The joystick x value is negated, so a push to the left (negative x) moves to the
				// next item.
				direction = (0f - virtualJoystick.GetActionButtonPosition(0).x);
			}
			// This is a dead zone of 0.5: an input of 0.3 is ignored, 0.8 steps to the next item
			// and -0.8 steps to the previous one.
			if (!(Mathf.Abs(direction) <= 0.5f))
			{
				if (!(direction <= 0f))
				{
					currentIndex = NextValidIndex(currentIndex);
				}
				else
				{
					currentIndex = PrevValidIndex(currentIndex);
				}
				toRotation = Quaternion.Euler(0f, GetMenuItemAngle(currentIndex), 0f);
				showTips = false;
			}
		}
		cameraTransform.rotation = Quaternion.Slerp(cameraTransform.rotation, toRotation, Time.deltaTime * speed);
		// isRotating stays true until the camera is within 7.5 degrees of the target rotation.
		isRotating = !(Quaternion.Angle(cameraTransform.rotation, toRotation) < 7.5f);
	}

	private int NextValidIndex(int index)
	{
		// The index wraps from the end back to 0, and recursion skips inactive items. Example:
		// with 4 items, starting at 3 and item 0 inactive, the result is 1. At least one item must
		// be active.
		if (index + 1 < menuItens.Length)
		{
			index++;
		}
		else
		{
			index = 0;
		}
		if (!menuItens[index].activeInHierarchy)
		{
			index = NextValidIndex(index);
		}
		return index;
	}

	private int PrevValidIndex(int index)
	{
		if (index - 1 >= 0)
		{
			index--;
		}
		else
		{
			// This mirrors NextValidIndex: stepping before 0 wraps to the last item, and inactive
			// items are skipped.
			index = menuItens.Length - 1;
		}
		if (!menuItens[index].activeInHierarchy)
		{
			index = PrevValidIndex(index);
		}
		return index;
	}

	private float GetMenuItemAngle(int index)
	{
		return Utils.AngleBetween(Vector3.forward, menuItens[index].transform.position, Vector3.up);
	}

	public virtual void CancelRotation()
	{
		cancelRotationTimeOut = Time.time + 0.25f;
	}

	public virtual void Lock()
	{
		locked = true;
	}

	public virtual void Unlock()
	{
		locked = false;
	}
}
