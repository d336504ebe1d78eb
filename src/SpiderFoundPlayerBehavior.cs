using UnityEngine;

/// <summary>
/// Combat for the spider once it has found the player: it faces the player, dodges, backs off
/// during cooldown, jumps in, throws webs and bites at close range.
/// </summary>
[System.Serializable]
[RequireComponent(typeof(EnemyBasicAI))]
public class SpiderFoundPlayerBehavior : MonoBehaviour {

	//********************************
	// Navigation and status
	//********************************

	private EnemyBasicAI enemyBasicAI; //Refference to player status variables.

	//********************************
	// Combat
	//********************************

	public float closeAttackRange; //Attack range.
	public float attackInterval; //The ammount of time -in seconds- between attacks.
	/// <summary>
	/// secureRange is compared against distanceToPlayer both for web throws and for dodges.
	/// </summary>
	public float secureRange; //The mínimum distance from player where enemy is allowed to make throw web. It must be lower than vision range.
	public float dodgeInterval; //The ammount of time -in seconds- that enemy dodge when tries to throw web and player is too close.

	//********************************
	// Throw web
	//********************************

	public float throwWebInterval; //The ammount of time -in seconds- between web throws.
	/// <summary>
	/// A single web object is reused: it is detached for a throw and re-parented afterwards, so
	/// only one web can be in flight.
	/// </summary>
	public GameObject web; //The thrown item gameobject.

	//********************************
	// Sound
	//********************************

	public AudioClip[] jumpAudioClips;	//Played when enemy jumps.
	public AudioClip[] landAudioClips;	//Played when enemy lands.

	//********************************
	// Private fields
	//********************************

	float cooldownTime; //The time at which the cooldown ends.
	float combatMoveTime; //The time at which the current combat move ends.
	bool dodgeRight; //Dodge direction
	float dodgeTime;
	/// <summary>
	/// Holds the normal returned by this frame's move. Zero means no move was made.
	/// </summary>
	Vector3 groundNormalAux; //Backup auxiliary copy of enemyBasicAI.groundNormal
	float throwWebTime;
	Vector3 webLocalPositionOri;
	Quaternion webLocalRotationOri;

	//********************************
	// Event Handling
	//********************************

	public virtual void Awake () {

		//Find refference in gameobject.
		enemyBasicAI = GetComponent<EnemyBasicAI>();

		// Each Random.value roll picks either side with about equal odds.
		dodgeRight = Random.value > 0.5f;

		// The web's local pose is recorded while it is still attached, so it can be put back after
		// every throw.
		webLocalPositionOri = web.transform.localPosition;
		webLocalRotationOri = web.transform.localRotation;

		// randomFactor scales every timer here, so spiders with different factors fall out of
		// step.
		throwWebTime = Time.time + throwWebInterval * enemyBasicAI.randomFactor;
	}

	/// <summary>
	/// While jumping, steering and decisions are frozen. Only the gravity toggle and attacking flag
	/// update.
	/// </summary>
	public virtual void Update () {

		// OrthoNormalize below rewrites both groundNormal and playerApproach, so the rotation uses
		// the flattened direction.
		if (!enemyBasicAI.jumping){

			//Vector with the diference between player's and this creature's position.
			Vector3 playerApproach = enemyBasicAI.player.transform.position - transform.position;
			
			//Adjust normal vector. Is not only used for walking but also for rotation.
			Vector3.OrthoNormalize(ref enemyBasicAI.groundNormal, ref playerApproach);
			
			//Smooth the direction change.
			rigidbody.rotation = Quaternion.Lerp(rigidbody.rotation, 
			                                     Quaternion.LookRotation(playerApproach, enemyBasicAI.groundNormal), 
			                                     Time.deltaTime * enemyBasicAI.rotationSpeed);
			
			Debug.DrawRay(transform.position, enemyBasicAI.groundNormal, Color.gray);
			
			//Set movement force to zero.
			groundNormalAux = Vector3.zero;
			
			//Dodge towards a side if needed.
			if(dodgeTime > Time.time)
				//Make spider jump sideways for 1.2s.
				groundNormalAux = enemyBasicAI.SideWalk(dodgeRight ? 1.25f : -1.25f);

			//Attack the player when player is in attack range.
			else if(combatMoveTime < Time.time){

				//Walk away from the player while in cooldown.
				if(cooldownTime > Time.time){

					//Walk backwards.
					groundNormalAux = enemyBasicAI.Walk(-1);

					//Throw a random attack when reach near enough.
					if(enemyBasicAI.grounded && enemyBasicAI.groundNormal.y > 0.875f &&
					   enemyBasicAI.distanceToPlayer >= enemyBasicAI.visionRange * 0.5f * enemyBasicAI.randomFactor && 
					   enemyBasicAI.distanceToPlayer < enemyBasicAI.visionRange * 0.725f){

						// Ends the cooldown, so after the jump the spider goes straight to
						// choosing its next move.
						cooldownTime = -1;
						// The jump can start only on near-flat ground (normal y above 0.875) and
						// within a band of vision range. Example: visionRange 20 and randomFactor
						// 1 give a band from 10 to 14.5.
						StartCoroutine(Jump());
					}

				}
				//a random time has passed after an attack the spider heads to throw the web or dodge.
				else {

					//Throw web to the player position when far enough.
					if(enemyBasicAI.distanceToPlayer >= secureRange && throwWebTime <= Time.time && Vector3.Angle(transform.forward,playerApproach) <= 5){

						//Set combat move time -time in this state-.
						combatMoveTime = enemyBasicAI.Attack(1);
						// Cooldown starts when the attack ends. Example: a move ending at 10s with
						// attackInterval 2 and randomFactor 1.5 ends the cooldown at 13s.
						cooldownTime = combatMoveTime + attackInterval * enemyBasicAI.randomFactor;

						dodgeRight = Random.value > 0.5f;
						// The next throw is timed from the end of the cooldown, so throws are
						// always at least one cooldown apart.
						throwWebTime = cooldownTime + throwWebInterval * enemyBasicAI.randomFactor;

						//Play animation and spwan in motion the web.
						StartCoroutine(ThrowWeb());
					}

					//If player is about to attack, dodge to either side.
					else if(enemyBasicAI.player.GetAttackStrenght() > 0 &&
					        enemyBasicAI.distanceToPlayer >= secureRange * enemyBasicAI.randomFactor)
						//Dodge towards a side.
						dodgeTime = Time.time + dodgeInterval;

					//Attack when is near enough.
					else if(enemyBasicAI.distanceToPlayer <= closeAttackRange){

						//Set combat move time -time in this state-.
						combatMoveTime = enemyBasicAI.Attack(0);
						// The bite sets the cooldown but leaves throwWebTime unchanged.
						cooldownTime = combatMoveTime + attackInterval * enemyBasicAI.randomFactor;

						dodgeRight = Random.value > 0.5f;
					}
					else{

						groundNormalAux = enemyBasicAI.Walk(1);
					}
				}
			}
			
			//Restart to default when is not grounded or when is walking back is horizontal.
			if(!enemyBasicAI.grounded || groundNormalAux == Vector3.zero)
				enemyBasicAI.groundNormal = Vector3.up;
			else
				enemyBasicAI.groundNormal = groundNormalAux;
			
			Debug.DrawRay(transform.position, enemyBasicAI.groundNormal, Color.white);
		}

		//Lock gravity when grounded.
		if(enemyBasicAI.grounded)
			rigidbody.useGravity = false;
		else
			rigidbody.useGravity = true;

		//Confirm status for the animations and behaviour.
		enemyBasicAI.attacking = combatMoveTime > Time.time;
	}

	/// <summary>
	/// The dive force is applied a quarter of the way into the clip. The Fall clip plays once the
	/// full clip length has passed, unless the spider has already landed.
	/// </summary>
	System.Collections.IEnumerator Jump (){

		//Play animations.
		enemyBasicAI.meshAnimation.Play("Jump", PlayMode.StopAll);

		//Update status.
		enemyBasicAI.jumping = true;
		
		//Play a clip from the 'jumpAudioClips' array.
		enemyBasicAI.PlayRandomClip(jumpAudioClips);

		//Wait for some time before diving.
		yield return new WaitForSeconds(enemyBasicAI.meshAnimation["Jump"].length * 0.25f);
		
		//Dive.
		rigidbody.AddRelativeForce(new Vector3(0, 1, 0.5f) * 10000);
		
		//Wait till adversary lands to play the next animation.
		yield return new WaitForSeconds(enemyBasicAI.meshAnimation["Jump"].length * 0.75f);
		
		//Play falling animation.
		if (enemyBasicAI.jumping)
			enemyBasicAI.meshAnimation.Play("Fall", PlayMode.StopAll);
	}

	/// <summary>
	/// Any solid trigger contact counts as landing. Zeroing the velocity drops what is left of the
	/// dive.
	/// </summary>
	public virtual void OnTriggerEnter (Collider other){
		
		//Stop jump when grounded.
		if(enemyBasicAI.jumping && !other.isTrigger){
			
			//Play a clip from the 'landAudioClips' array.
			enemyBasicAI.PlayRandomClip(landAudioClips);
			
			//Remove remaining dive force.
			rigidbody.velocity = Vector3.zero;
			
			//Update logic.
			enemyBasicAI.jumping = false;
		}
	}

	/// <summary>
	/// The web is launched after 0.5s and hidden about one second before the next allowed throw. It
	/// is re-attached 0.5s later, so there is still 0.5s before the next throw.
	/// </summary>
	System.Collections.IEnumerator ThrowWeb (){

		//Let the attack animation start.
		yield return new WaitForSeconds(0.5f);

		//Hold on, there's no palce like home.
		web.SetActive(true);

		//Parse attack strength to the web before throwing it.
		DamageArea webDamage = web.GetComponent<DamageArea>();
		// This reads the combat move that was current when the throw started.
		webDamage.attackStrength = enemyBasicAI.GetCurrentCombatMove().strength;

		//Enable ballistic behaviour to web trhown.
		web.GetComponent<ApplyBallistics>().enabled = true;
		web.GetComponent<ApplyBallistics>().flying = true;

		//Enable detection so it can hit the player.
		web.rigidbody.detectCollisions = true;

		//Make object trhowable.
		web.rigidbody.isKinematic = false;

		//Unlink web from spider's skeleton.
		web.transform.parent = null;

		//'Soft' try for blending issues. This way the web animation will behave independant.
		web.animation.Play("Throw", PlayMode.StopAll);

		//Throw web towards player's position.
		web.rigidbody.velocity = Utils.BallisticVel(web.transform.position, enemyBasicAI.player.collider.bounds.center, 15, 12.5f);

		//Wait the ammount of time between attacks.
		yield return new WaitForSeconds(throwWebTime - Time.time - 1);

		//Stop animation to avoid bugs.
		web.animation.Stop();

		//Hide web again.
		web.SetActive(false);

		//The body won't detect player's collision so there won't be any bugs.
		web.rigidbody.detectCollisions = false;

		//No physics either to stop unexpected issues.
		web.rigidbody.isKinematic = true;

		//This point of time will be reached when instanciated web has been destroyed already.
		yield return new WaitForSeconds(0.5f);

		//Instanciate a new web. Note that 'web' IS the instanciated web called from inspector.
		web.transform.parent = transform;
		// Restoring the recorded local pose puts the web back in the spider's hand for the next
		// throw.
		web.transform.localPosition = webLocalPositionOri;
		web.transform.localRotation = webLocalRotationOri;
	}
}
