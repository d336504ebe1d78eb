/*
 * Serializable data for one combat move: its animation, strength, objects to enable, blockability
 * and audio.
 */
using UnityEngine;

[System.Serializable]
public class CombatMove
{
	public CombatMoveType type;
	public AnimationClip animationClip;
	public float strength;
	public GameObject[] enableGameObjects;
	public bool blockable = true;
	public bool throwOnGround;
	public AudioClip[] audioClips;
}
