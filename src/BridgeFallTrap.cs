/*
 * An attachable component whose Start and Update hooks are empty, so it adds no behaviour.
 */
using UnityEngine;

[System.Serializable]
public class BridgeFallTrap : MonoBehaviour
{
	void Start ()
	{
	
	}
	
	void Update ()
	{
	
	}
}
