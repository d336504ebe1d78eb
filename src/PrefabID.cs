/*
 * Stores an integer id on a GameObject and has no behaviour of its own.
 */
using UnityEngine;

[System.Serializable]
public class PrefabID : MonoBehaviour
{
	public int id;

}
