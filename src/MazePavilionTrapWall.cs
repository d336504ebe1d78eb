/*
 * A spike wall that opens when OnStay is called and closes once those calls stop, then deactivates
 * itself. Each OnStay pushes insideCheckTime to 0.5 s ahead of the current time. Closing goes
 * ahead only after that window has lapsed and only while the wall is unlocked.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class MazePavilionTrapWall : MonoBehaviour
{
	private Animation meshAnimation;

	private bool open;

	private float insideCheckTime;

	public bool locked;

	public MazePavilionTrapWall()
	{
		insideCheckTime = -1f;
	}

	public virtual void Awake()
	{
		meshAnimation = GetComponent<Animation>();
	}

	public virtual void OnStay()
	{
		// Example: the first OnStay at t=10 sees a window of -1, so the wall opens and the window
		// runs to 10.5. A call at 10.02 falls inside that window and only extends it. A locked
		// wall opens whatever the window holds.
		if (locked || !(insideCheckTime >= Time.time))
		{
			if (!open)
			{
				meshAnimation.Stop();
				meshAnimation.Play("OpenUp");
				meshAnimation.PlayQueued("Opened");
			}
			open = true;
		}
		insideCheckTime = Time.time + 0.5f;
	}

	public virtual void OnExit()
	{
		if (gameObject.activeSelf && !locked)
		{
			// Clearing the window means a pending CloseDown proceeds unless OnStay is called again
			// during its 0.5 s wait.
			insideCheckTime = -1f;
			StartCoroutine(CloseDown(0.5f));
		}
	}

	private IEnumerator CloseDown(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		// Any OnStay during the wait renews the window and cancels the close. A locked or
		// already-closed wall also ends the sequence here.
		if (!locked && open && !(insideCheckTime >= Time.time))
		{
			meshAnimation.Stop();
			meshAnimation.Play("CloseDown");
			open = false;
			yield return new WaitForSeconds(meshAnimation["CloseDown"].length);
		}
		else
		{
			yield break;
		}
		yield return new WaitForSeconds(1f);
		// After the close clip plus 1 s, the wall deactivates only if it is still closed, unlocked
		// and has not been re-entered.
		if (!locked && !open && !(insideCheckTime >= Time.time))
		{
			gameObject.SetActive(false);
		}
	}
}
