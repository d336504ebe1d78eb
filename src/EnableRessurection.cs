/*
 * Component that only holds a livePrefab reference for other code.
 */
using UnityEngine;

[System.Serializable]
public class EnableRessurection : MonoBehaviour
{
	public GameObject livePrefab;
}
