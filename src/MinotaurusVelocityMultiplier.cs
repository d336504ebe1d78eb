/*
 * Holds a static speed multiplier read by the Minotaurus stage behaviours.
 */
using UnityEngine;

[System.Serializable]
public class MinotaurusVelocityMultiplier : MonoBehaviour {
	[System.NonSerialized]
	public static float multiplier = 1.25f;
}
