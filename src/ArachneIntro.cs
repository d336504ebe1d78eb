using UnityEngine;

/// <summary>
/// Walks the boss through the waypoints in order, then enables the next behaviour.
/// </summary>
[System.Serializable]
public class ArachneIntro : MonoBehaviour {

	public Vector3[] wayPoints;
	public float speed;
	public float rotationSpeed;
	/// <summary>
	/// Public so the walk can start partway along the path. A value at or beyond the length skips
	/// straight to enabling.
	/// </summary>
	public int index;
	public MonoBehaviour enableMe;

	public virtual void Start () {

		//Play intro animation.
		Animation meshAnimation = GetComponent<Animation>();
		// Walk is queued to start when StandUp ends, so movement during StandUp has no walk
		// animation.
		meshAnimation.Play("StandUp");
		meshAnimation.PlayQueued("Walk");
	}

	/// <summary>
	/// Time.deltaTime inside FixedUpdate gives the fixed step, so the speed is in units per second.
	/// </summary>
	public virtual void FixedUpdate () {

		//Move loop.
		if(index < wayPoints.Length){

			//Distance from current wayPoint to next element.
			var delta = wayPoints[index] - transform.position;

			//Rotation.
			transform.rotation = Utils.LookAt(transform, wayPoints[index], new Vector3(1, 0, 1), Time.deltaTime * rotationSpeed);

			//New position.
			transform.position = transform.position + delta.normalized * Time.deltaTime * speed;

			//A way point has been reached.
			if(Mathf.Abs(delta.magnitude) < 0.125f)
				index++;
		}
		else{

			//End loops.
			enableMe.enabled = true;
		}
	}
}
