/*
 * On start, stops both daemon portal particle effects from looping, destroys each portal after its
 * particle duration, and enables the default death behavior.
 */
using System;
using UnityEngine;

[Serializable]
public class DaemonDeadBehavior : MonoBehaviour
{
	public DaemonFoundPlayerBehavior foundPlayer;
	public DefaultDeadBehavior defaultDead;

	public virtual void  Start (){
		foundPlayer.portal1.particleSystem.loop = false;
		foundPlayer.portal2.particleSystem.loop = false;
		Destroy (foundPlayer.portal1, foundPlayer.portal1.particleSystem.duration);
		Destroy (foundPlayer.portal2, foundPlayer.portal2.particleSystem.duration);
		defaultDead.enabled = true;
	}
}
