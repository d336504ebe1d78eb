using UnityEngine;

/// <summary>
/// While flying, the object is turned to face along its velocity and loops a flight sound. It stops
/// on touching layer 0 or 8.
/// </summary>
[System.Serializable]
public class ApplyBallistics : MonoBehaviour {

	//Allow ballistic behaviour / movement and rotation.
	[System.NonSerialized] public bool flying;

	//Flight sounds.
	public AudioSource audioSource;

	public virtual void FixedUpdate () {
		// A zero velocity is skipped because LookRotation needs a non-zero direction.
		if(flying && rigidbody.velocity != Vector3.zero){

			//Rotate motion direction by velocity vector.
			transform.rotation = Quaternion.LookRotation(rigidbody.velocity);

			//Play movement sounds.
			if(audioSource != null && !audioSource.isPlaying){
				audioSource.volume = GlobalProperties.soundFxVolume;
				audioSource.Play();
			}
		}
	}

	//Stop ballistics when it hits the ground or a wall.
	public virtual void OnTriggerEnter (Collider other) {

		// The isKinematic check stops a web that is already parked from reacting again.
		if(flying && !rigidbody.isKinematic){
			// Only these two layers end the flight, so touching the player or other triggers lets
			// it keep flying.
			if(other.gameObject.layer == 0 || other.gameObject.layer == 8){

				//Mark end of movement.
				flying = false;

				//Zero out velocity to fake reduce its speed.
				rigidbody.velocity = Vector3.zero;

				//Prevent future collisions.
				rigidbody.detectCollisions = false;

				//Stop ballistics.
				rigidbody.isKinematic = true;

				//Lock body translations and rotations.
				rigidbody.Sleep();

				//Stop flight sounds.
				if(audioSource != null) audioSource.Stop();
			}
		}
	}
}
