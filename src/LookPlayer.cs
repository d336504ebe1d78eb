/*
 * Turns an object toward the player while the player is within visionRange, and back toward its
 * starting forward point otherwise, easing by Time.deltaTime times rotationSpeed. With lockY set,
 * Utils.LookAt gets a (1,0,1) mask. Each frame in range pushes animationTime turnClipDelay seconds
 * ahead, so turn clips keep being chosen for that long after the player leaves range, picked from
 * the signed angle to the player.
 */
using UnityEngine;

[System.Serializable]
public class LookPlayer : MonoBehaviour {
	public float rotationSpeed = 1.5f;
	public float visionRange = 3;
	public bool lockY = true;

	public AnimationClip turnLeftClip;
	public AnimationClip turnRightClip;
	public float turnClipAngleLimit;
	public float turnClipDelay;

	private PlayerController player;
	private Vector3 restingLookPoint;
	private Animation meshAnimation;
	private float animationTime;

	public virtual void  Awake (){
		GameObject playerGO = GameObject.FindWithTag ("Player");
		if (playerGO != null)
			player = playerGO.GetComponent<PlayerController>();
		
		meshAnimation = GetComponent<Animation>();
	}
	
	public virtual void  Start (){
		// Captured once at start, a world point as Utils.LookAt takes, so the head returns to this
		// resting point when the player is out of range.
		restingLookPoint = transform.position + transform.forward;
		//Search player automatically
		if (player == null) {
			// Repeats the Awake lookup, but only when Awake found no player.
			GameObject playerGO = GameObject.FindWithTag ("Player");
			if (playerGO != null)
				player = playerGO.GetComponent<PlayerController>();
		}
	}

	public virtual void  Update (){
		if (Vector3.Distance (player.transform.position, transform.position) <= visionRange) {
			transform.localRotation = Utils.LookAt (transform, player.transform.position, (lockY) ? new Vector3 (1, 0, 1) : Vector3.one, Time.deltaTime * rotationSpeed);
			animationTime = turnClipDelay + Time.time;
		} else {
			transform.localRotation = Utils.LookAt (transform, restingLookPoint, (lockY) ? new Vector3 (1, 0, 1) : Vector3.one, Time.deltaTime * rotationSpeed);
		}
		
		if (animationTime > Time.time && meshAnimation != null) {
			if (turnLeftClip != null || turnRightClip != null) {
				Vector3 direction = player.transform.position - transform.position;
				float angle = Utils.AngleBetween (transform.forward, direction, Vector3.up);
				// At or below -turnClipAngleLimit the left clip plays, and at or above
				// +turnClipAngleLimit the right clip plays; angles in between leave the animation
				// unchanged. For example, with a limit of 30 and an angle of -40, turnLeftClip
				// plays.
				if (angle <= -turnClipAngleLimit && turnLeftClip != null)
					meshAnimation.CrossFade (turnLeftClip.name);
				else if (angle >= turnClipAngleLimit && turnRightClip != null)
					meshAnimation.CrossFade (turnRightClip.name);
			}
		}
	}
}
