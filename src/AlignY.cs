/*
 * Every frame, keeps this object height units above the target collider's center.
 */
using UnityEngine;

[System.Serializable]
public class AlignY : MonoBehaviour {
	
	public Collider targetCollider;
	public float height;

	public virtual void Update () {

		transform.position = targetCollider.bounds.center + Vector3.up * height;
	}
}
