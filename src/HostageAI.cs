/*
 * Keeps a hostage idling until a collider tagged Player enters its trigger, then adds one to that
 * player's rescue count and turns the hostage toward where the player stood. While not rescued,
 * FixedUpdate cross-fades to a random idle animation every 2 to 15 seconds (2 plus 13 times
 * Random.value) and plays an idle clip every sfxInterval seconds. Once rescued, it only rotates on
 * the horizontal plane toward the stored position.
 */
using UnityEngine;

[RequireComponent (typeof(Animation))]
[System.Serializable]
public class HostageAI : MonoBehaviour {
	private Animation meshAnimation;
	private Vector3 playerPosition;
	private string[] idleAnimations = new string[3] {"Idle1", "Idle2", "Idle3"};
	private bool rescued;
	private float changeAnimationTime;

	public GameObject rescuedFX;
	public bool destroy = true;

	public AudioSource audioSource;
	public AudioClip[] idleAudioClips;
	public AudioClip[] rescuedAudioClips;
	public float sfxInterval;
	/// <summary>
	/// Starting at -1 makes the first idle clip play on the first FixedUpdate.
	/// </summary>
	private float sfxTime = -1;
	
	public virtual void  Awake (){
		meshAnimation = GetComponent<Animation>();
		changeAnimationTime = Time.fixedTime + 2 + 13*Random.value;
	}

	public virtual void  FixedUpdate (){
		if (!rescued){
			if (changeAnimationTime < Time.fixedTime) {
				meshAnimation.CrossFade (idleAnimations[Utils.RandomWithWeights(new float[3] {0.33f,0.33f,0.34f})], 1);
				changeAnimationTime = Time.fixedTime + 2 + 13*Random.value;
			}
			if (sfxTime <= Time.time) {
				PlayRandomClip(idleAudioClips);
				
				sfxTime = Time.time + sfxInterval;
			}
		} else {
			transform.rotation = Utils.LookAt (transform, playerPosition, new Vector3 (1, 0, 1), 0.1f);
		}
	}
	
	public virtual void  OnTriggerEnter ( Collider other  ){
		// The rescued flag is set after the effects run, so later trigger entries add nothing to
		// the rescue count.
		if(other.CompareTag("Player") && !rescued){
			PlayerController player = other.gameObject.GetComponent<PlayerController>();
			player.hostagesRescued++;
			playerPosition = other.transform.position;
			meshAnimation.CrossFade ("Rescued", 0.25f);
			if (destroy) {
				rescuedFX.transform.parent = null;
				rescuedFX.SetActive(true);
				Destroy (rescuedFX, rescuedFX.particleSystem.duration);
				Destroy (gameObject, 1);
			}
			rescued = true;
			PlayRandomClip(rescuedAudioClips);
		}
	}
	
	private void PlayRandomClip(AudioClip[] clips){
		if (clips.Length > 0) {
			int index = Random.Range(0, clips.Length);
			audioSource.PlayOneShot(clips[index]);
		}
	}
}
