/*
 * Controls a rigidbody enemy by switching between three assigned behaviour scripts (idle,
 * player-found, death) and offering movement, attack, waypoint and sound helpers. Each Update
 * picks the active script from player death, own death, the hurt flag and a throttled
 * line-of-sight check. Hit and the trigger callbacks write shared state such as health, hurt and
 * waterHeight. LateUpdate clears hurt after Update has read it. The movement helpers move through
 * Rigidbody.MovePosition, crossfade animation clips and play random sounds spaced out by
 * per-category next-play times.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Animation))]
[RequireComponent(typeof(Rigidbody))]
[System.Serializable]
public class EnemyBasicAI : MonoBehaviour
{
	public Texture2D icon;
	/// <summary>
	/// Update switches these three scripts on and off. Awake disables all of them, and Start
	/// re-enables only the idle one.
	/// </summary>
	public MonoBehaviour idleScript = null;
	public MonoBehaviour playerFoundScript = null;
	public MonoBehaviour deathScript = null;

	public GameObject onHitParticles;
	public GameObject onBlockParticles;

	public float health;
	public float visionRange;
	public float walkSpeed;
	public float runSpeed;
	public float swimSpeed;
	public float rotationSpeed;
	/// <summary>
	/// When positive, Update draws a new randomFactor every frame, uniformly between 1 -
	/// randomInterval and 1 + randomInterval; for example, 0.2 gives values from 0.8 to 1.2.
	/// </summary>
	public float randomInterval;
	/// <summary>
	/// CheckLateralCollision casts its rays one unit farther than this and reports a hit only when
	/// the hit is closer than this value.
	/// </summary>
	public float lateralCollisionCheckDistance;
	/// <summary>
	/// Turns on both the three-ray grounded test in Update and the ground-normal probe in Walk,
	/// SideWalk and Run.
	/// </summary>
	public bool groundCheck = false;
	public float groundCheckRadius;
	public Vector3 groundCheckPosition = Vector3.zero;

	public AudioSource audioSource;
	[System.NonSerialized]
	public float defaultAudioClipsTime = -1;
	public AudioClip[] defaultAudioClips;
	public float defaultAudioClipsInterval = 0;
	[System.NonSerialized]
	public float hurtOrBlockAudioClipsTime = -1;
	public AudioClip[] hurtAudioClips;
	public AudioClip[] blockAudioClips;
	public float hurtOrBlockAudioClipsInterval = 0;
	[System.NonSerialized]
	public float walkAudioClipsTime = -1;
	public AudioClip[] walkAudioClips;
	public float walkAudioClipsInterval = 0;
	[System.NonSerialized]
	public float runAudioClipsTime = -1;
	public AudioClip[] runAudioClips;
	public float runAudioClipsInterval = 0;
	[System.NonSerialized]
	public float swimAudioClipsTime = -1;
	public AudioClip[] swimAudioClips;
	public float swimAudioClipsInterval = 0;


	public AnimationClip hurtClip = null;
	public AnimationClip walkClip = null;
	public AnimationClip runClip = null;
	public AnimationClip turnLeftClip = null;
	public AnimationClip turnRightClip = null;
	public AnimationClip swimClip = null;
	[System.NonSerialized]
	public Animation meshAnimation;

	public CombatMove[] combatMoves;

	[System.NonSerialized]
	public PlayerController player;
	[System.NonSerialized]
	public bool playerFound = false;
	[System.NonSerialized]
	public bool wakeUp = false;
	[System.NonSerialized]
	public bool lostPlayer = false;
	[System.NonSerialized]
	public bool hurt = false;
	[System.NonSerialized]
	public bool attacking = false;
	[System.NonSerialized]
	public bool blocking = false;
	[System.NonSerialized]
	public float distanceToPlayer;
	[System.NonSerialized]
	public bool dead = false;
	[System.NonSerialized]
	public Vector3 lastHitPosition = Vector3.zero;
	[System.NonSerialized]
	public float randTurnTime = 0;
	[System.NonSerialized]
	public bool ressurected = false;
	[System.NonSerialized]
	public bool jumping = false;
	[System.NonSerialized]
	public bool grounded = true;
	[System.NonSerialized]
	public Vector3 groundNormal = Vector3.up;
	[System.NonSerialized]
	public float randomFactor = 1;
	[System.NonSerialized]
	public float maxHealth;
	[System.NonSerialized]
	public float yForce = 0;

	/// <summary>
	/// These three bonuses are added to the player's stats once, when this enemy dies.
	/// </summary>
	public float givenStrength;
	public float givenSpeed;
	public float givenBlock;

	public Transform[] wayPoints;
	public bool patrol = false;
	public float checkForPlayerInterval = 15; //Check for player every checkForPlayerInterval seconds once it has been found
	/// <summary>
	/// Step counters for CheckLateralCollision. The horizontal one cycles 1 to 5 and the vertical
	/// one cycles 1 to 4.
	/// </summary>
	private int checkHCollisionAcc = 0;
	private int checkVCollisionAcc = 0;
	/// <summary>
	/// A value of -1 means there is no waypoint to move to.
	/// </summary>
	private int wayPointIndex = 0;
	private bool wayPointBackward = false;
	/// <summary>
	/// Hit applies damage only after this time.
	/// </summary>
	private float invincibleTime;
	private Quaternion targetDirection;
	/// <summary>
	/// The next Time.fixedTime for the line-of-sight check. A value of -1 forces the check on the
	/// next Update.
	/// </summary>
	private float checkForPlayerTime = -1;
	private int combatMoveIndex = -1;
	private float sfxTime = -1;
	[System.NonSerialized]
	public Vector3 last5sPos = Vector3.zero;
	[System.NonSerialized]
	public float last5sPosCheckTime = -1;
	public bool immortal = false;

	private Camera mainCamera;

	[System.NonSerialized]
	public float waterHeight = -1;
	

	public virtual void Awake () {
		GameObject playerObj = GameObject.FindWithTag("Player");
		if (playerObj != null) player = playerObj.GetComponent<PlayerController>();
		meshAnimation = GetComponent<Animation>();

		if (playerFoundScript != null)
			playerFoundScript.enabled = false;
		if (idleScript != null)
			idleScript.enabled = false;
		if (deathScript != null)
			deathScript.enabled = false;

		maxHealth = health;

		// With no waypoints the index stays -1, so HasToMoveToPosition reports false.
		wayPointIndex = wayPoints.Length <= 0 ? -1 : 0;

		last5sPos = transform.position;

		mainCamera = Camera.main;
	}

	public virtual void Start () {
		if (idleScript != null)
			idleScript.enabled = true;

		// Gives one second of spawn invincibility against Hit damage.
		invincibleTime = Time.time + 1;
	}

	/// <summary>
	/// Branch order sets priority: player death disables every script, then own death, then hurt,
	/// and only otherwise the normal sensing logic runs.
	/// </summary>
	public virtual void Update () {
		// The player may appear after Awake, so the lookup is retried every frame until it
		// succeeds.
		if (player == null) {
			GameObject playerObj = GameObject.FindWithTag("Player");
			if (playerObj != null) player = playerObj.GetComponent<PlayerController>();
		}

		if ( player != null && player.dead ) {
			if (deathScript != null)
				deathScript.enabled = false;
			if (playerFoundScript != null)
				playerFoundScript.enabled = false;

			if ( idleScript != null )
				idleScript.enabled = false;
		}
		else if ( dead )
		{
			if ( deathScript != null )
				deathScript.enabled = true;

			if ( playerFoundScript != null )
				playerFoundScript.enabled = false;

			if ( idleScript != null )
				idleScript.enabled = false;
		}
		else if ( hurt )
		{
			// A hit brings in the player-found script even when the player is not visible. The
			// idle script is left as it is here.
			if (playerFoundScript != null )
				playerFoundScript.enabled = true;
		}
		else if ( player != null ) {
			if (groundCheck) {
				Vector3 groundRayOrigin = transform.position + groundCheckPosition;

				// The enemy counts as grounded if any of three downward rays (front, right, left)
				// stays within 0.1 plus the offset length. CheckDistance returns groundCheckRadius
				// on a miss, so a miss also counts as grounded whenever the radius does not exceed
				// that threshold.
				grounded = CheckDistance(groundRayOrigin + 0.5f * groundCheckRadius * transform.forward, -transform.up, groundCheckRadius) <= (0.1f + groundCheckPosition.magnitude) ||
					CheckDistance(groundRayOrigin + 0.75f * groundCheckRadius * transform.right, -transform.up, groundCheckRadius) <= (0.1f + groundCheckPosition.magnitude) ||
						CheckDistance(groundRayOrigin - 0.75f * groundCheckRadius * transform.right, -transform.up, groundCheckRadius) <= (0.1f + groundCheckPosition.magnitude);
			}
			Vector3 target = player.transform.position;
			Vector3 position = transform.position;
			// Zeroing both heights makes distanceToPlayer a horizontal distance.
			target.y = position.y = 0;
			distanceToPlayer = Vector3.Distance(target, position);
			
			if (checkForPlayerTime < Time.fixedTime) {
				bool playerFoundLast = playerFound;
				// IsPlayerFound runs first and overwrites playerFound, and playerFoundLast keeps
				// the chase going for one more check. With an interval of 15, a player seen and
				// then lost keeps the chase until the next check up to 15 seconds later. The
				// switch to idle comes at the check after that if the player is still unseen.
				if ( !player.dead && ( IsPlayerFound() || playerFoundLast ) )
				{
					if (playerFoundScript != null)
						playerFoundScript.enabled = true;
					if (idleScript != null)
						idleScript.enabled = false;
					lostPlayer = true;
				}
				else
				{
					if (playerFoundScript != null)
						playerFoundScript.enabled = false;
					if (idleScript != null)
						idleScript.enabled = true;
				}
				// The check repeats every second until the player has been seen, then at
				// checkForPlayerInterval.
				checkForPlayerTime = Time.fixedTime + ((!playerFound && !playerFoundLast) ? 1 : checkForPlayerInterval);
			}
			
			if (randomInterval > 0)
				randomFactor = Random.Range(1 - randomInterval, 1 + randomInterval);
		}

		if (!dead)
			defaultAudioClipsTime = PlayRandomClip(defaultAudioClips, defaultAudioClipsTime, defaultAudioClipsInterval);
	}

	public virtual void LateUpdate() {
		// This runs after every Update, so a hurt flag set by Hit lasts until the end of the
		// current frame.
		hurt = false;

		if (last5sPosCheckTime < Time.time) {
			last5sPosCheckTime = Time.time + 5;
			last5sPos = transform.position;
		}
	}

	/// <summary>
	/// The player is found only within visionRange and only when a linecast between the two
	/// collider centres is unblocked on the fixed layer mask. The result is also stored in
	/// playerFound.
	/// </summary>
	private bool IsPlayerFound()
	{
		playerFound = false;
		
		if ( distanceToPlayer <= visionRange )
		{
			LayerMask layerMask = 33025;
			playerFound = !Physics.Linecast(player.collider.bounds.center, collider.bounds.center, layerMask);
		}

		return playerFound;
	}

	public virtual void Hit ( Vector3 hitPosition, Quaternion hitRotation, float strength )
	{
		// Knockback pushes horizontally away from the hit point with 1.5 times the hit strength,
		// even while blocking.
		if (strength > 0) {
			Vector3 dir = hitPosition - collider.bounds.center;
			dir.y = 0;
			rigidbody.AddForce(-dir.normalized * strength * 1.5f);
		}
		
		if (!blocking)
		{
			hurt = true;
			lastHitPosition = hitPosition;
			
			if (!dead && invincibleTime < Time.time)
			{
				// Health is clamped at 0. For example, health 10 and strength 4 gives 6, while
				// strength 12 gives 0 and leads to Die.
				health = health - strength <= 0 ? 0 : health - strength;
				
				// An immortal enemy can sit at 0 health without dying; it takes the hurt path and
				// gets half a second of invincibility.
				if (!immortal && health == 0)
					Die();
				else
				{
					if (!attacking && hurtClip != null)
						meshAnimation.CrossFade(hurtClip.name, hurtClip.length / 4);
					invincibleTime = Time.time + 0.5f;
				}
				
				GameObject particlesObj = (GameObject)Instantiate(onHitParticles, hitPosition, hitRotation); //particles
				particlesObj.particleSystem.Play();
				// The particle object is destroyed once its system's duration has passed.
				Destroy ( particlesObj, particlesObj.particleSystem.duration );
				
				hurtOrBlockAudioClipsTime = PlayRandomClip(hurtAudioClips, hurtOrBlockAudioClipsTime, hurtOrBlockAudioClipsInterval);
			}
		}
		else
		{
			GameObject particlesObj = (GameObject)Instantiate(onBlockParticles, hitPosition, hitRotation); //particles
			particlesObj.particleSystem.Play();
			Destroy ( particlesObj, particlesObj.particleSystem.duration );

			hurtOrBlockAudioClipsTime = PlayRandomClip(blockAudioClips, hurtOrBlockAudioClipsTime, hurtOrBlockAudioClipsInterval);
		}
	}

	public virtual void Die() {
		// The guard makes sure the rewards go to the player only once, however many fatal hits
		// land.
		if ( !dead )
		{
			dead = true;

			player.attackStrengthMultiplier += givenStrength;
			player.attackSpeedMultiplier += givenSpeed;
			player.blockInterval += givenBlock;
		}
	}
	
	public virtual Vector3 Walk () {
		return Walk (1);
	}

	/// <summary>
	/// Moves forward by walkSpeed * deltaTime * speed and matches the walk clip's playback rate to
	/// speed. The sound interval is scaled by |speed|, so interval 1 at speed 0.5 allows a step
	/// sound every 0.5 s. Returns the ground normal along the step, or zero when groundCheck is off
	/// or the ray hits nothing.
	/// </summary>
	public virtual Vector3 Walk (float speed) {
		Vector3 groundNormalResult = groundCheck ? CheckGroundNormal(transform.forward * walkSpeed * Time.deltaTime * speed) : Vector3.zero;
		rigidbody.MovePosition(transform.position + transform.forward * walkSpeed * Time.deltaTime * speed +
			Vector3.up * yForce);
		
		meshAnimation[walkClip.name].speed = speed;
		meshAnimation.CrossFade(walkClip.name, 0.25f, PlayMode.StopSameLayer);

		walkAudioClipsTime = PlayRandomClip(walkAudioClips, walkAudioClipsTime, walkAudioClipsInterval * Mathf.Abs(speed));
		
		return groundNormalResult;
	}

	public virtual Vector3 SideWalk () {
		return SideWalk (1);
	}
	
	/// <summary>
	/// Same as Walk but along transform.right, so a negative speed moves left.
	/// </summary>
	public virtual Vector3 SideWalk (float speed) {
		Vector3 groundNormalResult = groundCheck ? CheckGroundNormal(transform.right * walkSpeed * Time.deltaTime * speed) : Vector3.zero;
		rigidbody.MovePosition(transform.position + transform.right * walkSpeed * Time.deltaTime * speed +
			Vector3.up * yForce);
		
		meshAnimation[walkClip.name].speed =  speed;
		meshAnimation.CrossFade(walkClip.name, 0.25f, PlayMode.StopSameLayer);

		walkAudioClipsTime = PlayRandomClip(walkAudioClips, walkAudioClipsTime, walkAudioClipsInterval * Mathf.Abs(speed));

		return groundNormalResult;
	}

	public virtual Vector3 Run () {
		return Run (1);
	}

	public virtual Vector3 Run (float speed) {
		Vector3 groundNormalResult = groundCheck ? CheckGroundNormal(transform.forward * runSpeed * Time.deltaTime * speed) : Vector3.zero;
		rigidbody.MovePosition(transform.position + transform.forward * runSpeed * Time.deltaTime * speed +
			Vector3.up * yForce);
		
		// The crossfade is skipped when the Animation has no state by this clip's name.
		if ( meshAnimation[runClip.name] ) {
			meshAnimation[runClip.name].speed = speed;
			meshAnimation.CrossFade(runClip.name, 0.25f, PlayMode.StopSameLayer);
		}

		runAudioClipsTime = PlayRandomClip(runAudioClips, runAudioClipsTime, runAudioClipsInterval * Mathf.Abs(speed));
		
		return groundNormalResult;
	}

	public virtual Vector3 Swim () {
		return Swim (1);
	}
	
	/// <summary>
	/// Swim does no ground probing and always returns Vector3.one.
	/// </summary>
	public virtual Vector3 Swim (float speed) {
		rigidbody.MovePosition(transform.position + transform.forward * swimSpeed * Time.deltaTime * speed +
			Vector3.up * yForce);

		if ( meshAnimation[swimClip.name] ) {
			meshAnimation[swimClip.name].speed = speed;
			meshAnimation.CrossFade(swimClip.name, 0.25f, PlayMode.StopSameLayer);
		}

		swimAudioClipsTime = PlayRandomClip(swimAudioClips, swimAudioClipsTime, swimAudioClipsInterval * Mathf.Abs(speed));

		return Vector3.one;
	}

	/// <summary>
	/// When the timer runs out, Random.value picks a turn of plus or minus angle about the current
	/// yaw, and the next pick is set 0 to 5 s later. Every call eases rotation toward that target
	/// with factor deltaTime * rotationSpeed. The method returns the chosen delta on the frame it
	/// is picked and 0 otherwise.
	/// </summary>
	public virtual int TurnRandomDirection (float angle)
	{
		float delta = 0;
		if (randTurnTime < Time.fixedTime) {
			delta = angle * (Random.value >= 0.5f ? 1 : -1);
			targetDirection = Quaternion.Euler(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y + delta, transform.rotation.eulerAngles.z);
			randTurnTime = Time.fixedTime + (5 * Random.value);

			walkAudioClipsTime = PlayRandomClip(walkAudioClips, walkAudioClipsTime, walkAudioClipsInterval);
		}

		transform.rotation = Quaternion.Lerp(transform.rotation, targetDirection, Time.deltaTime * rotationSpeed);
		
		return (int)delta;
	}

	public virtual float Attack ( int combatMoveIndex_ ) {
		return Attack(combatMoveIndex_, 1f, 0.25f);
	}

	public virtual float Attack ( int combatMoveIndex_, float crossfade ) {
		return Attack(combatMoveIndex_, 1f, crossfade);
	}

	/// <summary>
	/// Turns on the move's objects and crossfades its clip. It schedules the objects to be turned
	/// off after 87.5% of the scaled clip length and returns the time the attack ends. With length
	/// 2 and multiplier 1, the objects go off after 1.75 s and the return is now + 2. Without a
	/// clip it returns 0 and no turn-off is scheduled.
	/// </summary>
	public virtual float Attack ( int combatMoveIndex_, float multiplier, float crossfade )
	{
		combatMoveIndex = combatMoveIndex_;
		float attackEndTime;

		//Active gameObjects
		foreach (GameObject attackObject in combatMoves[combatMoveIndex].enableGameObjects)
			attackObject.SetActive(true);
		
		//Attack
		AnimationClip attackAnim = combatMoves[combatMoveIndex].animationClip;
		if (attackAnim != null) {
			meshAnimation.CrossFade(attackAnim.name, crossfade, PlayMode.StopSameLayer);
			StartCoroutine(DisableAttackGameObjectsIn(combatMoveIndex, multiplier * attackAnim.length * 0.875f));
			PlayRandomClip(combatMoves[combatMoveIndex].audioClips);
			attackEndTime = Time.time + multiplier * attackAnim.length;
		} else {
			attackEndTime = 0;
		}

		return attackEndTime;
	}
	
	/// <summary>
	/// Turns off the enableGameObjects of the given move after the wait.
	/// </summary>
	public virtual IEnumerator DisableAttackGameObjectsIn ( int combatMoveIndex, float wait )
	{
		yield return new WaitForSeconds(wait);
		
		foreach (GameObject attackObject in combatMoves[combatMoveIndex].enableGameObjects)
			attackObject.SetActive(false);
	}

	/// <summary>
	/// Casts from the ground check point along the planned step, reaching one groundCheckRadius
	/// past it. Returns the surface normal or zero.
	/// </summary>
	Vector3 CheckGroundNormal (Vector3 direction)
	{
		RaycastHit hit = new RaycastHit();
		int layerMask = 257;
		return Physics.Raycast( groundCheckPosition + transform.position, direction, out hit,
				 				direction.magnitude + groundCheckRadius, layerMask) ? hit.normal : Vector3.zero;
	}

	/// <summary>
	/// Returns the hit distance, or max on a miss, so callers can compare the result directly
	/// against thresholds. It also draws the ray for 0.25 s in the editor.
	/// </summary>
	public virtual float CheckDistance (Vector3 origin, Vector3 direction, float max) {
		RaycastHit hit = new RaycastHit();
		int layerMask = 65793;
		Debug.DrawRay(origin, direction * max, Color.magenta, 0.25f);
		return Physics.Raycast(origin, direction, out hit, max, layerMask) ? hit.distance : max;
	}

	/// <summary>
	/// Each call tests one pair of forward rays, offset right and left by 10% to 50% of the
	/// collider width and raised by 25% to 100% of its height. The offsets repeat every 20 calls.
	/// Returns 1 if the right ray is blocked, -1 if only the left is, and 0 otherwise.
	/// </summary>
	public virtual int CheckLateralCollision ()
	{
		float hOffset = (collider.bounds.size.x * 0.1f) * (++checkHCollisionAcc);
		float vOffset = (collider.bounds.size.y * 0.25f) * (++checkVCollisionAcc);

		if (checkHCollisionAcc == 5)
			checkHCollisionAcc = 0;
		if( checkVCollisionAcc == 4)
			checkVCollisionAcc = 0;

		return CheckDistance(transform.position + hOffset * transform.right + vOffset * transform.up, transform.forward, lateralCollisionCheckDistance + 1) < lateralCollisionCheckDistance ? 1 :
				(CheckDistance(transform.position - hOffset * transform.right + vOffset * transform.up, transform.forward, lateralCollisionCheckDistance + 1) < lateralCollisionCheckDistance ? -1 : 0);
	}

	public virtual void SetWayPoint (Transform moveTo) {
		// Replaces the whole waypoint list with this single target.
		wayPoints = new Transform[1];
		wayPointIndex = 0;
		wayPoints[0] = moveTo;
	}
	
	public virtual void SetWayPoint (Transform moveTo, bool patrol_) {
		patrol = patrol_;
		SetWayPoint(moveTo);
	}

	public virtual void SetWayPoints ( Transform[] wayPoints_ )
	{
		wayPoints = wayPoints_;
		wayPointIndex = 0;
	}

	public virtual void SetWayPoints ( Transform[] wayPoints_, bool patrol_ )
	{
		patrol = patrol_;
		SetWayPoints(wayPoints_);
	}

	/// <summary>
	/// Picks the closest waypoint that has a clear linecast. Waypoint 0 seeds the minimum without
	/// that test, so it is kept when no visible waypoint is closer.
	/// </summary>
	public virtual void CheckNearestWayPoint ()
	{
		if (wayPoints.Length > 0) {
			int layerMask = 65793;
			float shortestDistance = Vector3.Distance(wayPoints[0].position, transform.position);
			int nearestWayPointIndex = 0;
			for (int j = 0; j < wayPoints.Length; ++j) {
				float dist = Vector3.Distance(wayPoints[j].position, transform.position);
				if( !Physics.Linecast(transform.position, wayPoints[j].position, layerMask) && dist < shortestDistance)
				{
					shortestDistance = dist;
					nearestWayPointIndex = j;
				}
			}
			wayPointIndex = nearestWayPointIndex;
		}
	}

	public virtual bool HasToMoveToPosition() {
		return (wayPointIndex > -1);
	}

	public virtual void DoMoveToPosition () {

		if (wayPointIndex > -1) {
			// The enemy steers and walks until it is within 0.5 units, then advances the index.
			if (Vector3.Distance(wayPoints[wayPointIndex].position, this.transform.position) > 0.5f) {
				// A blocked side adds a 5 degree turn away from it, because CheckLateralCollision
				// returns 1 for right and the result is negated.
				Quaternion rotation = Utils.LookAt(this.transform, wayPoints[wayPointIndex].position, new Vector3(1, 0, 1), Time.deltaTime * rotationSpeed) *
										Quaternion.Euler(0, -5 * CheckLateralCollision(), 0);
				
				float speed = 1;
				// The enemy walks at half speed when this frame's turn is larger than 45 degrees
				// per second of deltaTime.
				if ( Mathf.Abs ( Mathf.DeltaAngle ( transform.rotation.eulerAngles.y, rotation.eulerAngles.y ) ) > Time.deltaTime*45 )
					speed = 0.5f;
				
				transform.rotation = rotation;
				Walk(speed);

			}
			else if (!wayPointBackward) {
				// With patrol and three points the order is 0, 1, 2, 2, 1, 0, 1, and so on; the
				// end point is targeted again once before reversing. Without patrol the index
				// becomes -1 after the last point.
				if (wayPointIndex + 1 < wayPoints.Length)
					wayPointIndex += 1;
				else if (wayPoints.Length > 1 && patrol) {
					wayPointBackward = true;
					wayPointIndex = wayPoints.Length - 1;
				}
				else
					wayPointIndex = -1;
			}
			else {
				if (wayPointIndex - 1 >= 0)
					wayPointIndex -= 1;
				else if (wayPoints.Length > 1 && patrol) {
					wayPointBackward = false;
					wayPointIndex = 1;
				}
				else
					wayPointIndex = -1;
			}
		}
	}

	public virtual CombatMove GetCurrentCombatMove () {
		// Returns null unless the enemy is attacking and Attack has set a move index.
		return attacking && combatMoveIndex >= 0 ? combatMoves[combatMoveIndex] : null;
	}

	public virtual float PlayRandomClip (AudioClip[] clips) {
		return PlayRandomClip(clips, 0, 0);
	}

	/// <summary>
	/// Plays one random clip from the set at the global effects volume if its time has come.
	/// Returns the next allowed time, or the unchanged time when nothing plays.
	/// </summary>
	public virtual float PlayRandomClip (AudioClip[] clips, float time, float interval) {
		if (clips != null && clips.Length > 0 && time <= Time.time) {
			int index = Random.Range(0, clips.Length);
			audioSource.PlayOneShot(clips[index], GlobalProperties.soundFxVolume);
			time = Time.time + interval;
		}

		return time;
	}

	public virtual void ClearPlayerInfo () {
		// Resetting the timer forces a fresh line-of-sight check on the next Update.
		playerFound = false;
		checkForPlayerTime = -1;
	}

	public virtual void OnTriggerEnter (Collider other) {
		// A weapon hit counts only while the player's attack strength is positive. The hit point
		// is the point on this collider's bounds closest to the weapon's centre.
		if (other.CompareTag("PlayerWeapon") && player.GetAttackStrenght() > 0) {
			Hit(collider.ClosestPointOnBounds(other.bounds.center), other.transform.rotation, player.GetAttackStrenght());
		}
		else if (other.gameObject.CompareTag("WaterVolume")) {
			WaterVolume waterVolume = other.gameObject.GetComponent<WaterVolume>();
			waterHeight = (waterVolume.GetWaterLevel() - collider.bounds.min.y) / collider.bounds.size.y;
		}
	}

	public virtual void OnTriggerStay (Collider other) {
		// The submerged fraction is recomputed on every physics step, so it follows both the
		// enemy's movement and the water level.
		if (other.gameObject.CompareTag("WaterVolume")) {
			WaterVolume waterVolume = other.gameObject.GetComponent<WaterVolume>();
			waterHeight = (waterVolume.GetWaterLevel() - collider.bounds.min.y) / collider.bounds.size.y;
		}
	}

	public virtual void OnTriggerExit (Collider other) {
		if (other.gameObject.CompareTag("WaterVolume")) {
			waterHeight = -1;
		}
	}
	
}
