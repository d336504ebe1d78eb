/*
 * Plays one named clip on a target Animation when the chosen activation event fires. Each Unity
 * message handler checks whether it is the configured event; Awake, Start and OnDestroy play
 * without further checks, while the others honor repeat so a non-repeating setup plays only once.
 * PlayAnimation stops the component's clips, then starts the clip at the configured speed.
 */
using UnityEngine;

[System.Serializable]
public class Animate : MonoBehaviour {

	//Target mesh animation and related animation.
	public Animation targetMeshAnimation;
	public string animationName;

	//Animation trigger and the related tag.
	public ActivationEvent @event = ActivationEvent.OnTriggerEnter;
	public string colliderTag = "Player";

	//Play once or repeat.
	public bool repeat = true;
	public float speed = 1;

	//True when played previously.
	bool activated;

	//The time at wich the animation is expected to stop.
	float animationTime;

	public virtual void Awake () {
		if(@event == ActivationEvent.Awake){
			PlayAnimation();
			activated = true;
		}
	}

	public virtual void Start () {
		if(@event == ActivationEvent.Start){
			PlayAnimation();
			activated = true;
		}
	}

	public virtual void OnClick () {
		if(@event == ActivationEvent.OnClick)
			if(repeat || !repeat && !activated){
				PlayAnimation();
				activated = true;
			}
	}

	public virtual void OnTriggerEnter (Collider other) {
		if(@event == ActivationEvent.OnTriggerEnter && other.CompareTag(colliderTag))
			if(repeat || !repeat && !activated){
				PlayAnimation();
				activated = true;
			}
	}

	public virtual void OnTriggerExit (Collider other) {
		if(@event == ActivationEvent.OnTriggerExit && other.CompareTag(colliderTag))
			if(repeat || !repeat && !activated){
				PlayAnimation();
				activated = true;
			}
	}

	public virtual void OnEnable () {
		if(@event == ActivationEvent.OnEnable)
			if(repeat || !repeat && !activated){
				PlayAnimation();
				activated = true;
			}
	}

	public virtual void OnDisable () {
		if(@event == ActivationEvent.OnDisable)
			if(repeat || !repeat && !activated){
				PlayAnimation();
				activated = true;
			}
	}

	public virtual void OnDestroy () {
		if(@event == ActivationEvent.OnDestroy){
			PlayAnimation();
			activated = true;
		}
	}

	public virtual void PlayAnimation () {

		//Play animation.
		if(targetMeshAnimation != null){
			// Stopping all clips first means Play starts the named clip afresh rather than mixing
			// with another.
			targetMeshAnimation.Stop();
			// Speed is set on the clip's state before playing; 2 plays it twice as fast.
			targetMeshAnimation[animationName].speed = speed;
			targetMeshAnimation.Play(animationName);
			animationTime = Time.time + targetMeshAnimation[animationName].length;
		}
	}
}
