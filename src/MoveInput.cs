using UnityEngine;

// The input state that is sent to the character controller
internal class MoveInput
{
	public Vector3 direction;
	public Vector3 directionRaw;
	public Vector3 look;
	public bool targetSet = false;
	public Vector3 target;
	public bool run;
	public bool navTarget = false;
}
