using UnityEngine;
/// <summary>
/// Wanders, turns away from walls and runs from the player once it is seen. Decisions are taken
/// only every updateAIInterval, but the chosen turn and move are applied on every physics step.
/// </summary>
[System.Serializable]
public class SmallRatAI : MonoBehaviour {

	//The distance at which the player will be alerted of enemy presence.
	public float visionRange;

	//The enemy movement speed when walks around.
	public float walkSpeed;

	//The enemy movement speed when hurries.
	public float runSpeed;

	//The AI update interval in seconds. Short intervals cause higher CPU consumption.
	public float updateAIInterval;

	//The ammount of seconds that must elapse between players play.
	public float sfxInterval;

	//Sound sources and clips.
	public AudioSource			audioSource;
	public AudioClip[]			stepAudioClips;		//Played when enemy walks / runs.
	public AudioClip[]			idleAudioClips;		//Played when enemy idles.
	public AudioClip[]			screamAudioClips;	//Played when enemy runs.

	//After a lucky random round the rat will rotate a random angle for this time.
	float randTurnTime;

	//Random walk time.
	float randWalkTime;
	
	//Random idle time.
	float randIdleTime;
	
	//The player instance.
	PlayerController player;

	//The sprite's animation component.
	Animation meshAnimation;

	//True when the rat sees the player.
	bool playerFound;

	//Battery for the otimaztion process.
	float checkForPlayerTime = -1;

	//The action scheduled for the rat.
	int action;

	//1:Left, -1:Right, 0:forward.
	int turnDirection;

	//The time for the next AI's update.
	float updateAITime;

	//The time for the next soundeffect can't be lower than this.
	float sfxTime = -1;

	//************************
	//Event Handling
	//************************

	public virtual void Awake () {

		//Find player instance and mesh animation.
		player			= GameObject.FindWithTag("Player").GetComponent<PlayerController>();
		// Walk and Idle animations are looked up by name, so this object needs an Animation
		// component with both clips.
		meshAnimation	= GetComponent<Animation>();
	}

	/// <summary>
	/// Decisions and movement share FixedUpdate so that MovePosition and the per-step turn follow
	/// the physics rate.
	/// </summary>
	public virtual void FixedUpdate () {

		// Between decision ticks the last action and turnDirection keep being applied unchanged.
		if(updateAITime < Time.fixedTime){

			//Check if player is in fore of this creature.
			float forwardDistance = CheckDistance(transform.forward, 1);

			// These are only filled when a side check is needed, so the two side raycasts run only
			// then.
			float rightDistance = 0;
			float leftDistance	= 0;

			//If player found, force a run away and scream.
			if(IsPlayerFound()){

				//Vector with the diference between player's position and this creature.
				var playerApproach = transform.position - player.transform.position;

				//Check the angle between the positions of this creature and the player.
				float headingAway = Vector3.Dot(transform.forward, playerApproach.normalized);

				//If a wall is in front or this rat is not heading away from the player, turn towards the farther side.
				if(forwardDistance < 0.75f || headingAway < 0.5f){

					//Calculate which side is farther -right or left-.
					rightDistance = CheckDistance(transform.right, 1);
					// If both sides are clear, both return the max of 1 and the tie turns right.
					leftDistance = CheckDistance(-transform.right, 1);

					//Turn towards the direction with longest distance.
					if(rightDistance >= leftDistance) turnDirection = 1;
					else turnDirection = -1;

					//Schedule walk action.
					action = 1;
				}
				//Otherwise, run forward.
				else{

					//Schedule run action.
					action = 2;
					// Clears any turn left over from an earlier flee or wall check, so the run
					// goes straight.
					turnDirection = 0;
				}

				//Play scream sound.
				PlayRandomClip(screamAudioClips, sfxInterval);
			}
			//If nothing found, wander around.
			else{

				//Look for a wall in front, only if not heading to a random direction and is not idle.
				if(forwardDistance >= 0.75f){
					
					// A new walk or idle spell is rolled only once both earlier spells have ended.
					if(randWalkTime < Time.fixedTime && randIdleTime < Time.fixedTime){

						//Walk action will take 75% of the time, while idle action will take 25%.
						if(Random.value < 0.75f){

							//Walk action.
							randWalkTime = Time.fixedTime + 4 * Random.value;
						}
						else{

							//Chance to go idle for a while.
							randIdleTime = Time.fixedTime + meshAnimation["Idle"].length;
						}
					}

					//Turn towards a random direction -if any- and then walk.
					if(randWalkTime > Time.fixedTime){

						//Chance to turn randomly.
						TurnRandomDirection(2.5f * Random.value);

						//Random turn time.
						randTurnTime = Time.fixedTime + 2 * Random.value;

						//Schedule walk action.
						action = 1;

						//Cancel idle idling.
						randIdleTime = 0;
					}

					//Handle idle action when is scheduled.
					else if(randIdleTime > Time.fixedTime){

						//Schedule idle action.
						action = 0;

						//Cancel random turning.
						randWalkTime = 0;
					}

					//By default, don't turn.
					turnDirection = 0;
				}

				//If a wall is foun in the front of this rat, turn to the direction where is not that wall.
				else{

					//Calculate which side has no wall -right or left-.
					rightDistance = CheckDistance(transform.right, 1);
					leftDistance = CheckDistance(-transform.right, 1);

					//Tourn towards that side.
					if(rightDistance >= leftDistance) turnDirection = 1;
					else turnDirection = -1;

					//Schedule walk action.
					action = 1;
				}
			}

			// With an interval of zero, decisions run on every physics step.
			updateAITime = Time.fixedTime + updateAIInterval;
		}

		//Apply turn action.
		if(turnDirection == 1) transform.Rotate(0, 7.5f, 0);
		else if(turnDirection == -1) transform.Rotate(0, -7.5f, 0);

		//Apply movement action.
		if(action == 0) Idle();
		else if(action == 1) Walk();
		else if(action == 2) Run();
		else meshAnimation.Stop();
	}

	//************************
	//Check if player is near ans is hearable
	//************************

	bool IsPlayerFound(){

		// Returns the cached result until the next check time, so visibility can lag by up to five
		// decision intervals.
		if(checkForPlayerTime > Time.fixedTime){
			return playerFound;
		}
		else{
			// Reset first, so a player out of range or behind geometry reads as not found.
			playerFound = false;

			//Get the distance from this rat to the player.
			float dist = Vector3.Distance(player.transform.position, transform.position);

			//When distance is lower than the visión range the player has a chance to hear this creature.
			if(dist <= visionRange){

				// The mask only lets these two layers block sight, so objects on other layers
				// never hide the player.
				int layerMask = (1 << 8) | (1 << 0); // World and Default layers.

				//When player is found is set 'playerFound' to true. It is false by default.
				playerFound = !Physics.Linecast(player.collider.bounds.center, collider.bounds.center, layerMask);
			}

			//Battery amortizes the found proccess next time.
			checkForPlayerTime = Time.fixedTime + 5 * updateAIInterval;

			// Example: with updateAIInterval 0.2, the linecast runs at most once per second.
			return playerFound;
		}
	}

	//************************
	//Turn around
	//************************

	//Choose a random direction to turn wit a given intensity. Intensity is a float between 0.0 and 1.0.
	public virtual void TurnRandomDirection(float intensity){

		// While a turn spell is running, the random nudge is skipped. Each walk tick starts a new
		// spell right after the nudge, so nudges come only when a spell has lapsed.
		if(randTurnTime < Time.fixedTime){

			//Choose a random drection. Left = true.
			float direction = Random.value;

			// The angle is in degrees per decision tick, so an intensity of 2.5 turns at most 2.5
			// degrees.
			if(direction < 0.5f) transform.Rotate(0, -intensity, 0);
			else transform.Rotate(0, intensity, 0);
		}
	}

	//************************
	//Walking actions
	//************************

	public virtual void Walk(){

		//Walk forward passing to Walk() the direction and speed.
		rigidbody.MovePosition(transform.position + transform.forward * walkSpeed * Time.fixedDeltaTime);

		//Play walk animation.
		meshAnimation["Walk"].speed = 1;
		// Reset to 1 because Run changes the speed of this same clip.
		meshAnimation.Play("Walk", PlayMode.StopAll);

		//Play step sound.
		PlayRandomClip(stepAudioClips, sfxInterval);
	}

	/// <summary>
	/// walkSpeed must be non-zero, since it is used as a divisor for the animation speed.
	/// </summary>
	public virtual void Run(){

		//Walk forward passing to Walk() the direction and speed.
		rigidbody.MovePosition(transform.position + transform.forward * runSpeed * Time.fixedDeltaTime);

		//Play walk animation.
		meshAnimation["Walk"].speed = runSpeed / walkSpeed;
		meshAnimation.Play("Walk", PlayMode.StopAll);

		//Play step sound.
		PlayRandomClip(stepAudioClips, sfxInterval);
	}

	public virtual void Idle(){

		//Idle action.
		meshAnimation.Play("Idle", PlayMode.StopAll);

		//Play idle sound.
		PlayRandomClip(idleAudioClips, sfxInterval);
	}

	//************************
	//Check walls
	//************************

	//Returns the distance to the nearest wall in the given direction, or 'max' when none is found.
	public virtual float CheckDistance(Vector3 direction, float max, Vector3 normal){

		// The normal parameter is a copy, so the value set below stays inside this method.
		RaycastHit hit = new RaycastHit();

		// Bit shift the layer indexes to get a bit mask.
		// This mask will include the world layer and the default layer.
		int layerMask = (1 << 8) | (1 << 0);

		// Rays start from the collider centre rather than the pivot, so they are cast at body
		// height.
		var origin = collider.bounds.center;

		//Draw the ray (debug only).
		Debug.DrawRay(origin, direction * max, Color.red, 1);

		//Perform raycast.
		if(Physics.Raycast(origin, direction, out hit, max, layerMask)){

			//Pass the wall's normal values.
			normal = hit.normal;

			//Return distance
			return hit.distance;
		}

		// A clear path reports exactly max, and callers compare against this value.
		return max;
	}

	//Overload with optional parameters.
	public virtual float CheckDistance(Vector3 direction, float max) {
		// A dummy normal, since callers of this overload only need the distance.
		return CheckDistance(direction, max, new Vector3());
	}

	//************************
	//Play clip
	//************************

	//Plays a random clip.
	void PlayRandomClip(AudioClip[] clips, float interval){

		// Step, idle and scream clips all share one sfxTime, so any clip silences the others. Null
		// or empty arrays are skipped without touching the timer.
		if(clips != null && clips.Length > 0 && !(sfxTime > Time.time)){

			//Choose a random clip.
			int clipIndex = Random.Range(0, clips.Length);

			//Play the selected clip.
			audioSource.PlayOneShot(clips[clipIndex], GlobalProperties.soundFxVolume);

			//Set the time in where the next sound-play can start.
			sfxTime = Time.time + interval + clips[clipIndex].length;
		}
	}
}
