using UnityEngine;

/// <summary>
/// Cross-fades this object's clip when hit by a DamageArea-tagged collider, or by the player's
/// weapon while the player is attacking. It can optionally spawn particles and play a sound.
/// </summary>
[System.Serializable]
public class AnimateOnHit : MonoBehaviour {

	//********************************
	// Links to targets
	//********************************
	
	//Refference to the player. Use it to know if player is attacking in order to parse the enemies.
	private PlayerController player;

	//Find the related mesh animation.
	private Animation meshAnimation;

	//Target mesh animation and related animation.
	public string animationName;

	//********************************
	// Custom particle effect on hit
	//********************************

	//Particles to be instantiated on destination point.
	public GameObject onHitParticles; //Optional

	//Refference to the audio source to wich the audio clips will be parsed.
	public AudioSource audioSource;

	//If defined the animation will play sounds when it is hitted.
	public AudioClip[] audioClips;

	//The tag assigned to play the animations.
	public string colliderTag = "DamageArea";

	/// <summary>
	/// Needs a tagged Player in the scene and an Animation component on this object.
	/// </summary>
	public virtual void Awake () {
		
		//Find player instance.
		player = GameObject.FindWithTag("Player").GetComponent<PlayerController>();

		//Find animation component.
		meshAnimation = GetComponent<Animation>();
	}

	public virtual void OnTriggerEnter (Collider other) {
	
		// A PlayerWeapon collider only counts while the player's attack strength is above zero, so
		// a weapon that merely brushes past does nothing.
		if(other.CompareTag(colliderTag) || (other.CompareTag("PlayerWeapon") && player.GetAttackStrenght() > 0)){

			// The animation plays even when no particles are set. The sound plays only when
			// particles are set.
			PlayAnimation();

			//Create instance on impact.
			if(onHitParticles != null){

				//The collider of this gameobject.
				Collider ownCollider = gameObject.GetComponent<Collider>();

				//Get closest point on bound to attack's center.
				var hitPoint = ownCollider.ClosestPointOnBounds(other.bounds.center);

				// The particles are placed on this object's bounds, on the side facing the hit,
				// and take the rotation of the hitting object.
				GameObject particleInstance = (GameObject) Instantiate(onHitParticles, hitPoint, other.transform.rotation);
				particleInstance.particleSystem.Play();

				//Effectively play audio on impact when is allowed.
				if(audioSource != null && audioSource.isActiveAndEnabled)
					Utils.PlayRandomClip(audioSource, audioClips);

				//Destroy passed gameObject.
				Destroy(particleInstance, particleInstance.particleSystem.duration);
			}
		}
	}

	/// <summary>
	/// The 0.25s cross-fade blends smoothly out of whatever clip is playing.
	/// </summary>
	public virtual void PlayAnimation() {

		//Play animation.
		meshAnimation.CrossFade(animationName, 0.25f);
	}
}
