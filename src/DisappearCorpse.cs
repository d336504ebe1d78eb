/*
 * After delay seconds, makes every child rigidbody dynamic with gravity but without collisions, so
 * the corpse's pieces drop through whatever they lay on.
 */
using UnityEngine;
using System.Collections;

using System;

[Serializable]
public class DisappearCorpse : MonoBehaviour
{
	public float delay;
	public virtual void Start()
	{
		StartCoroutine(DisableCorpse());
	}
	public virtual IEnumerator DisableCorpse()
	{
		yield return new WaitForSeconds(delay);
		Component[] rigidbodies = GetComponentsInChildren(typeof(Rigidbody));
		for (int i = 0; i < rigidbodies.Length; i++)
		{
			((Rigidbody)rigidbodies[i]).detectCollisions = false;
			((Rigidbody)rigidbodies[i]).isKinematic = false;
			((Rigidbody)rigidbodies[i]).useGravity = true;
		}
	}
}
