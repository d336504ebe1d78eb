/*
 * Copies GlobalProperties.bloomEnabled onto the required FastBloom component in Awake and on every
 * physics step, writing only when the two differ.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(FastBloom))]
public class CheckVFXEnabled : MonoBehaviour 
{
	private FastBloom fastBloom;
	
	void Awake ()
	{
		fastBloom = GetComponent<FastBloom>();
		fastBloom.enabled = GlobalProperties.bloomEnabled;
	}
	
	void FixedUpdate () 
	{
		if (fastBloom.enabled != GlobalProperties.bloomEnabled) fastBloom.enabled = GlobalProperties.bloomEnabled;
	}
}
