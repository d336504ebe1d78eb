/*
 * A MonoBehaviour whose Start and Update callbacks do nothing.
 */
using UnityEngine;

public class NewBehaviourScript : MonoBehaviour
{
	public virtual void Start()
	{
	}
	public virtual void Update()
	{
	}
}
