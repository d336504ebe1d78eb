/*
 * Drives a player character each frame: it reads movement from one of four input sources
 * (joystick, navigation agent, touch joystick or keyboard/mouse), turns it into a smoothed heading
 * and speed, adds gravity, knockback and air drift, and moves a CharacterController. Combat input
 * chooses an attack, a block, a weapon swap, a pickup or a drink. Most timed states are stored as
 * absolute Time.time deadlines, where -1 or any past value means inactive. PlayAnimation reads
 * those deadlines to cross-fade a full-body locomotion clip and a separate upper-body clip on
 * layer 1. Contact callbacks route to shared handlers for weapons, potions, water and damage, and
 * coroutines such as Hit, Shoot, GrabWeapon and DrinkLifePotion clear isControllable for the
 * length of their action.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
[RequireComponent(typeof(CharacterController))]
public class PlayerController : MonoBehaviour {
    
	/// <summary>
	/// Upper limits for clip playback speed: PlayAnimation sets walk-type and run clips to the
	/// controller's velocity magnitude clamped to these, so moving at 0.5 units/s plays a walk at
	/// 0.5 while 3 units/s is capped at 0.75.
	/// </summary>
	public float walkMaxAnimationSpeed = 0.75f;
	public float runMaxAnimationSpeed = 1.0f;
	public float landAnimationSpeed = 1.0f;
	
	/// <summary>
	/// Animation component on the child mesh, found by path in Awake; every clip is looked up in it
	/// by name, so each name used below must exist on it.
	/// </summary>
	private Animation meshAnimation;
	
	// The walk speed
	public float walkSpeed = 2.0f;
	// The run speed
	public float runSpeed = 5.75f;
	// The walk back speed
	public float walkBackSpeed = 1.5f;
	// The side walk speed
	public float sideWalkSpeed = 1.75f;
	// The side run speed
	public float sideRunSpeed = 5.0f;
	
	/// <summary>
	/// Recomputed every controllable frame as run input held and moveSpeed above 1.25 times
	/// walkSpeed (2.5 with the defaults); it picks run clips and run step sounds.
	/// </summary>
	public bool running = false;
	
	/// <summary>
	/// Acceleration per second added to inAirVelocity while airborne and moving; Update zeroes that
	/// velocity on any frame the controller touches ground below.
	/// </summary>
	public float inAirControlAcceleration = 3.0f;
	
	/// <summary>
	/// Used both as the downward acceleration while airborne out of water and, multiplied once by
	/// deltaTime, as the small downward speed that keeps a moving grounded character pressed onto
	/// the ground.
	/// </summary>
	public float gravity = 100.0f;
	
	/// <summary>
	/// Lerp rate per second for moveSpeed: at 60 fps the factor is 10 * 0.0167, about 0.17, so each
	/// frame closes about 17 percent of the gap to the desired speed.
	/// </summary>
	public float speedSmoothing = 10.0f;
	
	/// <summary>
	/// Degrees per second that moveDirection may turn when steering freely or following a nav
	/// target; targeted manual movement snaps instead.
	/// </summary>
	public float rotateSpeed = 60.0f;
	
	/// <summary>
	/// Seconds after the last ground contact during which IsGroundedWithTimeout still reports
	/// grounded, so one frame without contact does not drop steering to air control.
	/// </summary>
	public float groundedTimeout = 0.05f;

	/// <summary>
	/// Unit heading that Update multiplies by moveSpeed; lookDirection is what the transform is
	/// rotated to face, and a zero lookDirection leaves rotation unchanged.
	/// </summary>
	private Vector3 moveDirection = Vector3.zero;
	
	private Vector3 lookDirection = Vector3.zero;
	
	/// <summary>
	/// Vertical velocity in units per second, written by ApplyGravity and SetInWaterVerticalForce;
	/// PlayAnimation shows the Falling clip once it drops below -5.
	/// </summary>
	public float verticalSpeed = 0.0f;
	
	/// <summary>
	/// Smoothed signed speed; it becomes negative while moving back, which reverses the product
	/// with moveDirection.
	/// </summary>
	private float moveSpeed = 0.0f;
	
	/// <summary>
	/// Flags from the last CharacterController.Move; IsGrounded reads only the below bit, so it
	/// reflects the most recent Move call.
	/// </summary>
	private CollisionFlags collisionFlags;
	
	/// <summary>
	/// True when forward input is below -0.1; it flips the move vector built around a target and
	/// makes the desired speed negative.
	/// </summary>
	public bool movingBack;
	
	private bool isMoving;
	
	/// <summary>
	/// Lateral input, reset to 0 at the start of every input pass and written only while a target
	/// is set, so side-walk clips play only with a target.
	/// </summary>
	private float sideWalking;
	
	/// <summary>
	/// -1, 0 or 1, the side of a turn stronger than 0.375 in free steering; with no movement it
	/// picks side-walk clips as a turn in place.
	/// </summary>
	private int turnSide;
	
	private float walkTimeStart;
	
	/// <summary>
	/// Drift velocity collected while airborne from input, added to movement each frame until
	/// ground contact clears it.
	/// </summary>
	private Vector3 inAirVelocity = Vector3.zero;
	
	/// <summary>
	/// Time.time of the last frame whose Move reported contact below; IsGroundedWithTimeout
	/// compares against it.
	/// </summary>
	private float lastGroundedTime = 0.0f;

	private CharacterController characterController;
	
	private NavAgent navAgent;
	
	private CombatController combatController;
	
	public bool hasWeapon = false;
	
	/// <summary>
	/// Health regenerates toward maxHealth at 0.5 per second once lifeRegenCountDown has passed; a
	/// finished potion raises maxHealth by 1 and refills health.
	/// </summary>
	public float maxHealth = 10;
	
	public float health = 10;
	
	/// <summary>
	/// The strength multiplier scales the weapon's attack strength; the speed multiplier divides
	/// the attack window and is also the attack clip speed, so 2 halves a 1.0 s window to 0.5 s and
	/// plays the clip twice as fast.
	/// </summary>
	public float attackStrengthMultiplier = 1;
	public float attackSpeedMultiplier = 1;
	
	/// <summary>
	/// Strength of the current attack, reported by GetAttackStrenght only while attackCountDown
	/// lies in the future.
	/// </summary>
	private float attackStrength;
	
	public CombatMoveType combatMoveType;
	
	/// <summary>
	/// When false, Update skips input, gravity and movement and pins heading and speed; the action
	/// coroutines clear it for the length of their animation and set it again at the end.
	/// </summary>
	public bool isControllable = true;
	
	/// <summary>
	/// Forces the Walk clip and step sounds and postpones regeneration, whatever the actual speed.
	/// </summary>
	public bool keepWalking = false;
	
	/// <summary>
	/// Every countdown field holds an absolute Time.time deadline; -1 is always in the past, so it
	/// means idle. A state is active while its deadline is later than now, and PlayAnimation shows
	/// its clip only while more than 0.3 s remain.
	/// </summary>
	private float attackCountDown = -1;
	
	private float blockCountDown = -1;
	
	private float blockHitCountDown = -1;
	
	/// <summary>
	/// Block budget: blockAcc sums seconds the block input is held, across separate holds since
	/// release does not reset it; when it reaches blockInterval it resets and blockCoolDown starts
	/// a pause during which block input is ignored.
	/// </summary>
	private float blockCoolDown = -1;
	private float blockAcc = 0;
	public float blockInterval = 5;
	public float blockCoolInterval = 1.25f;
	
	/// <summary>
	/// Deadline of damage immunity; while it lies ahead Update also pushes the character away along
	/// hitDirection, weighted by the remaining seconds, so the push fades to zero as immunity ends.
	/// </summary>
	private float invincibleCountDown = -1;
	private float hurtCountDown = -1;
	private float hurtThrownCountDown = -1;
	
	private float targetingCountDown = -1;
	
	private float lifeRegenCountDown = -1;
	
	/// <summary>
	/// Deadline of the dead-end idle pause in nav mode; once passed Update resets it to -1 and, on
	/// mobile, clears the agent's deadEnd flag.
	/// </summary>
	private float idleDeadEndCountDown = -1;
	
	/// <summary>
	/// Deadline of the weapon swap or sheathe clip; while it lies ahead, weapon pickups and further
	/// swaps are refused.
	/// </summary>
	private float changeWeaponCountDown = -1;
	
	private float drinkingCountDown = -1;
	
	private float grabWeaponCountDown = -1;
	private float grabItemCountDown = -1;
	
	/// <summary>
	/// Found by object name in Awake; all touch movement and touch action buttons are read from it.
	/// </summary>
	private VirtualJoystick virtualJoystick;
	
	/// <summary>
	/// Type of the held weapon; it chooses attack clip names and the idle set, and is updated only
	/// when a weapon becomes held.
	/// </summary>
	private WeaponType weaponType = WeaponType.Sword;
	
	/// <summary>
	/// Chooses the 2 variant of an attack clip; keyboard, frontal touch and joystick attacks pass
	/// its negation, so consecutive attacks alternate between variants.
	/// </summary>
	private bool altAttack = false;
	
	/// <summary>
	/// Weapon touched while already armed; the action button picks it up, and it is cleared on exit
	/// from it or once it is attached.
	/// </summary>
	public GameObject weaponCatchable;
	
	/// <summary>
	/// Held weapon, made active while drawn and inactive when sheathed; currentWeapon2 holds a
	/// second weapon kept inactive.
	/// </summary>
	public GameObject currentWeapon1;
	
	public GameObject currentWeapon2;

	public GameObject bloodFxPrefab;
	
	public GameObject sparkFxPrefab;
	
	public GameObject ragdollPrefab;
	
	/// <summary>
	/// Item list whose entries are matched by GameObject name; see GetItemIndex.
	/// </summary>
	public UnityScript.Lang.Array inventory;
	
	public GameObject arrowPrefab;
	public int hostagesRescued = 0;
	
	/// <summary>
	/// Arrow currently being drawn by Shoot; set back to null once the arrow has been fired.
	/// </summary>
	private GameObject arrow;
	
	public bool dead = false;
	
	/// <summary>
	/// Knockback vector, recomputed on every damaging contact taken while not immune, before it is
	/// known whether the hit is blocked.
	/// </summary>
	private Vector3 hitDirection;
	
	public GameObject drinkCatchable;
	
	/// <summary>
	/// Water depth as a fraction of collider height, (water level - collider bottom) / collider
	/// height, or -1 outside any water volume; level 1.0 with bottom 0.0 and height 2.0 gives 0.5,
	/// the deepest value at which running is still allowed.
	/// </summary>
	private float waterHeight = -1;
	
	public Transform itemR;
	
	public Transform itemL;
	
	/// <summary>
	/// Seconds after the last combat action before the drawn weapon is put away, unless an enemy is
	/// in range when the timer runs out.
	/// </summary>
	public float sheatheWeaponInterval = 5;
	
	private float sheatheWeaponCountDown = -1;
	
	public AudioSource audioSource;
	/// <summary>
	/// Each *Time field is the earliest Time.time at which its clip group may play again;
	/// PlayRandomClip advances it by the matching interval whenever it plays.
	/// </summary>
	public AudioClip[] stepAudioClips;
	public float walkStepAudioClipsInterval;
	public float runStepAudioClipsInterval;
	public AudioClip[] waterStepAudioClips;
	public float waterStepAudioClipsInterval;
	private float stepAudioClipsTime = -1;
	public AudioClip[] idleAudioClips;
	public float idleAudioClipsInterval;
	private float idleAudioClipsTime = -1;
	public AudioClip[] attackAudioClips;
	public float attackAudioClipsInterval;
	private float attackAudioClipsTime = -1;
	public AudioClip[] hurtAudioClips;
	public AudioClip[] blockAudioClips;
	public float hurtOrBlockAudioClipsInterval;
	private float hurtOrBlockAudioClipsTime = -1;
	/// <summary>
	/// Extra knockback length added to the damage amount when hitDirection is scaled.
	/// </summary>
	public float hitStrength = 2;
	
	/// <summary>
	/// Bow string and its original parent and local position, captured when a bow is attached so
	/// Shoot can pull the string to the hand and then put it back.
	/// </summary>
	private Transform bowString;
	
	private Transform bowStringOriParent;
	
	private Vector3 bowStringOriPos;
	
	/// <summary>
	/// Previous frame's input; joystick, touch and LookX readings are added to it, so holding a
	/// stick builds the value up over frames instead of setting it directly.
	/// </summary>
	private MoveInput lastInput;
	
	private bool thrownFront;
	
	private bool addingWeapon;
	
	/// <summary>
	/// World height of the transform recorded after every frame's updates have moved it.
	/// </summary>
	public float lastY;

	/// <summary>
	/// Initialises headings to the current facing, collects sibling components and the child
	/// Animation, moves the upper-body clips to layer 1 and creates an empty inventory.
	/// </summary>
	public virtual void Awake() 
	{
		moveDirection = transform.forward;
		
		lookDirection = transform.forward;
		
		lastInput = new MoveInput();
		
		// GameObject.Find returns null when no active object has this name, so the scene needs an
		// active VirtualJoystick for Awake to get past this line.
		virtualJoystick = GameObject.Find("VirtualJoystick").GetComponent<VirtualJoystick>();
		
		navAgent = GetComponent<NavAgent>();
		
		// Disabling the agent here makes the nav branch of UpdateSmoothedMovementDirection
		// unreachable, because that branch requires isActiveAndEnabled.
		if(GlobalProperties.mobile && !GlobalProperties.useNavSys) navAgent.enabled = false;
		
		characterController = GetComponent<CharacterController>();
		
		combatController = GetComponent<CombatController>();
		
		meshAnimation = transform.Find("Theseus").GetComponent<Animation>();
		
		// Needs meshAnimation, so it must stay after the lookup above.
		TwoLayersAnimationsInit();
		
		inventory = new UnityScript.Lang.Array();
	}
	
	/// <summary>
	/// Builds input that steers toward navAgent.nextNavTarget with targetSet and navTarget set, so
	/// UpdateMoveLookDirection turns gradually instead of snapping. On a dead end it starts a pause
	/// as long as IdleDeadEnd1 and stands still facing forward until that pause ends.
	/// </summary>
	private MoveInput CheckNavSysInput() {
		
		MoveInput input = new MoveInput();
		
		float sensitivity = Mathf.Clamp01(GlobalProperties.inputSensitivity + 0.1f);
		
		Vector3 target = navAgent.nextNavTarget.transform.position;
		
		// The first dead-end frame with no pause running sets the deadline; the next branch holds
		// still while that deadline is ahead.
		if(navAgent.deadEnd && !(idleDeadEndCountDown >= Time.time)) {
			
			idleDeadEndCountDown = Time.time + meshAnimation["IdleDeadEnd1"].length;
			
			input.target = transform.forward;
			
			input.direction.z = 0;
			
		} else if(navAgent.deadEnd && !(idleDeadEndCountDown <= Time.time)) {
			
			input.target = transform.forward;
			
			input.direction.z = 0;
			
		} else {
			
			input.target = (target - transform.position);
			
			input.target.y = 0;
			
			// The offset is not normalised, so a target 5 units straight ahead gives 5, clamped to
			// 1, while a target at right angles gives 0 and is raised to 0.1, keeping a slow
			// forward creep during the turn.
			input.direction.z = Mathf.Clamp(Vector3.Dot(transform.forward, input.target), 0.1f, 1);
		}
		
		
		input.targetSet = true;
		
		input.navTarget = true;
		
		input.run = virtualJoystick.ActionButtonPressed(2);
		
		return input;
	}
	
	/// <summary>
	/// Reads touch button 0 only while its z is nonzero. Readings outside the dead zone 0.05 /
	/// sensitivity are added to last frame's value, forward at half sensitivity and sideways at an
	/// eighth, clamped to -1..1; with sensitivity 0.5 the dead zone is 0.1 and a forward reading of
	/// 0.8 adds 0.2 per frame. An axis inside the dead zone is not written, so it keeps the fresh
	/// MoveInput's value rather than last frame's.
	/// </summary>
	private MoveInput CheckTouchInput() {
			
		MoveInput input = new MoveInput();
		
		float sensitivity = Mathf.Clamp01(GlobalProperties.inputSensitivity + 0.1f);
		
		float h, v;
		
		if(virtualJoystick.GetActionButtonPosition(0).z != 0) {
			
			h = virtualJoystick.GetActionButtonPosition(0).x;
			
			v = virtualJoystick.GetActionButtonPosition(0).y;
			
			if(Mathf.Abs(v) > 0.05f / sensitivity) input.direction.z = Mathf.Clamp(lastInput.direction.z + v * sensitivity * 0.5f, -1, 1);
			
			if(Mathf.Abs(h) > 0.05f / sensitivity) input.direction.x = Mathf.Clamp(lastInput.direction.x  + h * sensitivity * 0.125f, -1, 1);
		
		}
		
		input.run = virtualJoystick.ActionButtonPressed(2);
		
		return input;
	}		
	
	/// <summary>
	/// Same accumulation as touch input but at full sensitivity on both axes, plus LookX
	/// accumulated into look.x within -2..2.
	/// </summary>
	private MoveInput CheckJoystickInput() {
		
		MoveInput input = new MoveInput();
		
		float sensitivity = Mathf.Clamp01(GlobalProperties.inputSensitivity + 0.1f);
		
		if(Mathf.Abs(Input.GetAxis("Vertical")) > 0.05f / sensitivity ) input.direction.z = Mathf.Clamp(lastInput.direction.z + Input.GetAxis("Vertical") * sensitivity, -1, 1);     
		
		if(Mathf.Abs(Input.GetAxis("Horizontal")) > 0.05f / sensitivity) input.direction.x = Mathf.Clamp(lastInput.direction.x + Input.GetAxis("Horizontal") * sensitivity, -1, 1);
			
		if(Mathf.Abs(Input.GetAxis("LookX")) > 0.05f / sensitivity) input.look.x = Mathf.Clamp(lastInput.look.x + Input.GetAxis("LookX") * sensitivity, -2, 2);
		
		input.run = Input.GetButton("Run");

	    return input;
	}
	
	/// <summary>
	/// Movement axes are taken directly with a fixed 0.05 dead zone rather than accumulated; only
	/// LookX builds up on last frame's value.
	/// </summary>
	private MoveInput CheckKeyboardMouseInput() {
		
		MoveInput input = new MoveInput();
		
		float sensitivity = Mathf.Clamp01(GlobalProperties.inputSensitivity + 0.1f);
		
		if(Mathf.Abs(Input.GetAxis("Vertical")) > 0.05f) input.direction.z = Input.GetAxis("Vertical");     
		
		if(Mathf.Abs(Input.GetAxis("Horizontal")) > 0.05f) input.direction.x = Input.GetAxis("Horizontal");
			
		if(Mathf.Abs(Input.GetAxis("LookX")) > 0.05f / sensitivity) input.look.x = Mathf.Clamp(lastInput.look.x  + Input.GetAxis("LookX") * sensitivity, -2, 2);
		
		input.run = Input.GetButton("Run");
		
		return input;
	}
	
	/// <summary>
	/// With a target enemy, replaces the input target with the flat offset to it, so movement turns
	/// into strafing around the enemy while facing it. It runs after any source, so it also
	/// replaces a nav target and leaves navTarget as that source set it.
	/// </summary>
	private void UpdateTargetFocus(MoveInput input) {
		
		if(combatController.targetEnemy != null) {
			
			Vector3 direction = combatController.targetEnemy.transform.position - transform.position;

			direction.y = 0;
			
			input.target = direction;

			input.targetSet = true;
			
		}
	}
	
	/// <summary>
	/// Free steering blends facing and lateral input: forward 1 with side 0.5 gives the local
	/// vector (0.5, 0, 1), toward which moveDirection turns at rotateSpeed. Backward input is
	/// clamped to 0 here, so pure backward input takes the else branch and the negative moveSpeed
	/// carries the character back without turning it.
	/// </summary>
	private void UpdateMoveLookDirection(MoveInput input) {
		
		if(!input.targetSet) {
			
			float turn = input.direction.x + input.look.x * 0.375f;
			
			if(Mathf.Abs(turn) > 0.375f) {
				turnSide = (int) Mathf.Sign(turn);
			}
			
			// Look input counts at 0.375 of its value in the turn, so look.x at its limit of 2
			// adds 0.75.
			Vector3 direction = transform.forward * Mathf.Clamp01(input.direction.z) + transform.right * turn;
			
			if(direction.sqrMagnitude > 0.01f) {
				moveDirection = Vector3.RotateTowards(moveDirection, direction.normalized, rotateSpeed * Mathf.Deg2Rad * Time.deltaTime, 1000);
				
				lookDirection = moveDirection;
			
			} else {
			
				// Zero lookDirection keeps the current rotation in Update.
				moveDirection = transform.forward;
				
				lookDirection = Vector3.zero;
			}
			
		} else {
			
			Vector3 moveTarget;
			
			var lookTargetNormalized = input.target.normalized;
			
			// Cross(target, up) points to the target's left, so -x times it moves right for
			// positive x.
			var sideAxis = Vector3.Cross(lookTargetNormalized, transform.up);
			
			// Both terms are negated when moving back because UpdateMoveSpeed makes moveSpeed
			// negative, so the product with moveDirection still goes the way the input asks.
			if(movingBack) {
					
				moveTarget = input.direction.x * sideAxis - input.direction.z * lookTargetNormalized;
				
				sideWalking = input.direction.x;				
			
			} else {
				
				moveTarget = -input.direction.x * sideAxis + input.direction.z * lookTargetNormalized;
				
				sideWalking = input.direction.x;
			}
			
			// Nav movement turns gradually and faces where it goes; manual movement with a target
			// snaps its heading and keeps facing the target.
			if(input.navTarget) {
				moveDirection = Vector3.RotateTowards(moveDirection, moveTarget.normalized, rotateSpeed * Mathf.Deg2Rad * Time.deltaTime, 1000);
				
				lookDirection = moveDirection; 
			} else {		
				moveDirection = moveTarget.normalized;
				
				lookDirection = input.target;
			}
		}
	}
	
	/// <summary>
	/// Chooses a base speed from direction, strafing, run input and water depth, scales it by input
	/// strength and eases moveSpeed toward it. Walking forward at z 0.5 gives 2 * 0.5 = 1, and from
	/// rest the first 60 fps frame reaches about 0.17.
	/// </summary>
	private void UpdateMoveSpeed(MoveInput input) {
		
		// How fast are we trying to go?
		
		var desiredSpeed = 0.0f;
		
		// Smooth the speed based on the current target
		
		var smoothness = speedSmoothing * Time.deltaTime;
		
		// sideWalking is nonzero only with a target, so strafing speeds apply only while focused
		// on one.
		var isStrafing = Mathf.Abs(sideWalking) > 0.1f;
		
		if(movingBack) {
			
			desiredSpeed = isStrafing ? - sideWalkSpeed : - walkBackSpeed;
			
		} else {
			
			// Running needs waterHeight of 0.5 or less, so in deeper water the character always
			// walks.
			if(input.run && isStrafing && waterHeight <= 0.5f) { 
				
				desiredSpeed = sideRunSpeed;
			
			} else if(input.run && input.direction.z > 0.1f && waterHeight <= 0.5f) { 
				
				desiredSpeed = runSpeed;
				
			} else {
				
				desiredSpeed = isStrafing ? sideWalkSpeed : walkSpeed;
			
			}
		}
		
		// Strafing scales by the whole input length and plain movement by forward input alone; a
		// backward z of -0.6 without strafing gives -1.5 * 0.6 = -0.9.
		if(isStrafing) desiredSpeed *= Mathf.Clamp01(input.direction.magnitude);
		else desiredSpeed *= Mathf.Abs(input.direction.z);
		
		// A Lerp factor above 1, from a long frame, is clamped by Mathf.Lerp, so the speed snaps
		// to the target instead of overshooting.
		moveSpeed = Mathf.Lerp(moveSpeed, desiredSpeed, smoothness);
	}
	
	/// <summary>
	/// Reads one input source, updates moving state and target focus, and on the ground or in water
	/// recomputes heading and speed; in the air the previous heading and speed are kept and only
	/// drift is added. It then sets running and stores the input for accumulation next frame.
	/// </summary>
	private void UpdateSmoothedMovementDirection() {
		
		bool grounded = IsGroundedWithTimeout();	
		
		MoveInput input = null;
		
		bool wasMoving;
		
		float lastX = Mathf.Sign(sideWalking);
		
		// Both are written only by UpdateMoveLookDirection, so clearing them first makes stale
		// values vanish on frames that skip it, such as in the air.
		sideWalking = 0;
		
		turnSide = 0;
		
		// Source priority: the joystick setting first, then on mobile the nav agent when it is
		// active, has a next target and combatController reports no visible enemies, then touch,
		// then keyboard and mouse.
		if(GlobalProperties.useJoystick) {
			
			input = CheckJoystickInput();
			
		}
		else if(GlobalProperties.mobile &&
			navAgent.isActiveAndEnabled &&
			navAgent.nextNavTarget != null &&
			combatController.visibleEnemies == null) {
			
			input = CheckNavSysInput();
			
		}
		else if(GlobalProperties.mobile) {
			
			input = CheckTouchInput();
			
		}
		else {
			
			input = CheckKeyboardMouseInput();
			
		}
		
		// The -0.1 threshold keeps small backward drift from accumulated stick input from flipping
		// into the walk-back state.
		movingBack = input.direction.z < -0.1f;
		
		wasMoving = isMoving;
		
		isMoving = input.direction.sqrMagnitude > 0.01f;
			
		UpdateTargetFocus(input);

		// Any positive water depth keeps ground-style steering even without ground contact.
		if(grounded || waterHeight > 0) {
			
			UpdateMoveLookDirection(input);
			
			UpdateMoveSpeed(input);
			
		} else if (isMoving) {
				
			// Keeps facing the travel direction while airborne.
			lookDirection = moveDirection;
				
			inAirVelocity += input.direction.normalized * Time.deltaTime * inAirControlAcceleration;
		        								
		}
		
		// With walkSpeed 2 the threshold is 2.5, so run input starts counting only once the eased
		// speed has climbed past it.
		running = input.run && moveSpeed > (walkSpeed * 1.25f);
		
		// Stored for the accumulating sources on the next frame; Update replaces it with a fresh
		// MoveInput while control is locked.
		lastInput = input;
	}
	
	/// <summary>
	/// Starts an attack: it records variant and move type, takes strength from the held weapon's
	/// Weapon component and sets the window to clip length over attackSpeedMultiplier, so a 1.2 s
	/// clip at 1.5 gives 0.8 s. It then draws the weapon, restarts the sheathe timer, pauses
	/// regeneration for 1 s, plays an attack sound if its interval allows and asks the combat
	/// controller for the nearest target. Callers run it only when hasWeapon is set.
	/// </summary>
	private void ApplyAttack(bool altAttack_, CombatMoveType combatMoveType_, string animClip2, string animClip1) {
		
		altAttack = altAttack_;
		
		combatMoveType = combatMoveType_;
		
		attackStrength = currentWeapon1.GetComponent<Weapon>().attackStrenght * attackStrengthMultiplier;
		
		if(combatMoveType_ == CombatMoveType.Throw) {
			
			// A throw always uses animClip2 and hands the release timing to the Shoot coroutine.
			attackCountDown = Time.time + meshAnimation[animClip2].length / attackSpeedMultiplier;
			
			StartCoroutine(Shoot());
	
		} else {
		
			attackCountDown = Time.time + meshAnimation[altAttack ? animClip2 : animClip1].length / attackSpeedMultiplier; 
		
		}
		
		currentWeapon1.SetActive(true);
		
		sheatheWeaponCountDown = sheatheWeaponInterval + Time.time;
		
		// Regeneration waits at least 1 s after each attack.
		lifeRegenCountDown = Time.time + 1;
		
		attackAudioClipsTime = PlayRandomClip(attackAudioClips, attackAudioClipsTime, attackAudioClipsInterval);
		
		combatController.SetNearestTarget();
		
	}
	
	/// <summary>
	/// Maps touch button 1 to attacks: beyond 0.9 on y is vertical (the 2 variant when up), beyond
	/// 0.9 on x is horizontal (the 2 variant when left), and z of 1 is frontal, alternating
	/// variants. The y test comes first, so a diagonal past 0.9 on both axes is vertical; a bow
	/// responds only to y, as a throw.
	/// </summary>
	private void ActionsCheckTouchInput() {
		
		if(weaponType == WeaponType.Sword) {
			
			if(Mathf.Abs(virtualJoystick.GetActionButtonPosition(1).y) > 0.9f) { 
				
				ApplyAttack(
					(virtualJoystick.GetActionButtonPosition(1).y > 0), 
					CombatMoveType.VerticalAttack, 
					"VerticalAttackSword2", 
					"VerticalAttackSword1"
				);
				
			} else if(Mathf.Abs(virtualJoystick.GetActionButtonPosition(1).x) > 0.9f)  {
				
				ApplyAttack(
					(virtualJoystick.GetActionButtonPosition(1).x < 0), 
					CombatMoveType.HorizontalAttack, 
					"HorizontalAttackSword2", 
					"HorizontalAttackSword1"
				);
				
			} else if(virtualJoystick.GetActionButtonPosition(1).z == 1) {
				
				ApplyAttack(
					!altAttack, 
					CombatMoveType.FrontalAttack, 
					"FrontalAttackSword2", 
					"FrontalAttackSword1"
				);
				
			}
			
		} else if(weaponType == WeaponType.Axe) {
			
			if(Mathf.Abs(virtualJoystick.GetActionButtonPosition(1).y) > 0.9f) { 
				
				ApplyAttack(
					(virtualJoystick.GetActionButtonPosition(1).y > 0), 
					CombatMoveType.VerticalAttack, 
					"VerticalAttackAxe2", 
					"VerticalAttackAxe1"
				);
				
			} else if(Mathf.Abs(virtualJoystick.GetActionButtonPosition(1).x) > 0.9f)  {
				
				ApplyAttack(
					(virtualJoystick.GetActionButtonPosition(1).x < 0), 
					CombatMoveType.HorizontalAttack, 
					"HorizontalAttackAxe2", 
					"HorizontalAttackAxe1"
				);
				
			} else if(virtualJoystick.GetActionButtonPosition(1).z == 1) {
				
				ApplyAttack(
					!altAttack, 
					CombatMoveType.FrontalAttack, 
					"FrontalAttackAxe2", 
					"FrontalAttackAxe1"
				);
				
			}
			
		} else if(weaponType == WeaponType.Bow) {
			
			if(Mathf.Abs(virtualJoystick.GetActionButtonPosition(1).y) > 0.9f) { 
				
				ApplyAttack(
					false, 
					CombatMoveType.Throw, 
					"Throw", 
					null
				);
				
			}
			
		} else if(weaponType == WeaponType.Spear) {
			
			if(Mathf.Abs(virtualJoystick.GetActionButtonPosition(1).y) > 0.9f) { 
				
				ApplyAttack(
					(virtualJoystick.GetActionButtonPosition(1).y > 0), 
					CombatMoveType.VerticalAttack, 
					"VerticalAttackSpear2", 
					"VerticalAttackSpear1"
				);
				
			} else if(Mathf.Abs(virtualJoystick.GetActionButtonPosition(1).x) > 0.9f)  {
				
				ApplyAttack(
					(virtualJoystick.GetActionButtonPosition(1).x < 0), 
					CombatMoveType.HorizontalAttack, 
					"HorizontalAttackSpear2", 
					"HorizontalAttackSpear1"
				);
				
			} else if(virtualJoystick.GetActionButtonPosition(1).z == 1) {
				
				ApplyAttack(
					!altAttack, 
					CombatMoveType.FrontalAttack, 
					"FrontalAttackSpear2", 
					"FrontalAttackSpear1"
				);
				
			}
			
		}
		
	}
	
	/// <summary>
	/// GetButtonDown fires once per press, so holding a button does not repeat attacks; each attack
	/// alternates variants, and a bow answers only to the frontal button.
	/// </summary>
	private void ActionsCheckKeyMouJoyInput() {
		
		if(weaponType == WeaponType.Sword) {
			
			if(Input.GetButtonDown("VerticalAttack")) {
				
				ApplyAttack(
					!altAttack, 
					CombatMoveType.VerticalAttack, 
					"VerticalAttackSword2", 
					"VerticalAttackSword1"
				);
				
			} else if(Input.GetButtonDown("HorizontalAttack")) {
				
				ApplyAttack(
					!altAttack, 
					CombatMoveType.HorizontalAttack, 
					"HorizontalAttackSword2", 
					"HorizontalAttackSword1"
				);
				
			} else if(Input.GetButtonDown("FrontalAttack")) { 
				
				ApplyAttack(
					!altAttack, 
					CombatMoveType.FrontalAttack, 
					"FrontalAttackSword2", 
					"FrontalAttackSword1"
				);
				
			}
			
		} else if(weaponType == WeaponType.Axe) {
			
			if(Input.GetButtonDown("VerticalAttack")) {
				
				ApplyAttack(
					!altAttack, 
					CombatMoveType.VerticalAttack, 
					"VerticalAttackAxe2", 
					"VerticalAttackAxe1"
				);
				
			} else if(Input.GetButtonDown("HorizontalAttack")) {
				
				ApplyAttack(
					!altAttack, 
					CombatMoveType.HorizontalAttack, 
					"HorizontalAttackAxe2", 
					"HorizontalAttackAxe1"
				);
				
			} else if(Input.GetButtonDown("FrontalAttack")) { 
				
				ApplyAttack(
					!altAttack, 
					CombatMoveType.FrontalAttack, 
					"FrontalAttackAxe2", 
					"FrontalAttackAxe1"
				);
				
			}
			
		} else if(weaponType == WeaponType.Bow) {
			
			if(Input.GetButtonDown("FrontalAttack")) { 
				
				ApplyAttack(
					false, 
					CombatMoveType.Throw, 
					"Throw", 
					null
				);
				
			}
			
			
		} else if(weaponType == WeaponType.Spear) {
			
			if(Input.GetButtonDown("VerticalAttack")) {
				
				ApplyAttack(
					!altAttack, 
					CombatMoveType.VerticalAttack, 
					"VerticalAttackSpear2", 
					"VerticalAttackSpear1"
				);
				
			} else if(Input.GetButtonDown("HorizontalAttack")) {
				
				ApplyAttack(
					!altAttack, 
					CombatMoveType.HorizontalAttack, 
					"HorizontalAttackSpear2", 
					"HorizontalAttackSpear1"
				);
				
			} else if(Input.GetButtonDown("FrontalAttack")) { 
				
				ApplyAttack(
					!altAttack, 
					CombatMoveType.FrontalAttack, 
					"FrontalAttackSpear2", 
					"FrontalAttackSpear1"
				);
				
			}
			
		}
		
	}
	
	/// <summary>
	/// Handles non-movement actions in order: the action button picks up a touched weapon, or else
	/// drinks a touched potion; then, when armed, the weapon swap, the block and finally attacks. A
	/// held block returns early, so blocking and starting an attack never happen in the same frame.
	/// </summary>
	private void CheckActionsInput() {
		
		if(hasWeapon && weaponCatchable != null && changeWeaponCountDown < Time.time) {
			
			if(Input.GetButtonDown("DoAction") || GlobalProperties.mobile && virtualJoystick.GetActionButtonPosition(4).z == 1) {
				
				sheatheWeaponCountDown = sheatheWeaponInterval + Time.time;
				
				if(currentWeapon2 != null) DropWeapon();
				
				StartCoroutine(ChangeWeapon(false));
				
				// StartCoroutine runs ChangeWeapon up to its first yield, which has already set
				// this deadline; clearing it keeps the swap clip from playing and leaves pickups
				// unblocked while the grab runs.
				changeWeaponCountDown = -1;

				StartCoroutine(GrabWeapon(weaponCatchable, true));	
				
			}
			
		} else if(drinkCatchable != null && drinkingCountDown < Time.time) {
			
			if(Input.GetButtonDown("DoAction") || GlobalProperties.mobile && virtualJoystick.GetActionButtonPosition(4).z == 1) {
				
				StartCoroutine(DrinkLifePotion());
				
			}
			
		}
		
		if(hasWeapon) {
			
			if(CanChangeWeapon() && changeWeaponCountDown < Time.time) 
				if(Input.GetButtonDown("ChangeWeapon") || GlobalProperties.mobile && virtualJoystick.GetActionButtonPosition(5).z == 1) {
					
					sheatheWeaponCountDown = sheatheWeaponInterval + Time.time;
					
					StartCoroutine(ChangeWeapon(false));
					
				}
			
			
			if(blockCoolDown < Time.time) {
				
				// Touch blocking needs button 1 held for at least 0.5 s, which separates it from a
				// quick touch attack.
				if(Input.GetButton("Block") || GlobalProperties.mobile && virtualJoystick.GetActionButtonHoldingTime(1) >= 0.5f) {
					
					//Increases blockAcc, reset to 0 if greater than blockInterval
					
					blockAcc += Time.deltaTime;
					
					//Start block cool down
					
					if(blockAcc >= blockInterval) {
						
						// The cooldown ends blockCoolInterval seconds after the block deadline of
						// the last held frame.
						blockCoolDown = blockCountDown + blockCoolInterval;
						
						blockAcc = 0;
						
					} else {
					
						//Change current move to block;
						
						combatMoveType = CombatMoveType.Block;
						
						// Each held frame pushes the deadline to now plus the Block clip length,
						// so IsBlocking stays true for one clip length after release.
						blockCountDown = Time.time + meshAnimation["Block"].length;
					
					}
					
					currentWeapon1.SetActive(true);
					
					sheatheWeaponCountDown = sheatheWeaponInterval + Time.time;
					
					// Skips the attack check below while blocking.
					return;
					
				}
			}
			
			// A new attack is accepted only after the previous window has ended; on mobile with a
			// joystick both readers run.
			if(attackCountDown < Time.time) {
				
				if(GlobalProperties.mobile) ActionsCheckTouchInput();
				
				if(!GlobalProperties.mobile || GlobalProperties.useJoystick) ActionsCheckKeyMouJoyInput();
			}
		}
	}
	
	/// <summary>
	/// Grounded and nearly still gives zero vertical speed; grounded and moving gives a small
	/// downward speed; airborne with waterHeight below 0 accumulates gravity. In water vertical
	/// speed is left to SetInWaterVerticalForce.
	/// </summary>
	private void ApplyGravity() {
		
		if(isControllable) {
			
			if(IsGrounded()) verticalSpeed = Mathf.Abs(moveSpeed) < 0.1f ? 0 : -gravity * Time.deltaTime;
			
			else if(waterHeight < 0) verticalSpeed -= gravity * Time.deltaTime;
		}
	}
	
	/// <summary>
	/// Each frame: handles death, then while controllable reads input and actions, manages
	/// sheathing, applies gravity and moves; otherwise pins heading and speed. It then plays steps
	/// and animations, rotates, refreshes grounding and regenerates health.
	/// </summary>
	public virtual void Update() {
		
		Vector3 movement = new Vector3();
		
		// Disabling this component stops later Updates; this frame still finishes.
		if(dead && enabled) {
			
			moveDirection = transform.forward;
			
			moveSpeed = 0;
			
			enabled = false;
			
		}
		
		if(isControllable) {
			
			if(!characterController.enabled) characterController.enabled = true;
			
			// Ends a finished dead-end pause so nav input can resume steering.
			if(idleDeadEndCountDown != -1 && idleDeadEndCountDown < Time.time) {
				
				idleDeadEndCountDown = -1;
				
				if(GlobalProperties.mobile) navAgent.deadEnd = false;
				
			}
			
			if(GlobalProperties.mobile && combatController.targetEnemy != null) navAgent.Release();

			UpdateSmoothedMovementDirection();
			
			CheckActionsInput();
			
			if(currentWeapon1 != null) {
				
				// When the sheathe timer expires, an enemy in range keeps the weapon out and
				// restarts the timer; otherwise a drawn weapon is put away once, since setting the
				// timer to -1 first blocks a second sheathe on later frames.
				if(sheatheWeaponCountDown < Time.time) {
					
					if(combatController.IsAnyTargetInRange()) {
						
						currentWeapon1.SetActive(true);
						
						sheatheWeaponCountDown = sheatheWeaponInterval + Time.time;
						
					} else if(currentWeapon1.activeSelf && sheatheWeaponCountDown >= 0) {
					
						sheatheWeaponCountDown = -1;
						
						StartCoroutine(ChangeWeapon(true));
						
					}
				}
			
			}
			
			ApplyGravity();
			
			// Heading (0,0,1) at speed 2 with vertical -0.5 and no drift gives (0, -0.5, 2) units
			// per second before deltaTime scaling.
			movement = moveDirection * moveSpeed + new Vector3 (0, verticalSpeed, 0) + inAirVelocity;
			
			// hitDirection points from the body centre toward the hit, so subtracting it pushes
			// away; with 0.5 s of immunity left and a knockback length of 5, the push is 2.5 units
			// per second.
			if(invincibleCountDown > Time.time) movement -= hitDirection * (invincibleCountDown - Time.time);
			
			movement *= Time.deltaTime;
			
			// Step height is 0 while standing and eases back toward 0.4 once moving.
			if(isMoving) characterController.stepOffset = Mathf.Lerp(characterController.stepOffset,  0.4f, Time.deltaTime);
			else characterController.stepOffset = 0;
			
			// IsGrounded reads these flags, both later this frame and during the next one.
			collisionFlags = characterController.Move(movement);
			
		} else {
		
			moveDirection = transform.forward;
			
			lookDirection = moveDirection;
			
			moveSpeed = 0;
			
			// A fresh input clears accumulated stick values, so control resumes from zero once
			// regained.
			lastInput = new MoveInput();
			
			running = false;
		
		}
		
		// Running or walking postpones regeneration by 1 s each frame; in water, walking plays the
		// water step clips on their own interval.
		if(running) {
			stepAudioClipsTime = PlayRandomClip(stepAudioClips, stepAudioClipsTime, runStepAudioClipsInterval);
			lifeRegenCountDown = Time.time + 1;
		} else if((keepWalking || Mathf.Abs(moveSpeed) > 0.1f)) {
			if(waterHeight > 0) stepAudioClipsTime = PlayRandomClip(waterStepAudioClips, stepAudioClipsTime, waterStepAudioClipsInterval);
			else stepAudioClipsTime = PlayRandomClip(stepAudioClips, stepAudioClipsTime, walkStepAudioClipsInterval);
			lifeRegenCountDown = Time.time + 1;
		}
		
		PlayAnimation();
		
		// Tiny look vectors are skipped, since LookRotation of a near-zero vector cannot give a
		// direction.
		if(lookDirection.sqrMagnitude > 0.001f) transform.rotation = Quaternion.LookRotation(lookDirection);
		
		// Ground contact from this frame's Move refreshes the timeout and drops air drift.
		if (IsGrounded()) { 
			lastGroundedTime = Time.time;
			inAirVelocity = Vector3.zero;
		}
		
		// Gains 0.5 per second capped at the missing amount; at health 9.99 of 10 the gain is at
		// most 0.01.
		if(!dead && health < maxHealth && lifeRegenCountDown < Time.time) health += Mathf.Min(0.5f * Time.deltaTime, maxHealth - health);
	}
	
	/// <summary>
	/// Runs after every Update, so lastY is the height this frame ended at.
	/// </summary>
	public virtual void LateUpdate() {
		
		lastY = transform.position.y;
		
	}
	
	
	public virtual float GetSpeed() {
		return moveSpeed;
	}
	
	/// <summary>
	/// True only when the last Move touched something below.
	/// </summary>
	public virtual bool IsGrounded() {
		return (collisionFlags & CollisionFlags.CollidedBelow) != 0;
	}
	
	public virtual Vector3 GetDirection() {
		return moveDirection;
	}
	
	public virtual bool IsMoving() { 
		return isMoving;
	}
	
	/// <summary>
	/// Last grounded at 10.00 with a timeout of 0.05 keeps this true until 10.05.
	/// </summary>
	public virtual bool IsGroundedWithTimeout() {
		return lastGroundedTime + groundedTimeout > Time.time;
	} 
	
	/// <summary>
	/// Unity calls Reset in the editor when the component is added or reset, so new instances get
	/// the Player tag.
	/// </summary>
	public virtual void Reset() {
		gameObject.tag = "Player";
	}
	
	/// <summary>
	/// Only in water: the net acceleration is gravity * (forceFactor - 1 - verticalSpeed *
	/// bounceDamp), so forceFactor 1 at rest changes nothing, a larger factor lifts and bounceDamp
	/// opposes the current vertical speed.
	/// </summary>
	public virtual void SetInWaterVerticalForce(float forceFactor, float bounceDamp) {
		
		if(waterHeight > 0) {
			verticalSpeed += gravity * (forceFactor - verticalSpeed * bounceDamp) * Time.deltaTime - gravity * Time.deltaTime;
		}
	}
	
	/// <summary>
	/// Picks the base-layer clip by priority: thrown hurt, forced walk, falling, grabbing,
	/// drinking, then locomotion, turning in place or a weighted random idle. Unless a thrown hurt
	/// is playing, it then picks the upper-body clip separately: hurt, swap, attack, block hit,
	/// block, dead-end idle, or else stops a leftover block clip. Nothing plays once dead.
	/// </summary>
	private void PlayAnimation() {
		
		// A timed state counts only while more than this many seconds remain, so the fade to the
		// next clip starts before the state ends.
		float blendOutTail = 0.3f;
		
		if(!dead) {
			
			if(thrownFront && hurtThrownCountDown > Time.time + blendOutTail) {
				
				meshAnimation.CrossFade("HurtThrownFront");
				
			} else if (!thrownFront && hurtThrownCountDown > Time.time + blendOutTail) {
				
				meshAnimation.CrossFade("HurtThrownBack");
				
			} else {
			
				if(keepWalking) {
					
					meshAnimation.CrossFade("Walk");
					
				} else if(verticalSpeed < -5) {
					
					meshAnimation.CrossFade("Falling");
				
				} else if (grabItemCountDown > Time.time + blendOutTail) {
					
					meshAnimation.CrossFade("GrabItem");
					
				} else if (grabWeaponCountDown > Time.time + blendOutTail) {
					
					meshAnimation.CrossFade("GrabWeapon");
					
				} else if (drinkingCountDown > Time.time + blendOutTail) {
					
					meshAnimation.CrossFade("Drink");
				
				}  else {
					
					if(movingBack) {
						
						// Playback speed follows actual velocity, so a character pushed against a
						// wall slows its clip.
						meshAnimation["WalkBack"].speed = Mathf.Clamp(characterController.velocity.magnitude, 0, walkMaxAnimationSpeed);
								
						meshAnimation.CrossFade("WalkBack");
						
					} else if(sideWalking < -0.1) {
					
						if(running) {
							
							meshAnimation["SideRunLeft"].speed = Mathf.Clamp(characterController.velocity.magnitude, 0, runMaxAnimationSpeed);
							
							meshAnimation.CrossFade("SideRunLeft");
							
						} else {
					
							meshAnimation["SideWalkLeft"].speed = Mathf.Clamp(characterController.velocity.magnitude, 0, walkMaxAnimationSpeed);
							
							meshAnimation.CrossFade("SideWalkLeft");
							
						}
					}
					else if(sideWalking > 0.1) {
						
						if(running) {
							
							meshAnimation["SideRunRight"].speed = Mathf.Clamp(characterController.velocity.magnitude, 0, runMaxAnimationSpeed);
							
							meshAnimation.CrossFade("SideRunRight");
							
						} else {
					
							meshAnimation["SideWalkRight"].speed = Mathf.Clamp(characterController.velocity.magnitude, 0, walkMaxAnimationSpeed);
							
							meshAnimation.CrossFade("SideWalkRight");
							
						}
						
					}
					else if(running) {
						
						meshAnimation["Run"].speed = Mathf.Clamp(characterController.velocity.magnitude, 0, runMaxAnimationSpeed);
							
						meshAnimation.CrossFade("Run");
						
					} else if (Mathf.Abs(moveSpeed) > 0.1) {
								
						if(waterHeight <= 0.5f) {
							
							meshAnimation["Walk"].speed = Mathf.Clamp(characterController.velocity.magnitude, 0, walkMaxAnimationSpeed);
							
							meshAnimation.CrossFade("Walk");
						
						} else {
							
							meshAnimation["SwimWalk"].speed = Mathf.Clamp(characterController.velocity.magnitude, 0, walkMaxAnimationSpeed);
							
							meshAnimation.CrossFade("SwimWalk");
						
						}
						
					} else {
						
						// No speed and no strafe but a strong turn plays half-speed side-walk
						// clips as a turn in place.
						if(turnSide < 0) {
							
							meshAnimation["SideWalkLeft"].speed = 0.5f;
							
							meshAnimation.CrossFade("SideWalkLeft");
							
						} else if(turnSide > 0) {
							
							meshAnimation["SideWalkRight"].speed = 0.5f;
							
							meshAnimation.CrossFade("SideWalkRight");
							
						} else {
							
							string[] idleAnims = null;
							
							// Unarmed, sheathed (any past timer, including -1) or holding a sword
							// uses the three generic idles; other weapons add a weapon idle with
							// weight 0.75.
							if(!hasWeapon || sheatheWeaponCountDown < Time.time || weaponType == WeaponType.Sword)  {
								
								idleAnims = new string[]{"Idle1", "Idle2", "Idle3"};
							
							} else if(weaponType == WeaponType.Axe) {
								
								idleAnims = new string[]{"Idle1", "Idle2", "Idle3", "IdleAxe"};
							
							} else if(weaponType == WeaponType.Bow) {
								
								idleAnims = new string[]{"Idle1", "Idle2", "Idle3", "IdleBow"};
							} else if(weaponType == WeaponType.Spear) {
								
								idleAnims = new string[]{"Idle1", "Idle2", "Idle3", "IdleSpear"};
							}
							
							// A new idle is picked only when none of the set is playing, so each
							// idle clip runs to its end before the next; weights are listed in the
							// same order as the clip names.
							if(((idleAnims.Length == 3) && !meshAnimation.IsPlaying(idleAnims[0]) && !meshAnimation.IsPlaying(idleAnims[1]) && !meshAnimation.IsPlaying(idleAnims[2])) ||
								((idleAnims.Length == 4) && !meshAnimation.IsPlaying(idleAnims[0]) && !meshAnimation.IsPlaying(idleAnims[1]) && !meshAnimation.IsPlaying(idleAnims[2]) && !meshAnimation.IsPlaying(idleAnims[3]))) {
								
								float[] weights = idleAnims.Length == 3 ? new float[]{0.7f, 0.2f, 0.1f} :
								new float[]{0.15f, 0.05f, 0.05f, 0.75f};
								
								int i = Utils.RandomWithWeights(weights);
								
								meshAnimation.CrossFade(idleAnims[i]);
							}
							
							
						}
						
					}
				}
				
				if(hurtCountDown > Time.time + blendOutTail) {
					
					if(!meshAnimation.IsPlaying("Hurt")) meshAnimation.CrossFade("Hurt");
				
				} else if(changeWeaponCountDown > Time.time + blendOutTail) {
					
					if(!meshAnimation.IsPlaying("ChangeWeapon")) meshAnimation.CrossFade("ChangeWeapon");
				
				} else if(attackCountDown > Time.time + blendOutTail) {
					
					// Attack clips run at attackSpeedMultiplier, matching the window ApplyAttack
					// shortened by the same factor.
					if(weaponType == WeaponType.Sword) {
						
						if(combatMoveType == CombatMoveType.FrontalAttack) {
							
							if(altAttack)  {
								meshAnimation["FrontalAttackSword2"].speed = attackSpeedMultiplier;
								meshAnimation.CrossFade("FrontalAttackSword2", 0.15f);
							}
							else{
								meshAnimation["FrontalAttackSword1"].speed = attackSpeedMultiplier;
								meshAnimation.CrossFade("FrontalAttackSword1", 0.15f);
							}
							
						} else if(combatMoveType == CombatMoveType.HorizontalAttack) {
							
							if(altAttack){ 
								meshAnimation["HorizontalAttackSword2"].speed = attackSpeedMultiplier;
								meshAnimation.CrossFade("HorizontalAttackSword2", 0.15f);
							}
							else { 
								meshAnimation["HorizontalAttackSword1"].speed = attackSpeedMultiplier;
								meshAnimation.CrossFade("HorizontalAttackSword1", 0.15f);
							}
							
						} else if(combatMoveType == CombatMoveType.VerticalAttack) {
							
							if(altAttack) {
								meshAnimation["VerticalAttackSword2"].speed = attackSpeedMultiplier;
								meshAnimation.CrossFade("VerticalAttackSword2", 0.15f);
							}
							else{ 
								meshAnimation["VerticalAttackSword1"].speed = attackSpeedMultiplier;
								meshAnimation.CrossFade("VerticalAttackSword1", 0.15f);
							}
						}
						
					} else if(weaponType == WeaponType.Axe) {
						
						if(combatMoveType == CombatMoveType.FrontalAttack) {
							
							if(altAttack) {
								meshAnimation["FrontalAttackAxe2"].speed = attackSpeedMultiplier;
								meshAnimation.CrossFade("FrontalAttackAxe2", 0.15f);
							}
							else {
								meshAnimation["FrontalAttackAxe1"].speed = attackSpeedMultiplier;
								meshAnimation.CrossFade("FrontalAttackAxe1", 0.15f);
							}
							
						} else if(combatMoveType == CombatMoveType.HorizontalAttack) {
							
							if(altAttack) {
								meshAnimation["HorizontalAttackAxe2"].speed = attackSpeedMultiplier;
								meshAnimation.CrossFade("HorizontalAttackAxe2", 0.15f);
							}
							else {
								meshAnimation["HorizontalAttackAxe1"].speed = attackSpeedMultiplier;
								meshAnimation.CrossFade("HorizontalAttackAxe1", 0.15f);
							}
							
						} else if(combatMoveType == CombatMoveType.VerticalAttack) {
							
							if(altAttack) {
								meshAnimation["VerticalAttackAxe2"].speed = attackSpeedMultiplier;
								meshAnimation.CrossFade("VerticalAttackAxe2", 0.15f);
							}
							else {
								meshAnimation["VerticalAttackAxe1"].speed = attackSpeedMultiplier;
								meshAnimation.CrossFade("VerticalAttackAxe1", 0.15f);
							}
						}
						
					}  else if(weaponType == WeaponType.Bow) {
						
						if(combatMoveType == CombatMoveType.Throw) {
							
							meshAnimation.CrossFade("Throw", 0.15f);
							
						}
						
					} else if(weaponType == WeaponType.Spear) {
						
						if(combatMoveType == CombatMoveType.FrontalAttack) {
							
							if(altAttack)  {
								meshAnimation["FrontalAttackSpear2"].speed = attackSpeedMultiplier;
								meshAnimation.CrossFade("FrontalAttackSpear2", 0.15f);
							}
							else {
								meshAnimation["FrontalAttackSpear1"].speed = attackSpeedMultiplier;
								meshAnimation.CrossFade("FrontalAttackSpear1", 0.15f);
							}
							
						} else if(combatMoveType == CombatMoveType.HorizontalAttack) {
							
							if(altAttack) {
								meshAnimation["HorizontalAttackSpear2"].speed = attackSpeedMultiplier;
								meshAnimation.CrossFade("HorizontalAttackSpear2", 0.15f);
							}
							else {
								meshAnimation["HorizontalAttackSpear1"].speed = attackSpeedMultiplier;
								meshAnimation.CrossFade("HorizontalAttackSpear1", 0.15f);
							}
							
						} else if(combatMoveType == CombatMoveType.VerticalAttack) {
							
							if(altAttack) {
								meshAnimation["VerticalAttackSpear2"].speed = attackSpeedMultiplier;
								meshAnimation.CrossFade("VerticalAttackSpear2", 0.15f);
							}
							else {
								meshAnimation["VerticalAttackSpear1"].speed = attackSpeedMultiplier;
								meshAnimation.CrossFade("VerticalAttackSpear1", 0.15f);
							}
						}
						
					}
				} else if (blockHitCountDown > Time.time + blendOutTail) {
					
					if(!meshAnimation.IsPlaying("BlockHit")) meshAnimation.CrossFade("BlockHit", 0.15f);
				
				} else if(blockCountDown > Time.time + blendOutTail && combatMoveType == CombatMoveType.Block) {
					
					if(!meshAnimation.IsPlaying("Block")) meshAnimation.CrossFade("Block");
					
				} else if(idleDeadEndCountDown > Time.time + blendOutTail) {
					
					string[] idleDeadEndAnims = new string[]{"IdleDeadEnd1", "IdleDeadEnd2"};
						
					if(!meshAnimation.IsPlaying(idleDeadEndAnims[0]) && !meshAnimation.IsPlaying(idleDeadEndAnims[1])) { 
						
						int i = Utils.RandomWithWeights(new float[]{0.5f, 0.5f});
						
						meshAnimation.CrossFade(idleDeadEndAnims[i]);
					}
					
				} else if(meshAnimation.IsPlaying("Block")) {
				
					meshAnimation.Stop("Block");
					
				}
				
			}
			
		}
	}
	
	/// <summary>
	/// Moves every listed clip to layer 1 and limits it to the bone found at the given path and its
	/// children, so attacks, blocks and hurts play over the upper body while base-layer locomotion
	/// keeps the legs moving. A new upper-body clip needs its name in this list.
	/// </summary>
	private void TwoLayersAnimationsInit() {
		
		string[] animNames = new string[]{
			"FrontalAttackSword1",
			"FrontalAttackSword2",
			"HorizontalAttackSword1",
			"HorizontalAttackSword2",
			"VerticalAttackSword1",
			"VerticalAttackSword2",
			"Throw",
			"FrontalAttackAxe1",
			"FrontalAttackAxe2",
			"HorizontalAttackAxe1",
			"HorizontalAttackAxe2",
			"VerticalAttackAxe1",
			"VerticalAttackAxe2",
			"FrontalAttackSpear1",
			"FrontalAttackSpear2",
			"HorizontalAttackSpear1",
			"HorizontalAttackSpear2",
			"VerticalAttackSpear1",
			"VerticalAttackSpear2",
			"Block",
			"BlockHit",
			"Hurt",
			"IdleDeadEnd1",
			"IdleDeadEnd2",
			"ChangeWeapon"
		};
		
		Transform bone = transform.Find("Theseus/ArmaduraTheseus/Root/Coluna/TorcoSuperior/Torax");
		
		for (int i = 0; i < animNames.Length; i ++ ) {
		
			string animName = animNames[i];
			
			// Layer 1 overrides layer 0 on the bones it animates.
			meshAnimation[animName].layer = 1;

			meshAnimation[animName].AddMixingTransform(bone);
		}
	}
	
	/// <summary>
	/// Ignored while dead or immune. Damage comes off health, and at 0 or below Die starts. A
	/// thrown hit plays the front or back thrown clip, with immunity and no control for its length;
	/// any other hit plays Hurt with 0.5 s of immunity. Survivable hits cancel attacks and blocks
	/// and play a hurt sound; blood is spawned on every accepted hit.
	/// </summary>
	public virtual IEnumerator Hit(Vector3 hitPosition, Quaternion hitRotation, float strength, bool thrown) {
		
		if(!dead && !(invincibleCountDown >= Time.time)) {
			
			health -= strength;
			
			if(health <= 0) {
				
				StartCoroutine(Die());
				
			} else {
				
				Vector3 toOther = hitPosition - collider.bounds.center;
				
				lifeRegenCountDown = Time.time + 5;
				
				if(thrown && !(hurtThrownCountDown >= Time.time)) {
					
					float clipLength = 0;
					
					// A hit point behind the facing direction picks HurtThrownFront, one in front
					// picks HurtThrownBack.
					if(Vector3.Dot(transform.forward, toOther) < 0) {
					
						clipLength = meshAnimation["HurtThrownFront"].length;
						
						thrownFront = true;
						
					} else {
					
						clipLength = meshAnimation["HurtThrownBack"].length;
					
						thrownFront = false;
						
					}
					
					hurtThrownCountDown = Time.time + clipLength;
					
					invincibleCountDown = hurtThrownCountDown;
					
					isControllable = false;
					
				} else {
					
					hurtCountDown = Time.time + meshAnimation["Hurt"].length;
					
					invincibleCountDown = Time.time + 0.5f;
					
				}
				
				// Clearing these ends the attack and block windows at once, so GetAttackStrenght
				// returns 0 and IsBlocking returns false.
				attackCountDown = -1;
				
				blockCountDown = -1;
				
				blockHitCountDown = -1;
				
				lifeRegenCountDown = Time.time + 1;
				
				hurtOrBlockAudioClipsTime = PlayRandomClip(hurtAudioClips, hurtOrBlockAudioClipsTime, hurtOrBlockAudioClipsInterval);
				
			}
			
			// The effect object is destroyed after its particle system's duration.
			GameObject bloodFx = (GameObject) Instantiate(bloodFxPrefab, hitPosition, hitRotation);

			bloodFx.particleSystem.Play();
			
			Destroy(bloodFx, bloodFx.particleSystem.duration);
			
			if(thrown) {
				
				// Waits until the thrown deadline, then returns control.
				yield return new WaitForSeconds(hurtThrownCountDown - Time.time);
				
				isControllable = true;
					
			}
		}
	}
		
	/// <summary>
	/// Locks control for the GrabWeapon clip, attaches the weapon after 0.5 s, then waits out the
	/// rest of the clip before restoring control.
	/// </summary>
	public virtual IEnumerator GrabWeapon(GameObject weaponGO, bool holding) {
		
		grabWeaponCountDown = Time.time + meshAnimation["GrabWeapon"].length;
		
		isControllable = false;
		
		yield return new WaitForSeconds(0.5f); 
		
		AttachWeapon(weaponGO, holding);
		
		yield return new WaitForSeconds(grabWeaponCountDown - Time.time);
		
		isControllable = true;
	
	}
	
	/// <summary>
	/// Makes the weapon's rigidbody kinematic, deactivates weapon.targetGO, turns its catch
	/// collider off and its damage collider on, puts it on layer 11 and parents it to the
	/// right-hand transform with a fixed rotation offset. DropWeapon reverses these steps.
	/// </summary>
	public virtual void AttachWeapon(GameObject weaponGO, bool holding) {

		hasWeapon = true;
		
		Weapon weapon = weaponGO.GetComponent<Weapon>();
			
		if(weaponGO.rigidbody != null) weaponGO.rigidbody.isKinematic = true; 
		
		weapon.targetGO.SetActive(false);
		
		weapon.catchCollider.enabled = false;
		
		weapon.damageCollider.enabled = true;
			
		weaponGO.layer = 11; 
		
		weaponGO.transform.parent = itemR.transform;
		
		weaponGO.transform.position = itemR.position;
		
		weaponGO.transform.rotation = itemR.rotation * Quaternion.Euler(0, -90, -90);
		
		// The bow string state captured here is what Shoot relies on, so a bow must pass through
		// here before it can shoot.
		if(weapon.type == WeaponType.Bow) {
			
			bowString = weapon.bowString;
			
			bowStringOriParent = bowString.parent;
			
			bowStringOriPos = bowString.localPosition;
			
		}
		
		// A held weapon becomes currentWeapon1 and sets weaponType; otherwise it goes, inactive,
		// into the second slot.
		if(holding) {
			
			weaponType = weapon.type;
			
			currentWeapon1 = weaponGO;
			
			currentWeapon1.SetActive(true);
		}
		
		else {	
			
			currentWeapon2 = weaponGO;
			
			currentWeapon2.SetActive(false);
		}
		
		// Clears the pending pickup when the attached weapon is the one that was waiting.
		if(weaponGO == weaponCatchable) {
			weaponCatchable = null;
		}
		
	}
	
	/// <summary>
	/// Drops the second weapon beside the character: a 0.5 unit ray to the right from one unit up,
	/// against layers 0 and 8, shortens the drop distance to stop 0.125 short of anything hit, so a
	/// hit at 0.4 places it at 0.275. The weapon is restored to its catchable state on layer 12 and
	/// the slot is emptied.
	/// </summary>
	public virtual void DropWeapon() {
		
		if(currentWeapon2 != null) {
			
			RaycastHit hit = new RaycastHit();
			
			int layerMask = 1 << 0 | 1 << 8;
			
			float distance = 0.5f;
			
			Weapon weapon = currentWeapon2.GetComponent<Weapon>();
						
			currentWeapon2.transform.parent = null;
			
			if(Physics.Raycast(transform.position + Vector3.up, transform.right,  out hit, 0.5f, layerMask))
	          	distance = hit.distance - 0.125f;
			
			currentWeapon2.transform.rotation = transform.rotation * Quaternion.Euler(60, -5, 90); 
			currentWeapon2.transform.position = transform.position + transform.right * distance + Vector3.up * weapon.dropHeight;
			
			weapon.targetGO.SetActive(true);
			
			weapon.catchCollider.enabled = true;
		
			weapon.damageCollider.enabled = false;
			
			currentWeapon2.layer = 12; 
			
			currentWeapon2.SetActive(true);
			
			currentWeapon2 = null;
		}
	}
	
	/// <summary>
	/// Sets the swap deadline, waits 0.5 s, then either hides the held weapon or swaps the slots.
	/// With an empty second slot, the held weapon moves there and slot one becomes null, leaving
	/// weaponType unchanged. currentWeapon1 must be non-null when it resumes.
	/// </summary>
	public virtual IEnumerator ChangeWeapon(bool onlySheathe) {
		
		changeWeaponCountDown = Time.time + meshAnimation["ChangeWeapon"].length;
		
		yield return new WaitForSeconds(0.5f);
		
		if(onlySheathe) currentWeapon1.SetActive(false);

		else {

			GameObject secondaryWeapon = null;
			
			if(currentWeapon2 != null) secondaryWeapon = currentWeapon2;
			
			currentWeapon1.SetActive(false);
			
			currentWeapon2 = currentWeapon1;
			
			currentWeapon1 = secondaryWeapon;
			
			if(secondaryWeapon != null) {
				
				currentWeapon1.SetActive(true);
					
				weaponType = currentWeapon1.GetComponent<Weapon>().type;
			
			}
		}
	}
	
	
	/// <summary>
	/// Swapping needs both slots filled.
	/// </summary>
	public virtual bool CanChangeWeapon() {
		return currentWeapon1 != null && currentWeapon2 != null;
	}
	
	public virtual float GetAttackStrenght() {
		// Returns 0 once the deadline has passed; at exactly the deadline it still returns the
		// strength.
		return attackCountDown < Time.time ? 0 : attackStrength;
	}
	
	public virtual bool IsBlocking() {
		// Stays true up to one Block clip length after the last held frame.
		return blockCountDown > Time.time;
	}

	/// <summary>
	/// Trigger, controller and rigidbody contacts all go to one handler. OnControllerColliderHit
	/// fires on Move calls that touch, so contact rules can run on every frame spent pushing
	/// against an object.
	/// </summary>
	public virtual void OnTriggerEnter(Collider other){
		CollisionEnter(other.collider);
	}
	
	public virtual void OnControllerColliderHit(ControllerColliderHit other) {
		
		CollisionEnter(other.collider);
	}
	
	public virtual void OnCollisionEnter(Collision other) {
		CollisionEnter(other.collider);
	}
	
	/// <summary>
	/// Dispatches on the other object's tag, and the first matching tag wins. Damage areas hurt.
	/// Weapons are grabbed at once when unarmed and otherwise remembered for the action button, but
	/// only while no swap is running. Items only start the grab clip, potion objects are remembered
	/// for drinking and water volumes set waterHeight.
	/// </summary>
	private void CollisionEnter(Collider other) {
		
		if(other.gameObject.CompareTag("DamageArea")) {
			ApplyDamageArea(other);
		} else if(other.gameObject.CompareTag("PlayerWeapon") && changeWeaponCountDown < Time.time) {
			
			if(!hasWeapon) {
				
				sheatheWeaponCountDown = sheatheWeaponInterval + Time.time;
				
				StartCoroutine(GrabWeapon(other.gameObject, true));
				
			} else {
				
				weaponCatchable = other.gameObject;
			}
		}
		else if(other.gameObject.CompareTag("Item") && grabItemCountDown <= Time.time) {
			
			// Refused while a grab clip is already running, so touching several items in a row
			// plays it once.
			grabItemCountDown = Time.time + meshAnimation["GrabItem"].length;
			
		} 
		else if(other.gameObject.CompareTag("DoAction") && !(drinkingCountDown > Time.time)) {
			
			drinkCatchable = other.gameObject;
			
		} else if(other.gameObject.CompareTag("WaterVolume")) {
			
			WaterVolume water = other.gameObject.GetComponent<WaterVolume>();
			
			// Measured against this object's collider bounds; a water level below the collider
			// bottom gives a negative value, which ApplyGravity treats like being out of water.
			waterHeight = (water.GetWaterLevel() - collider.bounds.min.y) / collider.bounds.size.y;
			
		}
	}
	
	public virtual void OnTriggerStay(Collider other){
		
		CollisionStay(other);
		
	}
	
	public virtual void OnCollisionStay(Collision other) {
		CollisionStay(other.collider);
	}
	
	/// <summary>
	/// Damage areas are applied again on every stay callback, with Hit's immunity window limiting
	/// how often damage lands; water height is refreshed as the body moves up and down.
	/// </summary>
	private void CollisionStay(Collider other) {
		if(other.gameObject.CompareTag("DamageArea")) {
			ApplyDamageArea(other);
		} 
		else if(other.gameObject.CompareTag("WaterVolume")) {
			
			WaterVolume water = other.gameObject.GetComponent<WaterVolume>();
			
			waterHeight = (water.GetWaterLevel() - collider.bounds.min.y) / collider.bounds.size.y;
			
		}
	}
	
	public virtual void OnTriggerExit(Collider other) {
		CollisionExit(other);
	}
	
	public virtual void OnCollisionExit(Collision other) {
		CollisionExit(other.collider);
	}
	
	/// <summary>
	/// Leaving any water volume resets the depth to -1; pickups are cleared only when the object
	/// left is the one remembered.
	/// </summary>
	private void CollisionExit(Collider other) {
		if(other.gameObject.CompareTag("WaterVolume")) {
			
			waterHeight = -1;
			
		} else if(other.gameObject.CompareTag("PlayerWeapon") && weaponCatchable == other.gameObject) {
			weaponCatchable = null;
		} 
		else if(other.gameObject.CompareTag("DoAction") && drinkCatchable == other.gameObject) {
			drinkCatchable = null;
		}
	}
	
	/// <summary>
	/// Works out damage and blockability from the source: an attacking enemy's current move, a
	/// DamageArea component, or a default of 1 that cannot be blocked. A non-attacking enemy or one
	/// with no current move leaves damage at -1, so nothing happens. The hit is then either passed
	/// to Hit or, when blocked, turned into a block hit with sparks and a sound.
	/// </summary>
	public virtual void ApplyDamageArea(Collider other) {
		
		bool blockable = false;
		
		float damage = -1;
		
		bool throwOnGround = false;
		
		// The enemy is identified through Utils.FindRootGameObject with the Enemy argument, so
		// damage colliders on an enemy's child objects count as that enemy.
		GameObject enemyGO = Utils.FindRootGameObject(other.gameObject, "Enemy");
		
		if(enemyGO != null) {
			EnemyBasicAI enemy = enemyGO.GetComponent<EnemyBasicAI>();
		
			if(enemy != null && enemy.attacking) {
			
				CombatMove move = enemy.GetCurrentCombatMove();
			
				if(move != null) {
						
					Vector3 otherToSelf = other.transform.position - transform.position;
					
					// Copying the facing's y into the offset makes the angle test nearly
					// horizontal.
					otherToSelf.y = transform.forward.y;
						
					// A blockable move is blocked only when it comes from the front half, within
					// 90 degrees of facing.
					blockable = move.blockable && Vector3.Angle (transform.forward, otherToSelf) <= 90;
						
					damage = move.strength;
						
					throwOnGround = move.throwOnGround;
				}
			}
		} else if(other.GetComponent<DamageArea>() != null) {
			
			damage = other.GetComponent<DamageArea>().attackStrength;
				
			blockable = other.GetComponent<DamageArea>().blockable;
			
		} else {
			
			damage = 1;
			
			blockable = false;
			
		}
		
		if(damage > 0) {
			
			Vector3 hitPosition = collider.ClosestPointOnBounds(other.bounds.center);
			
			Quaternion hitRotation =  other.transform.rotation;
			
			if(!(invincibleCountDown > Time.time)) {
				
				hitDirection = hitPosition - collider.bounds.center;
			
				hitDirection.y = 0;
				
				hitDirection.Normalize();
			
				// Knockback length is damage plus hitStrength. For example, 3 plus 2 gives
				// a unit direction scaled to 5.
				hitDirection = hitDirection * damage + hitDirection * hitStrength;
			}
			
			// The hit lands when the move is unblockable or when no block or block-hit state is
			// active; the block-hit branch runs only while blocking with no block hit already
			// running, so at most one block hit lands per BlockHit clip length.
			if(!blockable || (!(blockCountDown > Time.time) && !(blockHitCountDown > Time.time))) {
										
					StartCoroutine(Hit(hitPosition, hitRotation, damage, throwOnGround));
						
					blockCountDown = -1;
					
					blockHitCountDown = -1;
					
				} else if(!(blockHitCountDown >= Time.time)) {
					
					// Restarting this deadline also keeps IsBlocking-based checks in the block
					// path for the clip's length.
					blockHitCountDown = Time.time + meshAnimation["BlockHit"].length;
					
					GameObject sparkFx = (GameObject) Instantiate(sparkFxPrefab, hitPosition, hitRotation);

					sparkFx.particleSystem.Play();
					
					Destroy(sparkFx, sparkFx.particleSystem.duration);
					
					hurtOrBlockAudioClipsTime = PlayRandomClip(blockAudioClips, hurtOrBlockAudioClipsTime, hurtOrBlockAudioClipsInterval);
					
				}
			
		}
	}
	
	/// <summary>
	/// Adds the item only when no entry shares its name and reports whether it was added.
	/// </summary>
	public virtual bool AddItem(GameObject item) {
		
		if(GetItemIndex(item) == -1) {
			inventory.Add(item);
			
			return true;
		}
		return false;
	}
	
	public virtual int GetItemIndex(GameObject item) {
		
		for(int i=0;i<inventory.Count;i++) {

			GameObject gameItem = (GameObject) inventory[i];
			
			// Null entries are skipped; the first entry whose name equals item.name is returned,
			// so item itself must not be null.
			if(gameItem != null && gameItem.name.Equals(item.name)) {
				return i;
			}
		}
		
		return -1;							
	}
	
	/// <summary>
	/// Removes the first entry with the same name, which may be a different object from the one
	/// passed.
	/// </summary>
	public virtual bool RemoveItem(GameObject item) {
		
		int index = GetItemIndex(item);
		
		if(index >= 0) {
			inventory.RemoveAt(index);
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Disables every other MonoBehaviour and every collider on this object, spawns a ragdoll that
	/// copies the current pose and velocity, hides all children and marks the player dead; Update
	/// then disables this component. After 3 s the ragdoll's rigidbodies are frozen and stop
	/// colliding.
	/// </summary>
	IEnumerator Die () {
		
		//Disable components
		
		MonoBehaviour[] otherScripts = GetComponents<MonoBehaviour>();
			
			foreach(MonoBehaviour script in otherScripts) {
			
			if(script != this) {
				
				script.enabled = false;
				
			}
		}
		
		Collider[] localColliders = GetComponents<Collider>();
			
			foreach(Collider localCollider in localColliders) localCollider.enabled = false;
		
		// Not controllable, so the last Update does not turn the character controller back on.
		isControllable = false;
		
		//Ragdoll
		
		GameObject ragdoll = (GameObject) Instantiate(ragdollPrefab, transform.position, transform.rotation);
		
		Transform ragdollOrigin = ragdoll.transform.Find("ArmaduraTheseus/Root/Coluna");
		
		Utils.CopyTransformsRecurse(transform.Find("Theseus"), ragdoll.transform);
	
		Rigidbody ragdollRigidbody = ragdollOrigin.rigidbody;
		
		// The ragdoll keeps the character's momentum.
		ragdollRigidbody.velocity = characterController.velocity;
		
		// Starting at -1 with a pre-increment visits children 0 to childCount - 1.
		for(int i=-1; ++i < transform.childCount;) transform.GetChild(i).gameObject.SetActive(false);
	
		dead = true;
		
		// Gives the ragdoll time to settle before it is frozen.
		yield return new WaitForSeconds(3);
		
		Component[] rigidbodies = ragdoll.GetComponentsInChildren(typeof(Rigidbody));
		
		foreach(Rigidbody rb in rigidbodies) {
			
			rb.isKinematic = true;
			
			rb.detectCollisions = false;
		}
	}
	
	/// <summary>
	/// Timeline of a bow shot with control locked: after 0.75 s an arrow appears in the right hand
	/// with its base colliders and gravity off and the string pulled to the hand; 0.25 s later the
	/// string returns; another 0.25 s later the arrow is pushed forward with a force of 2000 from
	/// its DamageArea child's pose and that child's colliders are switched on. Control returns 0.25
	/// s before the GrabArrow clip length, measured from the start, has passed.
	/// </summary>
	IEnumerator Shoot() {
		
		float shootGrabArrowsCountDown = Time.time + meshAnimation["GrabArrow"].length;
		
		isControllable = false;
		
		yield return new WaitForSeconds(0.75f);
	
		arrow = (GameObject) Instantiate(arrowPrefab, currentWeapon1.transform.position, currentWeapon1.transform.rotation);
		
		arrow.transform.parent = itemR.transform;
		
		arrow.transform.position = itemR.position;
		
		arrow.transform.rotation = itemR.rotation * Quaternion.Euler(0, -90, -90);
		
		Transform arrowPart = arrow.transform.Find("Base");
		Collider[] partColliders = arrowPart.GetComponents<Collider>();
		foreach(Collider partCollider in partColliders) partCollider.enabled = false;
		// Gravity stays off while the arrow is held so it does not fall out of the hand before
		// release.
		arrow.rigidbody.useGravity = false;
		
		bowString.parent = itemR;
		
		// Offsetting the string by -5 on its local y moves it toward the drawn position while
		// parented to the hand.
		bowString.transform.localPosition = bowStringOriPos + new Vector3(0, -5, 0);
		
		yield return new WaitForSeconds(0.25f);
		
		bowString.parent = bowStringOriParent;
		
		bowString.transform.localPosition = bowStringOriPos; 
		
		bowString.transform.localRotation = Quaternion.Euler(0, -90, -15);
		
		yield return new WaitForSeconds(0.25f); 
		
		arrow.rigidbody.useGravity = true;
		
		arrow.rigidbody.AddForce(arrow.transform.forward * 2000);
		
		for(int i=0;i < arrowPart.childCount;i++) {
			
			Transform child = arrowPart.GetChild(i);
			
			if(child.name.Equals("DamageArea")){
			
				
				// The arrow is moved onto its DamageArea child's position and rotation before it
				// flies.
				arrow.transform.position = child.position;
				
				arrow.transform.rotation = child.rotation; 
				
				break;
			
			}
			
		}
		
		arrowPart = arrowPart.Find("DamageArea");
		
		partColliders = arrowPart.GetComponents<Collider>();
		
		foreach(Collider partCollider in partColliders) partCollider.enabled = true;
		
		arrow = null;
		
		yield return new WaitForSeconds(shootGrabArrowsCountDown - Time.time - 0.25f);
		
		isControllable = true;
	
	}
	
	/// <summary>
	/// Locks control for the Drink clip, moves the potion into the left hand after 0.5 s, and when
	/// the clip ends raises maxHealth by 1, fills health, restores control and destroys the potion.
	/// drinkCatchable must still be set at both steps.
	/// </summary>
	IEnumerator DrinkLifePotion() {
		
		drinkingCountDown = Time.time + meshAnimation["Drink"].length;
		
		isControllable = false;
		
		yield return new WaitForSeconds(0.5f); 
		
		// Parenting to the left-hand transform with a zero local offset keeps the potion in the
		// hand as it animates.
		drinkCatchable.transform.parent = itemL;
		
		drinkCatchable.transform.localPosition = Vector3.zero;
		
		drinkCatchable.transform.localRotation = Quaternion.Euler(0, -90, 0);
		
		yield return new WaitForSeconds(drinkingCountDown - Time.time);
		
		maxHealth += 1;
		
		health = maxHealth;
		
		isControllable = true;
	
		Destroy(drinkCatchable);
		
		drinkCatchable = null;
	}
	
	/// <summary>
	/// Plays at once whenever clips exist, since a time of 0 is never later than now.
	/// </summary>
	private float PlayRandomClip(AudioClip[] clips) {
		
		return PlayRandomClip(clips, 0, 0);
		
	}
	
	/// <summary>
	/// Plays one random clip at the global effects volume only when the stored time has been
	/// reached, and returns the next allowed time; with an interval of 0.4 at t = 10 it returns
	/// 10.4, and calls before then return 10.4 unchanged. Random.Range with integers excludes the
	/// upper bound, so each index is valid.
	/// </summary>
	private float PlayRandomClip(AudioClip[] clips, float time, float interval) {
		
		if(clips != null && clips.Length > 0 && time <= Time.time) {
			
			int i = Random.Range(0, clips.Length);
			
			audioSource.PlayOneShot(clips[i], GlobalProperties.soundFxVolume);
			
			time = Time.time + interval;
			
		}
		
		return time;
		
	}
	
	/// <summary>
	/// Ends the attack window at once, so GetAttackStrenght returns 0 and a new attack is accepted
	/// on the next input check.
	/// </summary>
	public virtual void StopAttack() {
		
		attackCountDown = -1;
		
	}
}
