/*
 * Simulates a wheeled rigidbody vehicle. Each physics step turns player, touch or AI input into
 * motor, brake, steer and friction values for each wheel collider, and adds helper forces for air
 * control, lean, downforce, drifting and righting. Each frame it works out relative speeds,
 * steering, gear changes, engine and boost audio, the boost meters, the projected shadow, air and
 * drift scoring, and sinking. The two loops share state through fields: Update writes
 * forwardSpeed, sideSpeed, steer, wheelTorque and targetLean, which FixedUpdate reads. FixedUpdate
 * writes normalAverage, otherVelocity and the grounded flags, which Update reads. Start must run
 * first to build the wheel arrays, the helper transforms and the speed limits, and the collision
 * and trigger callbacks feed crash, water, damage and pickup state into both loops.
 */
using UnityEngine;
using System;

public class VehicleParent : MonoBehaviour
{
	/// <summary>
	/// Frame step copied from ControlScript.delta at the top of Update. Lerp rates, meter fills and
	/// timers such as boostStopTime and endDriftTimer are multiplied by it, so their thresholds are
	/// in these units rather than seconds.
	/// </summary>
	private float delta;
	/// <summary>
	/// Physics step copied from ControlScript.fixedDelta in FixedUpdate. It scales most helper
	/// forces and counts down ebrakeTimer, shiftTimer and colTime.
	/// </summary>
	private float fixedDelta;
	/// <summary>
	/// When set, the input fields are expected to be written from outside. FixedUpdate only derives
	/// the boost and ebrake press and release edges from them, and the flip axes stay at zero.
	/// </summary>
	public bool ai;

	//wheels
	public Transform[] wheels;
	/// <summary>
	/// wheelCols, wheelColScripts and wheelScripts are filled in Start and share their index with
	/// wheels. Every per-wheel loop relies on this, and on each wheel having a WheelCollider and a
	/// CarWheelColScript whose visualWheel carries a CarWheelScript.
	/// </summary>
	[NonSerialized]
	public WheelCollider[] wheelCols                ;
	[NonSerialized]
	public CarWheelScript[] wheelScripts            ;
	[NonSerialized]
	public CarWheelColScript[] wheelColScripts      ;
	/// <summary>
	/// True only for exactly two wheels whose parents sit more than 0.1 apart on the local x axis,
	/// that is side by side. Many branches then treat the vehicle like a car instead of a
	/// two-wheeler.
	/// </summary>
	[NonSerialized]
	public bool singleAxle                          ;
	/// <summary>
	/// Centre of mass used while airborne or when susCenterOfMass is off. Its x and z are also kept
	/// in groundedCenterOfMass.
	/// </summary>
	public Vector3 startCenterOfMass                ;
	/// <summary>
	/// Same as startCenterOfMass, but y is lowered by the average suspension distance plus
	/// centerOfMassOffset. It is used while any wheel touches the ground.
	/// </summary>
	private Vector3 groundedCenterOfMass            ;
	public float centerOfMassOffset                 ;

	//driving & steering
	[NonSerialized]
	public float                    drive                  ;
	/// <summary>
	/// Any positive value replaces the top speed computed from maxDrive, maxGears and gearLength.
	/// </summary>
	public float                    forceMaxSpeed          ;
	/// <summary>
	/// Effective top speed, rebuilt every step from tempMaxSpeed with a boost bonus and a damage
	/// penalty.
	/// </summary>
	private float                   maxSpeed               ;
	[NonSerialized]
	public float                    tempMaxSpeed           ;
	[NonSerialized]
	public float                    driveFactor            ;
	[NonSerialized]
	public float                    steer                  ;
	/// <summary>
	/// Steering limit for the current speed; steer is clamped to it every frame.
	/// </summary>
	private float                   tempSteer              ;
	private float                   targetSteer            ;
	public bool                     crabSteer              ;
	/// <summary>
	/// Velocity relative to the ground contact, expressed in the crabby frame. It replaces
	/// speedConstant as the source of forwardSpeed and sideSpeed while crabSteer is on.
	/// </summary>
	private Vector3                 crabConstant           ;
	/// <summary>
	/// Child transform created in Start and yawed by steer each frame, so crab-steered speeds are
	/// measured along the wheels' heading.
	/// </summary>
	private Transform               crabby                 ;
	private GameObject              tempCrab               ;
	//ground detection
	[NonSerialized]
	public bool                     allGrounded            ;
	[NonSerialized]
	public bool                     allDrivenGrounded      ;
	[NonSerialized]
	public bool                     oneDrivenGrounded      ;
	[NonSerialized]
	public bool                     oneGrounded            ;
	/// <summary>
	/// True only when exactly one wheel is grounded: the first grounded wheel sets it and any
	/// further grounded wheel clears it.
	/// </summary>
	[NonSerialized]
	public bool                     onlyOneGrounded        ;
	[NonSerialized]
	public bool                     oneEBrakeGrounded      ;
	[NonSerialized]
	public bool                     steerGrounded          ;
	/// <summary>
	/// Tells Update that the vehicle was already airborne, so the take-off time and position are
	/// recorded once, on the first airborne frame.
	/// </summary>
	private bool                    inAirPrev              ;
	[NonSerialized]
	private bool                    allWheelsPopped        ;

	//ebrake
	private float                   ebrakeTimer             ;
	//speed
	private Vector3                 speedConstant            ;
	[NonSerialized]
	public float                    forwardSpeed            ;
	[NonSerialized]
	public float                    sideSpeed               ;
	[NonSerialized]
	public float                    upSpeed                 ;
	[NonSerialized]
	public Vector3                  otherVelocity           ;
	//shifting
	private bool                    shifting                ;
	private int                     shiftDir                ;
	private float                   shiftTimer              ;
	/// <summary>
	/// Motor torque computed in Update from drive, boost and damage wobble, and applied by
	/// FixedUpdate to each driven wheel.
	/// </summary>
	private float                   wheelTorque             ;
	//misc
	[NonSerialized]
	public float                    spawnTime               ;

	// flipbike
	private Vector3                 flip                    ;
	/// <summary>
	/// Flip input adds torque on an axis only while the local angular speed on that axis is below
	/// this value.
	/// </summary>
	public float                    maxFlipSpeed            ;
	/// <summary>
	/// Any nonzero value turns off automatic spin damping in the air. A positive value adds a
	/// forward pitching torque while airborne.
	/// </summary>
	public float                    diveFactor              ;
	/// <summary>
	/// Up direction the two- and one-wheel balance torques steer toward. Update recomputes it each
	/// frame.
	/// </summary>
	private Vector3                 targetLean              ;
	private float                   turnVar                 ;
	private float                   bikeTurn                ;

	/// <summary>
	/// Yaw torque eased toward a steering-based target while sliding, and eased back to zero
	/// otherwise.
	/// </summary>
	private float                   driftTorque             ;

	//downforce
	[NonSerialized]
	public float                    downForce               ;

	//bike stuff
	public bool                     kickstand               ;

	//boosting
	private bool                    wantsToBoost            ;
	/// <summary>
	/// Counts delta after boost stops being wanted. Types 1 and 3 keep boosting until it passes
	/// 200.
	/// </summary>
	private float                   boostStopTime           ;
	/// <summary>
	/// Selects the boost rules: 3 starts empty and is refilled by drifting, 1 chains a second meter
	/// (tempBoost), 2 and 4 need a full meter, and 4 also pushes continuously while boosting. It
	/// also indexes ControlScript.boostMaterials.
	/// </summary>
	public int                      boostType               ;
	[NonSerialized]
	public int                      boostChain              ;
	[NonSerialized]
	public bool                     boosting                ;

	//water
	[NonSerialized]
	public bool                     inWater                 ;

	//sounds
	public AudioSource              engine                  ;
	public AudioSource              engineIdle              ;
	public AudioSource              engineOpen              ;
	public AudioSource              engineIdleOpen          ;
	public AudioSource              boostSnd                ;
	public AudioSource              boostStartSource        ;
	public AudioClip                boostStartSnd           ;
	public AudioClip                boostEndSnd             ;
	public AudioSource              reverseSnd              ;
	/// <summary>
	/// targetPitch eases toward pitchLerp at rate pitchT * delta and is clamped to
	/// minPitch..maxPitch. tempPitch keeps the last engine pitch so it can be reapplied at the
	/// start of the next frame.
	/// </summary>
	private float                   targetPitch             ;
	private float                   tempPitch               ;
	private float                   pitchT                  ;
	private float                   pitchLerp               ;
	public AudioSource              hitSource               ;
	public AudioClip[]              hits                    ;
	public ParticleSystem           sparks                  ;
	public AudioSource              spinWhoosh              ;
	/// <summary>
	/// rotDot and prevRotDot detect the frame on which the camera offset first lines up with the
	/// spin axis, which triggers the whoosh sound.
	/// </summary>
	private float                   rotDot                  ;
	private float                   prevRotDot              ;
	private Vector3                 angVelRelative          ;
	/// <summary>
	/// How far the engine direction points away from the camera. It crossfades the closed and open
	/// engine sources.
	/// </summary>
	private float                   camDot                  ;
	/// <summary>
	/// Takes the absolute value of camDot, so an engine heard from either end sounds open.
	/// </summary>
	public bool                     bilateralEngineSound    ;

	//boost visual
	private float                   boostFlameScale         ;
	/// <summary>
	/// boostPower as set in Start. Type 3 adds to it per chain and type 0 restores it when boosting
	/// ends.
	/// </summary>
	private float                   initialBoostPower       ;
	public ParticleSystem[]         boostFlames             ;
	[NonSerialized]
	public float                    slip                    ;

	//normals
	[NonSerialized]
	public Vector3                  normalAverage           ;
	/// <summary>
	/// Last nonzero normalAverage. The shadow uses it to tell whether the vehicle sits upright on
	/// its last ground.
	/// </summary>
	private Vector3                 lastNormal              ;
	[NonSerialized]
	public Transform                norm                    ;
	private GameObject              tempNorm                ;

	//crashing
	[NonSerialized]
	public bool                     crashing                ;
	/// <summary>
	/// Set when crashing against a collider tagged "Roll Camera"; cleared when not crashing or when
	/// a contact ends.
	/// </summary>
	[NonSerialized]
	public bool						rollCrash				        ;
	/// <summary>
	/// True between OnCollisionStay and OnCollisionExit. It gates self-righting and extra gravity.
	/// </summary>
	private bool                    colliding               ;
	/// <summary>
	/// Cooldown set to 20 after a body impact and decreased by fixedDelta, so impact sounds and
	/// sparks restart at most once per cooldown.
	/// </summary>
	private float                   colTime                 ;

	//friction
	private int                     forFricConstant         ;
	/// <summary>
	/// Contacts on these colliders count as wheel contacts, so they neither make sparks nor start a
	/// crash.
	/// </summary>
	public Collider[]               undertrayColliders      ;
	public Collider[]               frictionColliders       ;
	/// <summary>
	/// One material shared by every collider in frictionColliders; FixedUpdate raises its friction
	/// while crashing.
	/// </summary>
	private PhysicMaterial          fricMat                 ;

	//suspension
	private bool                    balanceGrounded         ;
	/// <summary>
	/// Largest suspension distance of all wheels; it is added to the lift when the rotation is
	/// reset.
	/// </summary>
	private float                   susMax                  ;
	private float                   averageWheelRadius      ;
	private float                   averageSusDistance      ;

	//braking
	private bool                    stopBrake               ;
	//shadow
	public Projector                shadow                  ;
	private Vector3                 initialShadowPos        ;
	private float                   groundedShadowNearClip  ;
	private float                   groundedShadowFarClip   ;
	private float                   initialShadowAspect     ;
	/// <summary>
	/// Zeroed whenever a wheel is grounded and grown by fixedDelta otherwise. Under 10 the shadow
	/// keeps its grounded setup.
	/// </summary>
	private float                   groundedTimer           ;

	//camera
	[NonSerialized]
	public float                    accelConstant           ;
	[NonSerialized]
	public float                    brakeConstant           ;
	[NonSerialized]
	public Transform                camFollow               ;
	private CameraScript            camScript               ;
	[NonSerialized]
	public bool                     camRoll                 ;
	public Vector3                  camForward              ;
	public Vector3                  camBack                 ;
	public float                    camZoom                 ;
	public float                    camAngleChange          ;

	//flip input
	private float                   horFlipAxis             ;
	private float                   vertFlipAxis            ;
	private float                   rollFlipAxis            ;

	//rotation constants
	private Vector3                 angVel                  ;
	[NonSerialized]
	public float                    velMag                  ;
	[NonSerialized]
	public float                    angVelMag               ;
	/// <summary>
	/// Inspector angular drag capped at 3; restored whenever the airborne steadying drag is not
	/// active.
	/// </summary>
	private float                   initialAngularDrag      ;
	[NonSerialized]
	public float                    normalDot               ;
	[NonSerialized]
	public float                    upDot                   ;
	[NonSerialized]
	public float                    rightDot                ;
	[NonSerialized]
	public float                    forwardDot              ;

	//drifting
	[NonSerialized]
	public bool                     drifting                ;
	/// <summary>
	/// True once drifting has lasted past a driftTimer of 10. Only then does a drift add score and
	/// boost.
	/// </summary>
	private bool                    driftingActual          ;
	[NonSerialized]
	public float                    driftTimer              ;
	/// <summary>
	/// Grace period of 500 delta units, refreshed while sliding. Drifting ends only after it runs
	/// out.
	/// </summary>
	private float                   endDriftTimer           ;
	[NonSerialized]
	public float                    driftDist               ;

	//scoring
	[NonSerialized]
	public float                    score                   ;
	[NonSerialized]
	public float                    tempScore               ;
	[NonSerialized]
	public float                    airTimer                ;
	[NonSerialized]
	public float                    airDistance             ;
	[NonSerialized]
	public float                    airHeight               ;
	/// <summary>
	/// leaveAirTime and leaveAirPos record the take-off moment and position for airTimer,
	/// airDistance and airHeight.
	/// </summary>
	private float                   leaveAirTime            ;
	private Vector3                 leaveAirPos             ;

	//inputs
	[NonSerialized]
	public float                    accelInput              ;
	[NonSerialized]
	public float                    gasInput                ;
	[NonSerialized]
	public float                    brakeInput              ;
	[NonSerialized]
	public float                    steerInput              ;
	[NonSerialized]
	public float                    verticalInput           ;

	[NonSerialized]
	public bool                     boostButton             ;
	[NonSerialized]
	public bool                     boostButtonDown         ;
	[NonSerialized]
	public bool                     boostButtonUp           ;
	private bool                    boostButtonPrev         ;

	[NonSerialized]
	public float                    ebrakeInput             ;
	[NonSerialized]
	public bool                     ebrakeButton            ;
	[NonSerialized]
	public bool                     ebrakeButtonDown        ;
	private bool                    ebrakePrev              ;

	//challenge stuff
	[NonSerialized]
	public float                    damage                  ;
	public ParticleSystem           smokeParticles          ;
	[NonSerialized]
	public float                    survivalTime            ;

	//touch control input
	public static float             evtenoGas                 ;
	public static float             evtenoBrake               ;
	public static bool              evtenoEbrake              ;
	public static float             evtenoSteering            ;
	/// <summary>
	/// Time that evtenoEbrake has been true. Update clears the flag once this reaches 0.5 seconds.
	/// </summary>
	public static float             evtenoBrakeTimer          ;
	public static bool              evtenoBoost               ;

	//added for debugging flip
	public float                    flipTimer               ;
	public static bool              mobile                  = false;
    //added for photon
    public PhotonTransformView      photonTransform         ;

    //added idle timer
    private float                   idleTimer               ;
    /// <summary>
    /// Seconds without input during a multiplayer game before an idle warning is sent.
    /// </summary>
    private float                   idleTimeout = 50        ;

	//initial
	public bool                     ignition = true         ;
	/// <summary>
	/// Ignition wanted by the player. When canSink is set, Update copies it into ignition unless
	/// the vehicle has sunk.
	/// </summary>
	private bool                    wantsToBeOn = true      ;
	public bool                     susCenterOfMass = true  ;
	/// <summary>
	/// Limit for drive. Start divides it by gearLength.
	/// </summary>
	public float                    maxDrive = 60.0f        ;
	public float                    maxSteer = 30.0f        ;
	public float                    steerSpeed = 1.0f       ;
	[NonSerialized]
	public int                      gear = 1                ;
	public int                      maxGears = 6            ;
	public bool                     autoShift = true        ;
	/// <summary>
	/// Shift length in fixedDelta units; drive does not build up during it.
	/// </summary>
	public int                      shiftDelay = 20         ;
	public float                    gearLength = 1.0f       ;
	public float                    brake = 1.0f            ;
	[NonSerialized]
	public bool                     hasEngine = true        ;
	public bool                     stopFlip = true         ;
	public float                    downForceFactor = 1.0f  ;
	public float                    flipOverFactor = 1.0f   ;
	public bool                     avoidRollOver = true    ;
	public bool                     canCrash = true         ;
	public bool                     canBoost = true         ;
	/// <summary>
	/// Boost meter in 0..1. tempBoost is a second meter used by types 1 and 3.
	/// </summary>
	public float                    boost = 1.0f            ;
	[NonSerialized]
	public float                    tempBoost = 1.0f        ;
	public float                    boostBurnRate = 1.0f    ;
	public float                    boostFillRate = 1.0f    ;
	public float                    boostPower = 0.3f       ;
	/// <summary>
	/// Extra downward acceleration while airborne and not touching anything.
	/// </summary>
	public float                    gravityFactor = 4.0f    ;
	/// <summary>
	/// Rises toward 2 in water and falls back to initialDensity outside it. Above 1.5 the ignition
	/// is held off.
	/// </summary>
	public float                    density = 1             ;
	private float                   initialDensity = 1      ;
	public bool                     canSink = true          ;
	public float                    sinkSpeed = 1.0f        ;
	[NonSerialized]
	public float                    volumeFactor = 1.0f     ;
	public float                    minPitch = 0.5f         ;
	public float                    maxPitch = 1.5f         ;
	public Vector3                  engineDirection = Vector3.forward;
	public float                    boostFlameScaleFactor = 0.65f;
	public bool                     axisAssist = true       ;
	public bool                     debugTeleport = true    ;
	public bool                     resetRotation = true    ;
	public float                    fuel = 1.0f             ;
	/// <summary>
	/// Seconds the vehicle must stay tipped over and still before it is set upright.
	/// </summary>
	public float                   flipTimerMax = 2.0f     ;
	/// <summary>
	/// While true, air score is thrown away. The first landing clears it, so an initial drop earns
	/// nothing.
	/// </summary>
	public bool                     startDrop = true        ;

    /// <summary>
    /// Initializes the vehicle. Later steps depend on earlier ones: the wheel arrays feed the
    /// suspension and radius averages, and maxSpeed is computed before maxDrive is divided by
    /// gearLength.
    /// </summary>
    void Start()
	{
        idleTimer = 0;
		// Creates the crabby and norm helpers as children at the body origin, so they move with
		// the body and only their rotation is driven later.
		tempCrab = new GameObject();
		crabby = tempCrab.transform;
		crabby.parent = transform;
		crabby.localPosition = Vector3.zero;
		crabby.localRotation = Quaternion.identity;

		tempNorm = new GameObject();
		norm = tempNorm.transform;
		norm.parent = transform;
		norm.localPosition = Vector3.zero;
		norm.localRotation = Quaternion.identity;

		// A single material instance shared by all friction colliders, so changing it in
		// FixedUpdate affects them all at once.
		fricMat = new PhysicMaterial();

        // Sets the static mobile flag for every vehicle, so input comes from the evteno statics
        // and the keyboard or gamepad branches are skipped.
        mobile = true;
        Debug.Log("Android");
        startDrop = true;
        flipTimerMax = 2.0f;

        // GetInt returns 0 for a missing key, so sound stays off unless AudioLevel has been saved
        // as nonzero.
        if (PlayerPrefs.GetInt("AudioLevel") == 0)
        {
            engine.gameObject.SetActive(false);
            engineIdle.gameObject.SetActive(false);
            engineOpen.gameObject.SetActive(false);
            engineIdleOpen.gameObject.SetActive(false);
            boostSnd.gameObject.SetActive(false);
            boostStartSource.gameObject.SetActive(false);
            hitSource.gameObject.SetActive(false);
            spinWhoosh.gameObject.SetActive(false);
        }

        wheelCols = new WheelCollider[wheels.Length];
		wheelColScripts = new CarWheelColScript[wheels.Length];
		wheelScripts = new CarWheelScript[wheels.Length];
		for (int i = 0; i < wheels.Length; i++) {
			wheelCols[i] = wheels[i].GetComponent<WheelCollider>();
			wheelColScripts[i] = wheels[i].GetComponent<CarWheelColScript>();
			wheelScripts[i] = wheelColScripts[i].visualWheel.GetComponent<CarWheelScript>();
		}
		wantsToBeOn = ignition;
		// The cap of 3 matches the steadying drag used in the air, so restoring it never raises
		// drag above that.
		initialAngularDrag = Mathf.Min (3.0f, rigidbody.angularDrag);

		if (ControlScript.cam) {
			camFollow = ControlScript.cam;
		}

		// Example: maxDrive 60, maxGears 6, gearLength 1 gives 60*0.1 = 6, times 0.6 = 3.6, times
		// 20 = 72.
		maxSpeed = maxDrive * 0.1f * (maxGears * 0.1f) * 20.0f * gearLength;

		if (forceMaxSpeed > 0) {
			maxSpeed = forceMaxSpeed;
		}

		// Clamped to at most 1.5, so the density it decays back to can never exceed the sinking
		// threshold.
		initialDensity = Mathf.Clamp (density, 0, 1.5f);
		tempMaxSpeed = maxSpeed;

		// Runs after maxSpeed is computed, so longer gearing raises top speed but lowers the drive
		// cap. With gearLength 2, the example above gives maxSpeed 144 and maxDrive 30.
		maxDrive /= gearLength;

		// Boosting needs all four engine sources plus both boost sources; otherwise it is turned
		// off and boostPower is set to zero.
		hasEngine = engine && engineIdle && engineOpen && engineIdleOpen;
		if (!boostStartSource || !boostSnd || !hasEngine) {
			canBoost = false;
			boostPower = 0.0f;
		}

		// Two wheels side by side (an axle), as opposed to two in line like a bike.
		if (wheels.Length == 2) {
			if (Mathf.Abs (transform.InverseTransformPoint (wheels[0].parent.position).x - transform.InverseTransformPoint (wheels[1].parent.position).x) > 0.1f) {
				singleAxle = true;
			}
		}

		// Running pairwise average: distances a, b, c give ((a + b)/2 + c)/2. The negated result
		// lowers the centre of mass by that much plus centerOfMassOffset.
		if (susCenterOfMass) {
			Vector3 tempVec = startCenterOfMass;
			for (int i = 0; i < wheels.Length; i++) {
				susMax = Mathf.Max (susMax, wheelCols[i].suspensionDistance);
				if (i == 0) {
					tempVec.y = wheelCols[i].suspensionDistance;
				} else {
					tempVec.y = (tempVec.y + wheelCols[i].suspensionDistance) * 0.5f;
				}
			}
			averageSusDistance = tempVec.y;
			tempVec.y *= -1.0f;
			groundedCenterOfMass = tempVec;
			groundedCenterOfMass.y -= centerOfMassOffset;
		}

		foreach(Collider col in frictionColliders)
		{
			col.material = fricMat;
		}

		// Same running average for the radii. A wheel facing against the body's forward is marked
		// invert, so its torque and rpm signs are flipped later.
		for (int i = 0; i < wheels.Length; i++) {
			if (i == 0) {
				averageWheelRadius = wheelCols[i].radius;
			} else {
				averageWheelRadius = (averageWheelRadius + wheelCols[i].radius) * 0.5f;
			}
			if (Vector3.Dot (wheels[i].forward, transform.forward) < 0) {
				wheelColScripts[i].invert = true;
			}
		}
		RecalculateDriveFactor ();

		// Stores the grounded projector setup, which Update restores whenever the vehicle is
		// recently grounded and upright.
		if (shadow) {
			initialShadowPos = shadow.transform.localPosition;
			groundedShadowNearClip = shadow.nearClipPlane;
			groundedShadowFarClip = shadow.farClipPlane;
			initialShadowAspect = shadow.aspectRatio;
		}

		// ControlScript.boostMaterials must have an entry at this boostType index.
		foreach (ParticleSystem flameEm in boostFlames) {
			flameEm.renderer.material = ControlScript.boostMaterials[boostType];
		}

		// Type 3 starts with both meters empty; they fill only by drifting.
		if (boostType == 3) {
			boost = 0;
			tempBoost = 0;
		}

		initialBoostPower = boostPower;

		// Turns off doppler when the camera follows this vehicle, so its own sounds do not shift
		// in pitch.
		if (camFollow) {
			camScript = camFollow.GetComponent<CameraScript>();
			if (camScript.target == transform) {
				SetDoppler (0.0f);
			}
		}

        Debug.Log("Tag: " + gameObject.tag + " - Multiplayer: " + ControlScript.Instance.multiPlayer);

        //added for photon

        if(gameObject.tag != "PlayerCar" && ControlScript.Instance.multiPlayer)
        {
            this.gameObject.rigidbody.drag = 1.0f;
            this.gameObject.rigidbody.useGravity = false;
            this.gameObject.transform.Find("PhotonToggle").gameObject.SetActive(false);
            this.gameObject.transform.Find("PhotonCollider").gameObject.SetActive(true);
            this.enabled = false;
        }
        
        // The local multiplayer vehicle gets base stats chosen by its instance name. For an
        // unknown name, maxDrive and forceMaxSpeed keep their earlier values and vehicleName stays
        // empty for the upgrade lookups.
        if (gameObject.tag == "PlayerCar" && ControlScript.Instance.multiPlayer )
        {
            // added for multi player  customization
			photonTransform = GetComponent<PhotonTransformView>();

			int	accLevel = 0;
			int	topSpeedLevel = 0;
			int	brakesLevel = 0;
			int	handlingLevel = 0;

			string vehicleName = string.Empty;

			if (this.name == "playerCar(Clone)")
			{
				maxDrive = 60;
				forceMaxSpeed = 70;
                vehicleName = "RWDCar";
			}
			else if (this.name == "PhotonBike(Clone)")
			{
				maxDrive = 70;
				forceMaxSpeed = 75;
				vehicleName = "Bike";
			}
			else if (this.name == "PhotonMonoBike(Clone)")
			{
				maxDrive = 62;
				forceMaxSpeed = 55;
				vehicleName = "MonoBike";
			}
			else if (this.name == "PhotonLimo(Clone)")
			{
				maxDrive = 55;
				forceMaxSpeed = 67;
				vehicleName = "Limo";
			}
            else if (this.name == "PhotonMini(Clone)")
            {
                maxDrive = 65;
                forceMaxSpeed = 65;
                vehicleName = "Mini";
            }
            else if (this.name == "PhotonMonsterTruck(Clone)")
			{
				maxDrive = 62;
				forceMaxSpeed = 60;
				vehicleName = "MonsterTruck";
			}
            else if (this.name == "PhotonTank(Clone)")
            {
            	maxDrive = 60;
            	forceMaxSpeed = 57;
            	vehicleName = "Tank";
            }
            else if (this.name == "Photon3Wheeler(Clone)")
            {
            	maxDrive = 60;
            	forceMaxSpeed = 65;
            	vehicleName = "3Wheeler";
            }
            else if (this.name == "PhotonRacer(Clone)")
            {
            	maxDrive = 85;
                forceMaxSpeed = 80;
                vehicleName = "Racer";
            }
            else if (this.name == "PhotonMuscleCar(Clone)")
            {
            	maxDrive = 62;
            	forceMaxSpeed = 72;
                vehicleName = "MuscleCar";
            }
            else if (this.name == "PhotonSportsCar(Clone)")
            {
            	maxDrive = 67;
            	forceMaxSpeed = 77;
                vehicleName = "SportsCar";
            }
            else if (this.name == "PhotonLiteBike(Clone)")
            {
            	maxDrive = 67;
            	forceMaxSpeed = 77;
            	vehicleName = "LiteBike";
            }
            else if (this.name == "PhotonHotrod(Clone)")
            {
            	maxDrive = 67;
            	forceMaxSpeed = 77;
                vehicleName = "Hotrod";
            }
			else if (this.name == "PhotonBus(Clone)")
            {
            	maxDrive = 60;
            	forceMaxSpeed = 67;
                vehicleName = "Bus";
            }
			else if (this.name == "PhotonPumpkinKart(Clone)")
			{
				maxDrive = 70;
				forceMaxSpeed = 72;
				vehicleName = "PumpkinKart";
			}
			else if (this.name == "PhotonHoverboard(Clone)")
			{
				maxDrive = 80;
				forceMaxSpeed = 68;
				vehicleName = "Hoverboard";
			}

			// Each upgrade level above 1 adds a fixed step. For example, acceleration level 4 runs
			// the loop three times and adds 6 to maxDrive; level 1 or below adds nothing.
			accLevel = OnlineVehicleManager.Instance.GetUpgradeLevel(vehicleName, "Acceleration");
			topSpeedLevel = OnlineVehicleManager.Instance.GetUpgradeLevel(vehicleName, "TopSpeed");
			brakesLevel = OnlineVehicleManager.Instance.GetUpgradeLevel(vehicleName, "Brakes");
			handlingLevel = OnlineVehicleManager.Instance.GetUpgradeLevel(vehicleName, "Handling");

			for (int i = 0; i < (accLevel - 1); i++)
            {
                maxDrive += 2.0f;
            }

			for (int i = 0; i < (topSpeedLevel - 1); i++)
            {
				forceMaxSpeed += 2.0f;
            }

			for (int i = 0; i < (brakesLevel - 1); i++)
            {
				brake += 0.2f;
            }

			for (int i = 0; i < (handlingLevel - 1); i++)
            {
				maxSteer += 1.0f;
            }

			// The stats assigned above replace the earlier values, so top speed is taken from
			// forceMaxSpeed again and maxDrive is divided by gearLength again.
			maxSpeed = forceMaxSpeed;
			tempMaxSpeed = maxSpeed;
			maxDrive /= gearLength;
		}
	}

	/// <summary>
	/// The touch callbacks below only set the shared static inputs; Update and FixedUpdate read
	/// them while mobile is set.
	/// </summary>
	public void GasPedalOn()
	{
		VehicleParent.evtenoGas = 1.0f;
	}
	
	public void GasPedalOff()
	{
		VehicleParent.evtenoGas = 0;
	}
	
	/// <summary>
	/// Sets gas to -1 as well, because with autoShift a negative accelInput is what brakes and then
	/// reverses. It also raises the ebrake, which Update clears on its own after 0.5 seconds.
	/// </summary>
	public void BrakePedalOn()
	{
		VehicleParent.evtenoBrake = -1.0f;
		VehicleParent.evtenoGas = -1.0f;
		VehicleParent.evtenoEbrake = true;
	}
	
	/// <summary>
	/// Leaves evtenoEbrake alone; it clears on its timer.
	/// </summary>
	public void BrakePedalOff()
	{
		VehicleParent.evtenoBrake = 0;
		VehicleParent.evtenoGas = 0;
	}
	
	public void LeftOn()
	{
		VehicleParent.evtenoSteering = -1.0f;
	}
	
	/// <summary>
	/// Zeroes steering even if the opposite side is still held.
	/// </summary>
	public void LeftOff()
	{
		VehicleParent.evtenoSteering = 0;
	}
	
	public void RightOn()
	{
		VehicleParent.evtenoSteering = 1.0f;
	}
	
	public void RightOff()
	{
		VehicleParent.evtenoSteering = 0;
	}
	
	/// <summary>
	/// Boosting also presses the gas. Releasing boost zeroes the gas even if the gas pedal is still
	/// down.
	/// </summary>
	public void BoostOn()
	{
		VehicleParent.evtenoBoost = true;
		VehicleParent.evtenoGas = 1.0f;
	}
	
	public void BoostOff()
	{
		VehicleParent.evtenoBoost = false;
		VehicleParent.evtenoGas = 0;
	}

    /// <summary>
    /// Physics step. It runs in this order: read inputs, cache derived values, apply timers and
    /// shifts, add air-control and balance torques, rebuild the grounded flags, set each wheel's
    /// torque, steering and friction, then add the steering, drift and gravity helpers.
    /// </summary>
    void FixedUpdate ()
    {
        // AI code writes the button states. Here only one-step press and release edges are derived
        // by comparing with the previous step.
        if (ai)
        {
            ebrakeButtonDown = ebrakeButton && !ebrakePrev;
            boostButtonDown = boostButton && !boostButtonPrev;
            boostButtonUp = !boostButton && boostButtonPrev;
            boostButtonPrev = boostButton;
            ebrakePrev = ebrakeButton;
        }
        else
        {
            if (!mobile)
			{
                accelInput      = Input.GetAxis(ControlScript.accelAxisStatic);
				gasInput        = Input.GetAxis(ControlScript.gasAxisStatic);
				brakeInput      = Input.GetAxis(ControlScript.brakeAxisStatic);

				// Axis assist: when grounded and neither axis button is held, each axis is
				// multiplied by 1 plus the size of the other. For example, steer 0.7 with flip 0.7
				// gives 0.7 * 1.7 = 1.19.
				if (!Input.GetButton(ControlScript.steerAxisStatic) && !Input.GetButton(ControlScript.flipAxisStatic) && axisAssist && oneGrounded) {
					steerInput = Input.GetAxis(ControlScript.steerAxisStatic) * (1.0f + Mathf.Abs (Input.GetAxis (ControlScript.flipAxisStatic)));
					verticalInput = Input.GetAxis(ControlScript.flipAxisStatic) * (1.0f + Mathf.Abs (Input.GetAxis (ControlScript.steerAxisStatic)));
				} else {
					steerInput = Input.GetAxis(ControlScript.steerAxisStatic);
					verticalInput = Input.GetAxis(ControlScript.flipAxisStatic);
				}

				boostButton       = Input.GetButton(ControlScript.boostButtonStatic);
				boostButtonDown   = Input.GetButtonDown(ControlScript.boostButtonStatic);
				boostButtonUp     = Input.GetButtonUp(ControlScript.boostButtonStatic);

				ebrakeInput       = Input.GetAxis(ControlScript.ebrakeButtonStatic);
				ebrakeButton      = Input.GetButton(ControlScript.ebrakeButtonStatic);
				ebrakeButtonDown  = Input.GetButtonDown(ControlScript.ebrakeButtonStatic);
            }


            // Touch input replaces the axis values. Touch has no separate edge flags here.
            if (mobile && !ai)
            {
                accelInput      = VehicleParent.evtenoGas;
                brakeInput      = VehicleParent.evtenoBrake;
                steerInput      = VehicleParent.evtenoSteering;
                ebrakeButton    = VehicleParent.evtenoEbrake;
                boostButton     = VehicleParent.evtenoBoost;
            }
        }
        
		// Any nonzero input resets the idle timer that Update counts up.
		if (ControlScript.Instance.multiPlayer)
        {
            if (accelInput != 0)
            {
                idleTimer = 0;
            }
            else if (brakeInput != 0)
            {
                idleTimer = 0;
            }
            else if (steerInput != 0)
            {
                idleTimer = 0;
            }
            else if (ebrakeButton == true)
            {
                idleTimer = 0;
            }
            else if (boostButton == true)
            {
                idleTimer = 0;
            }
        }

        velMag = rigidbody.velocity.magnitude;
		angVel = transform.InverseTransformDirection(rigidbody.angularVelocity);
		accelConstant = autoShift ? accelInput : gasInput;
		brakeConstant = autoShift ? accelInput : -brakeInput;
		// Example: tempMaxSpeed 70, boostPower 0.3, boostType 2 while boosting adds 70*0.3*0.1*2 =
		// 4.2; damage 0.2 subtracts 70*0.2*0.5 = 7, giving 67.2.
		maxSpeed = tempMaxSpeed + (boosting ? tempMaxSpeed * boostPower * 0.1f * (boostType == 2 ? 2 : 1) : 0) - ((tempMaxSpeed * damage) * 0.5f);
		fixedDelta = ControlScript.fixedDelta;
		normalDot = Vector3.Dot(normalAverage, Vector3.up);
		upDot = Vector3.Dot(transform.up, Vector3.up);
		rightDot = Vector3.Dot(transform.right, Vector3.up);
		forwardDot = Vector3.Dot(transform.forward, Vector3.up);
		spawnTime += fixedDelta;
		if (!ignition) {
			accelConstant = 0.0f;
		}

		// When grounded and norm still faces roughly forward, norm's up is set to the ground
		// normal and its forward keeps the body's heading. Otherwise it snaps back to the body
		// rotation.
		if (oneGrounded && Vector3.Dot(norm.forward, transform.forward) > 0.5f) {
			norm.rotation = Quaternion.LookRotation(new Vector3(transform.forward.x, (Quaternion.AngleAxis(90.0f, norm.right) * normalAverage).y, transform.forward.z), normalAverage);
		} else {
			norm.rotation = transform.rotation;
		}

		// Crab steering needs at least three wheels or a side-by-side pair.
		if (wheels.Length < 3 && !singleAxle) {
			crabSteer = false;
		}

		ebrakeTimer = Mathf.Max(0, ebrakeTimer - fixedDelta);
		
		groundedTimer += fixedDelta;
		colTime = Mathf.Max(0, colTime - fixedDelta);

		if (shifting) {
			shiftTimer -= fixedDelta;
		}

		// Near standstill the ebrake hold ends at once, so stopping does not leave the ebrake
		// wheels locked.
		if (Mathf.Abs(forwardSpeed) < 1) {
			ebrakeTimer = 0.0f;
		}
		// Vehicles the camera does not follow are scaled by distance: 0.2 per unit, at least 0.3
		// and at most 1. For example, 2 units gives 0.4 and 5 or more gives 1.
		if (ControlScript.cam && ControlScript.camScript.target != transform && camFollow) {
			volumeFactor = Mathf.Min(1.0f, Mathf.Max (0.3f, Vector3.Distance(transform.position, camFollow.position) * 0.2f));
		}

		// Completes a pending shift. gear is clamped to -1..maxGears and 0 is skipped: gear 1
		// shifting down gives 0 and becomes -1, and gear -1 shifting up becomes 1.
		if (shiftTimer <= 0 && shifting) {
			gear = Mathf.Clamp(gear + shiftDir, -1, maxGears);
			gear = gear == 0 ? shiftDir : gear;
			shifting = false;
			shiftDir = 0;
			shiftTimer = 0;
		}

		// Body colliders slide almost freely while driving and grip more while crashing.
		if (crashing) {
			fricMat.dynamicFriction = 0.2f;
			fricMat.staticFriction = 0.3f;
		} else {
			fricMat.dynamicFriction = 0.01f;
			fricMat.staticFriction = 0.02f;
		}

		if (susCenterOfMass && oneGrounded && (wheels.Length > 2 || singleAxle || avoidRollOver)) {
			rigidbody.centerOfMass = groundedCenterOfMass;
		} else {
			rigidbody.centerOfMass = startCenterOfMass;
		}

		// Downforce applies to cars, or to two-wheelers with both wheels down and little vertical
		// input. It equals half the local forward speed times downForceFactor; 40 forward gives 20
		// with factor 1.
		if (oneGrounded && (wheels.Length > 2 || singleAxle || wheels.Length == 2 && allGrounded && Mathf.Abs(verticalInput) < 0.5f)) {
			downForce = Mathf.Abs(transform.InverseTransformDirection(rigidbody.velocity).z) * 0.5f * downForceFactor;
			rigidbody.AddRelativeForce(new Vector3(0, -downForce, 0), ForceMode.Acceleration);
			rigidbody.AddRelativeTorque(new Vector3(Mathf.Min (0, downForce) * transform.InverseTransformDirection(rigidbody.velocity).z, 0, 0), ForceMode.Acceleration);
		}

		if (ai) {
			horFlipAxis = 0;
			vertFlipAxis = 0;
			rollFlipAxis = 0;
		} else {
			horFlipAxis = steerInput;
			vertFlipAxis = verticalInput;
			rollFlipAxis = Input.GetAxis(ControlScript.rollAxisStatic);
		}

		// Player input gives 10 times the axis value while spin on that axis is under
		// maxFlipSpeed. Otherwise, while upright, not crashing, with stopFlip on and no dive, spin
		// is damped by |ω|^1.5 * 10; ω = 2 gives about 28.3, scaled by upDot. Zero input counts as
		// a different sign from any spin, so damping applies when there is no input.
		if (vertFlipAxis != 0 && Mathf.Abs(angVel.x) < maxFlipSpeed) {
			flip.x = vertFlipAxis * 10;
		} else if (upDot > 0.8f && Mathf.Abs (rightDot) < 0.5f && Math.Sign(vertFlipAxis) != Math.Sign(angVel.x) && !crashing && stopFlip && diveFactor == 0) {
			flip.x = (-Mathf.Sign(angVel.x) * Mathf.Pow(Mathf.Abs(angVel.x), 1.5f) * 10) * upDot;
        }
        else
        {
            flip.x = 0;
        }
        
        // Yaw damping also needs a horizontal speed over 5 (squared over 25) with the nose within
        // a dot of 0.9 of the travel direction.
        if (horFlipAxis != 0 && Mathf.Abs(angVel.y) < maxFlipSpeed) {
			flip.y = horFlipAxis * 10;
		} else if (Vector3.Dot(transform.forward, new Vector3(rigidbody.velocity.x, 0, rigidbody.velocity.z).normalized) > 0.9f && Mathf.Abs(upDot) > 0.5f && new Vector3(rigidbody.velocity.x, 0, rigidbody.velocity.z).sqrMagnitude > 25 && Math.Sign(horFlipAxis) != Math.Sign(angVel.y) && !crashing && stopFlip && diveFactor == 0) {
			flip.y = (-Mathf.Sign(angVel.y) * Mathf.Pow(Mathf.Abs(angVel.y), 1.5f) * 10) * Vector3.Dot(new Vector3(transform.forward.x, 0, transform.forward.z).normalized, new Vector3(rigidbody.velocity.x, 0, rigidbody.velocity.z).normalized);
		} else {
			flip.y = 0;
		}

		if (rollFlipAxis != 0 && Mathf.Abs(angVel.z) < maxFlipSpeed) {
			flip.z = rollFlipAxis * 10;
		} else if (upDot > 0.8f && Mathf.Abs(forwardDot) < 0.7f && Mathf.Abs (rightDot) < 0.5f && Math.Sign(rollFlipAxis) != Math.Sign(angVel.z) && !crashing && stopFlip && diveFactor == 0) {
			flip.z = (-Mathf.Sign(angVel.z) * Mathf.Pow(Mathf.Abs (angVel.z), 1.5f) * 10) * upDot;
		} else {
			flip.z = 0;
		}

		// On the ground with avoidRollOver, air control is cleared. One- and two-wheel vehicles
		// instead get balance forces toward targetLean.
		if (oneGrounded && avoidRollOver) {
			flip = Vector3.zero;

			if (wheels.Length < 3 && !singleAxle) {
				// Presses the vehicle into the ground along the normal, harder with speed: at
				// least 10, or |forwardSpeed|, times 0.5 * fixedDelta.
				rigidbody.AddForce(normalAverage * (-Mathf.Max(10, Mathf.Abs(forwardSpeed)) * 0.5f * fixedDelta), ForceMode.Acceleration);
				if (wheels.Length == 2) {
					// Two-wheeler balance, as a velocity change. Roll is pushed toward
					// targetLean's sideways offset against the current roll rate, limited to
					// max(1, velMag * 0.05). The pitch part is capped at 0.1 and signed by
					// targetLean's forward offset. The whole torque is doubled.
					rigidbody.AddRelativeTorque(new Vector3(Mathf.Min(0.1f, Mathf.Abs((transform.InverseTransformDirection(targetLean) - Vector3.up).z * (Math.Sign(Mathf.Abs(verticalInput - angVel.x) * Mathf.Max(0.1f, Mathf.Abs (verticalInput))) * Mathf.Min(1, Mathf.Abs(Mathf.Abs(verticalInput - angVel.x) * Mathf.Max(0.1f, Mathf.Abs (verticalInput))))))) * Math.Sign((transform.InverseTransformDirection(targetLean) - Vector3.up).z * (Math.Sign(Mathf.Abs(verticalInput - angVel.x) * Mathf.Max(0.1f, Mathf.Abs (verticalInput))) * Mathf.Min(1, Mathf.Abs(Mathf.Abs(verticalInput - angVel.x) * Mathf.Max(0.1f, Mathf.Abs (verticalInput)))))), 0, 0.5f * Mathf.Min (Mathf.Max (1, velMag * 0.05f), Mathf.Abs ((Vector3.up - transform.InverseTransformDirection(targetLean) * 10).x - angVel.z)) * Math.Sign((Vector3.up - transform.InverseTransformDirection(targetLean) * 10).x - angVel.z)) * 2, ForceMode.VelocityChange);
                }
                else
                {
					// One-wheeler yaw. With no steering, or when spinning faster than 5, turnVar
					// damps the yaw rate. Otherwise steering is scaled down by speed: maxSpeed 70
					// at forwardSpeed 20 gives 70*0.1/20*0.01*10 = 0.035 per unit of steer and
					// steerSpeed.
					if (steerInput == 0 || Mathf.Abs (angVel.y) > 5) {
						turnVar = -angVel.y * 0.05f * steerSpeed;
					} else {
						turnVar = steerInput * Mathf.Abs(maxSpeed * 0.1f / Mathf.Max(1, Mathf.Abs (forwardSpeed)) * 0.01f) * 10 * steerSpeed;	
					}
					// Pitch and roll errors toward targetLean are each limited to min(3, max(1,
					// velMag*0.1)), and yaw uses turnVar. The whole torque is doubled and applied
					// as a velocity change.
					rigidbody.AddRelativeTorque(new Vector3 (Mathf.Min (new float[] {3, Mathf.Max (1, velMag * 0.1f), Mathf.Abs ((Vector3.up + transform.InverseTransformDirection(targetLean) * 10).z - angVel.x)}) * Math.Sign((Vector3.up + transform.InverseTransformDirection(targetLean) * 10).z - angVel.x) * Mathf.Min (1, Vector3.Angle(transform.up, targetLean)) * 0.5f, turnVar * 2 * (steerInput != 0 ? Mathf.Abs(steerInput) : 1), Mathf.Min (new float[] {3, Mathf.Max (1, velMag * 0.1f), Mathf.Abs((Vector3.up - transform.InverseTransformDirection(targetLean) * 10).x - angVel.z)}) * Math.Sign((Vector3.up - transform.InverseTransformDirection(targetLean) * 10).x - angVel.z) * Mathf.Min(1, Vector3.Angle(transform.up, targetLean)) * 0.2f) * 2, ForceMode.VelocityChange);
				}

                // bikeTurn ramps toward 1 slowly while steering and decays even more slowly
                // without steering; it scales the lean-steer force below.
                if (steerInput != 0)
                {
					bikeTurn = Mathf.Lerp (bikeTurn, 1, 0.01f * fixedDelta);
                } else {
                    bikeTurn = Mathf.Lerp(bikeTurn, 0, 0.001f * fixedDelta);
                }

				// Two-wheeler moving forward without sliding: a forward push on throttle or above
				// 30, and a sideways force at the first wheel that grows with lean angle and with
				// speed up to 70.
				if (forwardSpeed > 0 && Mathf.Abs (sideSpeed) < 1 && wheels.Length == 2) {
					if (Mathf.Abs (accelConstant) > 0 || forwardSpeed > 30) {
						rigidbody.AddForce (norm.forward + norm.right * (steer * 0.2f) * Mathf.Abs (forwardSpeed) * fixedDelta, ForceMode.Acceleration);
					}
					rigidbody.AddForceAtPosition(bikeTurn * (norm.right * steerInput * Vector3.Angle(transform.up, normalAverage) * 0.5f * Mathf.Min(1, Mathf.Abs (forwardSpeed) / 70.0f)) * fixedDelta, wheels[0].position, ForceMode.Acceleration);
				}

				// With both wheels down and no slide, yaw about the ground normal comes from
				// steering and side slip and is capped at 0.5 before scaling.
				if (allGrounded && Mathf.Abs (sideSpeed) < 1 && wheels.Length == 2) {
					rigidbody.AddTorque (normalAverage * Mathf.Min (0.5f, Mathf.Abs(steerInput * Mathf.Min (0.7f, Mathf.Abs (forwardSpeed * 0.005f / 0.2f)) + Mathf.Min (10, Mathf.Abs(sideSpeed)) * 0.1f * -Mathf.Sign(sideSpeed))) * Mathf.Sign(steerInput) * Mathf.Sign(forwardSpeed) * 10 * fixedDelta, ForceMode.Acceleration);
				}
			}
		} else {
			// Airborne, or without roll-over avoidance, the flip torque is applied and the
			// one-wheeler yaw term is reset.
			rigidbody.AddRelativeTorque(flip, ForceMode.Acceleration);
			turnVar = 0;
		}

		// Raises angular drag to 3 in a slow, upright, dry, non-crashing flight, which also lets
		// camRoll clear below.
		if (!oneGrounded && rigidbody.angularVelocity.sqrMagnitude < 1 && Vector3.Dot(Vector3.up, transform.up) > 0.8f && !inWater && !crashing) {
			rigidbody.angularDrag = 3.0f;
		} else {
			rigidbody.angularDrag = initialAngularDrag;
		}

		// Righting help: a car lying on its side (right axis within a dot of 0.9 of up), barely
		// moving and touching something, gets a roll torque back toward upright, scaled by
		// flipOverFactor.
		if ((wheels.Length > 2 || singleAxle) && Mathf.Abs(Vector3.Dot(transform.right, -Physics.gravity)) > 0.9f && rigidbody.velocity.sqrMagnitude < 20 && colliding) {
			rigidbody.AddRelativeTorque (new Vector3 (0, 0, Mathf.Max(Vector3.Dot(transform.right, -Physics.gravity), Vector3.Dot(-transform.right, -Physics.gravity)) * -Mathf.Sign(Vector3.Dot(transform.right, -Physics.gravity))* 0.5f) * flipOverFactor * fixedDelta, ForceMode.Acceleration);
		}

		// The latch starts only with the ebrake held while near rest relative to the ground, with
		// no throttle, on a surface. It then holds without the ebrake for as long as those
		// conditions stay true. normalDot here still comes from the previous step's ground normal.
		if ((rigidbody.velocity - otherVelocity).sqrMagnitude < 1 && accelConstant == 0 && ((!stopBrake && ebrakeButton) || stopBrake) && Mathf.Abs(normalDot) > 0.01f) {
			stopBrake = true;
		} else {
			stopBrake = false;
		}

		// Records whether the previous step ended airborne, before the flags are rebuilt below.
		if (!oneGrounded) {
			inAirPrev = true;
		} else {
			inAirPrev = false;
		}

		// Flags start optimistic or pessimistic and are corrected wheel by wheel. Any grounded
		// wheel also zeroes groundedTimer and ends a crash.
		allGrounded = true;
		allDrivenGrounded = true;
		oneDrivenGrounded = false;
		oneGrounded = false;
		onlyOneGrounded = false;
		oneEBrakeGrounded = false;
		steerGrounded = false;
		allWheelsPopped = true;

		for (int i = 0; i < wheels.Length; i++) {
			CarWheelColScript colScript = wheelColScripts[i];
			WheelCollider wheelCol = wheelCols[i];
			if (!wheelScripts[i].popped) {
				allWheelsPopped = false;
			}
			if (!wheelCol.isGrounded) {
				allGrounded = false;
				if (colScript.driven) {
					allDrivenGrounded = false;
				}
			} else {
				if (!oneGrounded) {
					onlyOneGrounded = true;
				} else {
					onlyOneGrounded = false;
				}
				if (colScript.driven) {
					oneDrivenGrounded = true;
				}
				oneGrounded = true;
				groundedTimer = 0;
				crashing = false;
				if (colScript.ebrake) {
					oneEBrakeGrounded = true;
				}
				if (colScript.steered) {
					steerGrounded = true;
				}
			}
		}
		// When every wheel is popped, the tyre achievement timer is started once.
		if (allWheelsPopped && !AchievementTriggerManager.Instance.TyreTimerActive)
		{
			AchievementTriggerManager.Instance.TyreTimerActive = true;
			AchievementTriggerManager.Instance.TyreTimer = 0.0f;
		}
		if (gameObject.tag == "PlayerCar" && name == "PhotonBus(Clone)")
		{
			// 2.23694 converts metres per second to miles per hour, so reaching 50 starts the bus
			// timer, and falling below that after it has started marks it failed.
			if (velMag * 2.23694f >= 50) AchievementTriggerManager.Instance.BusTimerActive = true;
			else if (AchievementTriggerManager.Instance.BusTimerActive) AchievementTriggerManager.Instance.BusTimerFailed = true;
		}

		// Resets the values that the next loop collects from each wheel's ground hit.
		balanceGrounded = false;
		normalAverage = Vector3.zero;
		Vector3 tempPrev = new Vector3(0, 0, 0);
		float fric = 1;
		otherVelocity = Vector3.zero;

		if (oneGrounded) {
			camRoll = true;
		} else if (rigidbody.angularDrag >= 3) {
			camRoll = false;
		}

		for (int i = 0; i < wheels.Length; i++) {
			CarWheelColScript colScript = wheelColScripts[i];
			WheelCollider wheelCol = wheelCols[i];
			// Crab steering turns all wheels the same way, so the per-wheel inverse steering is
			// disabled.
			colScript.inverseSteer = (crabSteer ? false : colScript.initialInverseSteer);

			WheelHit hit;
			// Friction factor from the surface hit by this wheel: terrain or collider dynamic
			// friction doubled, or the mean grip of a wheel being driven on. fric is not reset
			// between wheels, so a wheel with no hit reuses the previous wheel's value.
			if (wheelCol.GetGroundHit(out hit)) {
				if(hit.collider.tag != "Roll Camera")
				{
					camRoll = false;
				}

				if (hit.collider.GetType() == typeof(TerrainCollider)) {
					if (hit.collider.GetComponent<Terrain>().terrainData.physicMaterial) {
						fric = hit.collider.GetComponent<Terrain>().terrainData.physicMaterial.dynamicFriction * 2.0f;
					} else {
						fric = 1;
					}
				} else if (hit.collider.GetType() == typeof(WheelCollider)) {
					fric = (hit.collider.GetComponent<CarWheelColScript>().grip + hit.collider.GetComponent<CarWheelColScript>().sideGrip) * 0.5f;
				} else {
					fric = hit.collider.material.dynamicFriction * 2;
				}

				// Ground velocity under the wheels. The first wheel sets it. Each later wheel
				// keeps the direction of the sum, with the mean of the old and new magnitudes:
				// (2,0,0) plus (0,0,4) gives the direction of (2,0,4) with length 3.
				if (hit.collider.rigidbody) {
					if (i == 0) {
						otherVelocity = hit.collider.rigidbody.GetRelativePointVelocity(hit.collider.transform.InverseTransformPoint (hit.point));
					} else {
						float prevMag = otherVelocity.magnitude;
						float curMag = hit.collider.rigidbody.GetRelativePointVelocity(hit.collider.transform.InverseTransformPoint (hit.point)).magnitude;
						otherVelocity += hit.collider.rigidbody.GetRelativePointVelocity(hit.collider.transform.InverseTransformPoint (hit.point));
						otherVelocity.Normalize ();
						otherVelocity = otherVelocity * ((prevMag + curMag)*0.5f);
					}
				}

				if (i == 0) {
					normalAverage = hit.normal;
					normalAverage.Normalize();
					tempPrev = normalAverage;
				} else {
					normalAverage = hit.normal + tempPrev;
					normalAverage.Normalize();
					tempPrev = normalAverage;
				}
			} else {
				// A wheel with no hit leaves a nonzero average unchanged, since the normalized
				// previous value is kept; a zero average stays zero.
				if (i == 0) {
					normalAverage = Vector3.zero;
					tempPrev = Vector3.zero;
				} else {
					normalAverage = (Vector3.zero) + tempPrev;
					normalAverage.Normalize();
					tempPrev = normalAverage;
				}
			}
			
			int invert = (colScript.invert ? -1 : 1);
			int inverseSteer = (colScript.inverseSteer ? -1 : 1);

			// Drive is cut above the speed cap. The sign expression is 0 for forward gears and 1
			// for reverse, so the cap is maxSpeed * |accelConstant| forward and 30% of that in
			// reverse; maxSpeed 70 at full input gives 21. A manual-gearbox car in reverse may
			// still drive while rolling forward. A single wheel uses maxSpeed without the reverse
			// cut.
			if (colScript.driven && ignition) {
				if ((Mathf.Abs(forwardSpeed) < (maxSpeed - ((maxSpeed) * Mathf.Abs (Math.Sign(Math.Sign (gear) - Mathf.Abs(Mathf.Min (1, Mathf.Abs (gear)))) * 0.7f))) * Mathf.Abs(accelConstant) || (gear == -1 && !autoShift && forwardSpeed > 0)) && wheels.Length > 1 || Mathf.Abs(forwardSpeed) < maxSpeed * Mathf.Abs (accelConstant) && wheels.Length == 1) {
					// Torque is scaled by 0.44/radius, so a 0.22 wheel gets twice the torque. When
					// only one wheel is grounded, the airborne driven wheels brake instead of
					// spinning freely.
					if (wheelCol.isGrounded || !onlyOneGrounded) {
						wheelCol.motorTorque = wheelTorque * invert * Mathf.Abs(accelConstant) * driveFactor * (0.44f / wheelCol.radius);
					} else {
						wheelCol.motorTorque = 0;
						// Idle brake is 10 * max(1, 10 - |speed|), scaled by radius: 100 at rest,
						// falling to 10 at speed 9 or more.
						wheelCol.brakeTorque = 10 * Mathf.Max(1, 10 - Mathf.Abs(forwardSpeed)) * (0.44f / wheelCol.radius);
					}
				} else {
					wheelCol.motorTorque = 0;
					wheelCol.brakeTorque = 10 * Mathf.Max(1, 10 - Mathf.Abs(forwardSpeed)) * (0.44f / wheelCol.radius);
				}
			} else {
				// Undriven wheels brake hard when the input opposes the current direction of
				// travel.
				if ((forwardSpeed < 0 && accelInput > 0 && autoShift) || (!autoShift && gasInput > 0 && Mathf.Sign(forwardSpeed) != Mathf.Sign(gear) && Mathf.Abs(forwardSpeed) > 0)) {
					wheelCol.brakeTorque = 70 * brake * (0.44f / wheelCol.radius);
				} else {
					wheelCol.brakeTorque = 10 * Mathf.Max(1, 10 - Mathf.Abs(forwardSpeed)) * (0.44f / wheelCol.radius);
				}
			}

			if (!ignition) {
				wheelCol.motorTorque = 0;
			}
			if (colScript.steered) {
				wheelCol.steerAngle = steer * inverseSteer;
			}

			// Service braking: the brake input opposes a wheel rolling forward, or the throttle
			// (or, without autoShift, the brake) opposes a wheel rolling backward. A lone-grounded
			// bike counts as either. An ebrake wheel being held by the ebrake is left alone. When
			// the case does not hold, brake torque is cleared for this step.
			if (((wheelCol.rpm * invert > 0 || (onlyOneGrounded && !allDrivenGrounded && wheels.Length == 2 && !singleAxle)) && brakeConstant < 0 || ((wheelCol.rpm * invert < 0 || (onlyOneGrounded && !allDrivenGrounded && wheels.Length == 2 && !singleAxle)) && ((accelConstant > 0 && autoShift) || (brakeConstant < 0 && !autoShift)))) && (!colScript.ebrake || (!ebrakeButtonDown && !(ebrakeTimer > 0))) || (!ignition && brakeConstant < 0)) {
				wheelCol.motorTorque = 0;
				wheelCol.brakeTorque = (Mathf.Abs(brakeConstant) * 70 * brake) + (Mathf.Max(0, 10 - forwardSpeed) * (0.44f / wheelCol.radius));
			} else {
				wheelCol.brakeTorque = 0;
			}

			// Ebrake wheels lock: on the ground with 0.5*(120 + 30*k)*(0.44/r), where k is 1 for
			// cars and for two-wheelers moving forward, so 75 at radius 0.44 or 60 for a reversing
			// two-wheeler; in the air with 10000. When no ebrake wheel is grounded, the other
			// wheels brake instead.
			if (ebrakeButton || ebrakeTimer > 0 || stopBrake) {
				if (ebrakeButton) {
					ebrakeTimer = 30;
				}
				if (colScript.ebrake) {
					wheelCol.motorTorque = 0;
					if (wheelCol.isGrounded) {
						wheelCol.brakeTorque = (120 + (30 * Mathf.Max((wheels.Length < 3 && !singleAxle) ? 0 : 1, Mathf.Clamp01(Mathf.Sign(forwardSpeed))))) * 0.5f * (0.44f / wheelCol.radius);
					} else {
						wheelCol.brakeTorque = 10000;
					}	
				} else {
					if (!oneEBrakeGrounded && wheels.Length > 1 && oneGrounded) {
						wheelCol.motorTorque = 0;
						wheelCol.brakeTorque = 70 * brake * (0.44f / wheelCol.radius);
					}
				}
			}

			WheelFrictionCurve tempWFC = wheelCol.sidewaysFriction;

			// A two-wheeler sliding sideways faster than 10 loses side grip, ramping back from 0
			// at 10 to full at 12. Two-wheelers also get twice the base side grip.
			float extSideComp = (wheels.Length == 2 && !singleAxle && Mathf.Abs (sideSpeed) > 10.0f) ? Mathf.Min(1, (Mathf.Abs(sideSpeed) - 10.0f) * 0.5f) : 1;
			float extSide = extSideComp * ((wheels.Length < 3 && !singleAxle) ? 2 : 1);
			bool ebrakeReleased = !colScript.ebrake || (!ebrakeButton && !(ebrakeTimer > 0));
			float sideFactor;
			// Side grip scale. Near rest (squared speed under 5) it is 1000/sqrMagnitude, floored
			// at 0.01, so 4 gives 250. With this wheel under ebrake, or a driven wheel launching
			// slowly in its input direction, it is reduced to 100/(velMag*0.5)*fixedDelta² so it
			// can slide or spin.
			if (rigidbody.velocity.sqrMagnitude < 5 || !ebrakeReleased || ((Mathf.Abs(forwardSpeed) < 13 * ((wheelTorque) / 70) * driveFactor * accelConstant) && accelConstant != 0 && colScript.driven && Mathf.Sign(autoShift ? accelInput : gasInput) == Mathf.Sign (forwardSpeed))) {
				if (rigidbody.velocity.sqrMagnitude < 5) {
					sideFactor = 1000 / Mathf.Max (0.01f, rigidbody.velocity.sqrMagnitude);
				} else if (!ebrakeReleased || ((Mathf.Abs(forwardSpeed) < 13 * ((wheelTorque) / 70) * driveFactor * (Mathf.Abs(accelConstant) > Mathf.Abs(steerInput) ? accelConstant : Mathf.Abs(steerInput) * Mathf.Sign(forwardSpeed))) && accelConstant != 0 && colScript.driven && Mathf.Sign(autoShift ? accelInput : gasInput) == Mathf.Sign (forwardSpeed))) {
					sideFactor = 100 / (velMag * 0.5f) * Mathf.Pow (fixedDelta, 2);
				} else {
					sideFactor = 0;
				}
			} else {
				// Normal driving: 1000, or 2000 for a lone unsteered wheel, times min(1,
				// max(0.005, 0.1/lateral speed)) times fixedDelta². A slide of 2 gives 0.05, so
				// grip falls as the slide grows, and holding the ebrake doubles that factor.
				// Steered wheels measure lateral speed along the steered direction.
				sideFactor = (colScript.steered ? 1000 : (wheels.Length > 1 ? 1000 : 2000))
					* Mathf.Min (1.0f, Mathf.Max(0.005f, 0.1f / ((colScript.steered ? Mathf.Abs ((transform.InverseTransformDirection(rigidbody.velocity.normalized + new Vector3(0, -Mathf.Abs (steer) * ((wheels.Length > 2 || singleAxle) && Mathf.Abs (sideSpeed) < 3.0f ? 1 : 0), 0).normalized) * velMag).x) : Mathf.Abs (sideSpeed)) * (ebrakeButton ? 0.5f : 1.0f))) * Mathf.Pow (fixedDelta, 2));
			}
			// Driven wheels under drive are scaled by 70/maxDrive, so a higher drive cap lowers
			// side grip proportionally.
			tempWFC.extremumValue = extSide * (colScript.driven && Mathf.Abs(drive) > 0 ? 70 / maxDrive : 1) * colScript.sideGrip * colScript.wideFric * (fric * sideFactor);
			wheelCol.sidewaysFriction = tempWFC;

			// Chooses the forward friction table with the same brake tests as above: ebrake active
			// gives 0, 1 or -1; otherwise braking gives 1 and driving gives 2.
			forFricConstant = ((ebrakeButton || ebrakeTimer > 0) ? (colScript.ebrake ? 0 : ((!oneEBrakeGrounded && wheels.Length > 1) ? 1 : -1)) : ((wheelCol.rpm * invert > 0 || (onlyOneGrounded && !allDrivenGrounded && wheels.Length == 2 && !singleAxle)) && brakeConstant < 0) || ((wheelCol.rpm * invert < 0 || (onlyOneGrounded && !allDrivenGrounded && wheels.Length == 2 && !singleAxle)) && ((accelConstant > 0 && autoShift) || (brakeConstant < 0 && !autoShift))) && (!colScript.ebrake || (!ebrakeButton && !(ebrakeTimer > 0))) ? 1 : 2);

			tempWFC = wheelCol.forwardFriction;
			// Base forward grip, at least 1. It rises at low speed when the nose points uphill in
			// the gear's direction, and for cars on a slope it is multiplied by 1 + (2 -
			// 2|normalDot|); about 1.59 on a 45° slope.
			float curFwd = Mathf.Max(1, Mathf.Max(0, forwardDot * Mathf.Sign(gear)) * (4 - Mathf.Abs(forwardSpeed)) * Mathf.Max(1, 2 * Mathf.Abs(1 / colScript.grip))) * (wheels.Length < 3 && !singleAxle ? 1 : 1 + (2 - 2 * Mathf.Abs (normalDot)));
			// Per table, the maximum, minimum and scale of the slip-based grip term. The -1 table
			// gives zero, so those wheels get no forward grip.
			float fwdMax = forFricConstant == 0 ? 6000 : (forFricConstant == 1 ? 2000 : (forFricConstant == 2 ? 3000 : 0));
			float fwdMin = forFricConstant == 0 ? 100 : (forFricConstant == 1 ? 1000 : (forFricConstant == 2 ? 1500 : 0));
			float fwdScale = forFricConstant == 0 ? 4000 : (forFricConstant == 1 ? 3000 : (forFricConstant == 2 ? 5000 : 0));
			// Slip term per table: brake torque against rpm (capped at 100), rpm against brake
			// torque, or rpm against motor torque.
			float fwdSlip = forFricConstant == 0 ? Mathf.Min (100, Mathf.Max(4 * Mathf.Abs (wheelCol.brakeTorque) / (Mathf.Abs (wheelCol.rpm) / 4), 1)) : (forFricConstant == 1 ? Mathf.Sqrt(Mathf.Abs(wheelCol.rpm) * 4) / Mathf.Max(Mathf.Abs (wheelCol.brakeTorque), 1) : (forFricConstant == 2 ? Mathf.Sqrt (Mathf.Abs (wheelCol.rpm) * (maxDrive/4)) / Mathf.Max(Mathf.Abs (wheelCol.motorTorque), 1) : 0));

			// In gears below 2 while driving, grip gains (maxDrive/(|wheelTorque*accel| + 5))².
			// With maxDrive 60 this is 1 at torque 55 but 16 at torque 10, which holds a gentle
			// launch.
			tempWFC.extremumValue = curFwd * (colScript.driven && Mathf.Abs(drive) > 0 ? 70 / maxDrive : 1) * (accelConstant != 0 && colScript.driven && gear < 2 ? Mathf.Pow(maxDrive / (Mathf.Abs(wheelTorque * accelConstant) + 5), 2) : 1) * colScript.grip * colScript.wideFric * (fric * Mathf.Min (fwdMax, Mathf.Max (fwdMin, fwdScale * fwdSlip)));
			wheelCol.forwardFriction = tempWFC;
			// Near rest, or while latched, side grip becomes 1000/sqrMagnitude, but only on a
			// surface (nonzero normalDot).
			if (rigidbody.velocity.sqrMagnitude < 5 || stopBrake) {
				if (Mathf.Abs(normalDot) > 0.01f) {
					tempWFC = wheelCol.sidewaysFriction;
					tempWFC.extremumValue = colScript.sideGrip * colScript.wideFric * fric * 
						(1000 / Mathf.Max (0.01f, rigidbody.velocity.sqrMagnitude));
					wheelCol.sidewaysFriction = tempWFC;
				}
			}
			// Very slow with no throttle, or braking while rolling forward, forward grip becomes
			// 10000/sqrMagnitude to hold the vehicle on slopes. stopBrake forces this regardless.
			if (rigidbody.velocity.sqrMagnitude < 1 && ((accelConstant == 0 || (brakeConstant < 0 && forwardSpeed > 0)) && Mathf.Abs(normalDot) > 0.01f) || stopBrake) {
				tempWFC = wheelCol.forwardFriction;
				tempWFC.extremumValue = colScript.grip * colScript.wideFric * fric * 
					(10000 / Mathf.Max (0.01f, rigidbody.velocity.sqrMagnitude));
				wheelCol.forwardFriction = tempWFC;
			}
		}

		if (normalAverage != Vector3.zero) {
			lastNormal = normalAverage;
		}

		// Drift steering: sliding sideways over 1 at over 5 forward, with throttle matching the
		// travel direction or a slide over 5, and steered wheels down. The target yaw is steer
		// times 3 if already yawing the steered way, otherwise max(8, 10|ω|), plus an ebrake term;
		// driftTorque eases toward it at clamp01(steerSpeed)*fixedDelta.
		if (Mathf.Abs(sideSpeed) > 1 && Mathf.Abs(forwardSpeed) > 5 && ((autoShift ? Math.Sign(accelConstant) : Math.Sign(accelConstant) * Math.Sign(gear)) == Math.Sign(forwardSpeed) || Mathf.Abs(sideSpeed) > 5) && steerGrounded && !crabSteer) {
			driftTorque = Mathf.Lerp (driftTorque, ((steerInput * ((forwardSpeed < 0 ? (autoShift ? Mathf.Sign(accelConstant) : Mathf.Sign(accelConstant) * -Mathf.Sign(gear)) : Mathf.Sign(forwardSpeed)) * (autoShift ? 1 : Mathf.Sign(forwardSpeed)))) * (Math.Sign(angVel.y) == Math.Sign(steerInput) * Mathf.Sign (forwardSpeed) ? 3 : Mathf.Max (8, Mathf.Abs(angVel.y) * 10)) + (Math.Sign(steerInput) * (ebrakeInput * Mathf.Sign(forwardSpeed) * steerSpeed) * 10)) * Mathf.Max(1, steerSpeed), Mathf.Clamp01(steerSpeed) * fixedDelta);
			rigidbody.AddRelativeTorque(new Vector3(0, driftTorque, 0) * fixedDelta, ForceMode.Acceleration);
		} else {
			driftTorque = Mathf.Lerp (driftTorque, 0, Mathf.Clamp01(steerSpeed) * fixedDelta);
		}

		// On the ground, spin faster than about 3.16 rad/s (squared over 10) is damped in
		// proportion to itself.
		if (rigidbody.angularVelocity.sqrMagnitude > 10 && oneGrounded) {
			rigidbody.AddTorque(-rigidbody.angularVelocity * 40 * fixedDelta, ForceMode.Acceleration);
		}

		if (oneGrounded && (wheels.Length > 2 || singleAxle) && Mathf.Abs(Vector3.Dot(transform.right, normalAverage)) > 0.1f && rigidbody.velocity.sqrMagnitude > 50 && balanceGrounded && avoidRollOver) {
				rigidbody.AddRelativeTorque(new Vector3 (0, 0, -Vector3.Dot(transform.right, normalAverage) * 2).normalized * 40 * fixedDelta, ForceMode.Acceleration);
		}

		// Yaw assist for cars gripping on any incline: the normalized vector is unit up unless the
		// ground is perfectly level, where it is zero.
		if (Mathf.Abs(sideSpeed) <= 1 && (wheels.Length > 2 || singleAxle) && rigidbody.velocity.sqrMagnitude > 2 && steerGrounded && !crabSteer) {
			rigidbody.AddRelativeTorque(new Vector3(0,1 - Mathf.Abs(Vector3.Dot(Vector3.up, normalAverage)),0).normalized * steerInput * Mathf.Sign(forwardSpeed) * 4 * fixedDelta, ForceMode.Acceleration);
		}

		// Pivot turning below speed 13, strongest at rest. For example, full throttle, wheelTorque
		// 35 and speed 3: 10*0.3/(70/35) = 1.5 per unit of steer. It is skipped for a two-wheeler
		// on one wheel.
		if (Mathf.Abs(forwardSpeed) < 13 && steerGrounded && !crabSteer) {
			if (wheels.Length != 2 || singleAxle || !onlyOneGrounded) {
				rigidbody.AddRelativeTorque (new Vector3 (0, steerInput * Mathf.Abs(accelConstant) * (13 - Mathf.Abs(forwardSpeed)) * 0.3f / (70 / (wheelTorque * Mathf.Abs(accelConstant))), 0) * fixedDelta, ForceMode.Acceleration);
			}
		}
		// Reversing with autoShift, the turn rate in the steered direction is opposed in
		// proportion to speed, capped at 20.
		if (forwardSpeed < 1 && steerGrounded && !ebrakeButton && !crabSteer) {
			rigidbody.AddRelativeTorque(new Vector3(0, 0, 0) + Vector3.up * (steerInput * angVel.y * -Math.Sign (steerInput) * (Mathf.Min (20, Mathf.Abs(forwardSpeed)) * 0.25f)) * Mathf.Max (0, accelConstant * (autoShift ? -1 : 1)) * steerSpeed * fixedDelta, ForceMode.Acceleration);
		}

		// A slow two-wheeler on one wheel pivots about the normal when steering; otherwise its yaw
		// rate is cancelled.
		if (wheels.Length == 2 && !singleAxle && onlyOneGrounded && Mathf.Abs(forwardSpeed) < 5) {
			if (steerInput != 0) {
				rigidbody.AddTorque(normalAverage * steerInput * 10 * fixedDelta, ForceMode.Acceleration);
			} else {
				rigidbody.AddTorque(normalAverage * -norm.InverseTransformDirection(rigidbody.angularVelocity).y * 10, ForceMode.Acceleration);
			}
		}

		// Cars gripping above speed 10 get a sideways push and extra yaw that reach full at 20.
		// Because |normalDot| is at most 1, the min terms always evaluate to 0.8 and 0.5.
		if (steerGrounded && (wheels.Length > 2 || singleAxle) && Mathf.Abs(sideSpeed) < 1 && forwardSpeed > 10 && !crabSteer) {
			rigidbody.AddRelativeForce(new Vector3(steerInput * 20 * Mathf.Min(0.8f, 2 - Mathf.Abs(normalDot)) * Mathf.Min (1, forwardSpeed / 20), 0,0), ForceMode.Acceleration);
			rigidbody.AddRelativeTorque(new Vector3(0, steerInput * 3 * Mathf.Min(0.5f, 2 - Mathf.Abs(normalDot)), 0) * Mathf.Min (1, forwardSpeed / 20), ForceMode.Acceleration);
		}

		// Extra gravity in free flight, not added once the vertical speed is already below 5 times
		// gravity (about -49 with Earth gravity).
		if (!oneGrounded && !colliding && rigidbody.velocity.y > Physics.gravity.y * 5) {
			rigidbody.AddForce(new Vector3(0, -gravityFactor, 0) * fixedDelta, ForceMode.Acceleration);
		}

		if (!crashing) {
			rollCrash = false;
		}

		// Picks an axis across the dominant spin, used below to time the whoosh sound.
		if (Mathf.Abs(Vector3.Dot(rigidbody.angularVelocity.normalized, transform.forward)) > 0.5f) {
			angVelRelative = transform.right;
		} else if (Mathf.Abs(Vector3.Dot(rigidbody.angularVelocity.normalized, transform.right)) > 0.5f) {
			angVelRelative = transform.forward;
		} else if (Mathf.Abs(Vector3.Dot(rigidbody.angularVelocity.normalized, transform.up)) > 0.5f) {
			angVelRelative = transform.forward;
		} else {
			angVelRelative = transform.right;
		}

		// The whoosh plays when the camera offset's projection on that axis first rises past 0.8,
		// during a fast airborne spin with the camera in position 0. Pitch is sqrMagnitude/200
		// clamped to 0.7..2, so 300 gives 1.5.
		if (spinWhoosh && camScript) {
			rotDot = Mathf.Abs (Vector3.Dot ((ControlScript.cam.position - transform.position), angVelRelative));
			if (rotDot > 0.8f && prevRotDot <= 0.8f) {
				if (rigidbody.angularVelocity.sqrMagnitude > 10 && !oneGrounded && camScript.pos == 0) {
					spinWhoosh.Play();
					spinWhoosh.pitch = Time.timeScale * Mathf.Clamp (Mathf.Max (10, rigidbody.angularVelocity.sqrMagnitude) / 200, 0.7f, 2);
				}
			}
			prevRotDot = rotDot;
		}

		// Dive: torque about the horizontal axis across travel, fading as the spin approaches
		// diveFactor and as the body tips over.
		if (diveFactor > 0 && !oneGrounded && !crashing) {
			rigidbody.AddTorque(Quaternion.AngleAxis(90, Vector3.up) * new Vector3(rigidbody.velocity.x, 0, rigidbody.velocity.z) * 0.1f * diveFactor * Mathf.Max(0, diveFactor - angVelMag) * Mathf.Clamp01(upDot) * fixedDelta, ForceMode.Acceleration);
		}
	}

    /// <summary>
    /// Per frame it reads input, derives speeds and steering, handles resets, audio, shadow,
    /// sinking, boost, gears, scoring, fuel and righting. It rebuilds most grounded flags at the
    /// end for the next physics step.
    /// </summary>
    void Update ()
    {
		// During a multiplayer game, a warning is sent each time idleTimeout seconds pass without
		// FixedUpdate seeing input.
		if (ControlScript.Instance.multiPlayer == true && RandomMatchmaker.Instance.GameInProgress())
		{
            idleTimer += Time.deltaTime;
            if(idleTimer >= idleTimeout)
            {
                PhotonController.Instance.IdleWarning();
                idleTimer = 0.0f;
            }
        }

        // Buttons are also read here so that GetButtonDown and GetButtonUp edges, which last one
        // frame, are not missed.
        if (!ai && !mobile)
		{
			accelInput		= Input.GetAxis(ControlScript.accelAxisStatic);
			gasInput		= Input.GetAxis(ControlScript.gasAxisStatic);
			brakeInput		= Input.GetAxis(ControlScript.brakeAxisStatic);

			if (!Input.GetButton(ControlScript.steerAxisStatic) && !Input.GetButton(ControlScript.flipAxisStatic) && axisAssist && oneGrounded) {
				steerInput = Input.GetAxis(ControlScript.steerAxisStatic) * (1.0f + Mathf.Abs (Input.GetAxis (ControlScript.flipAxisStatic)));
				verticalInput = Input.GetAxis(ControlScript.flipAxisStatic) * (1.0f + Mathf.Abs (Input.GetAxis (ControlScript.steerAxisStatic)));
			} else {
				steerInput = Input.GetAxis(ControlScript.steerAxisStatic);
				verticalInput = Input.GetAxis(ControlScript.flipAxisStatic);
			}

			boostButton		= Input.GetButton(ControlScript.boostButtonStatic);
			boostButtonDown	= Input.GetButtonDown(ControlScript.boostButtonStatic);
			boostButtonUp	= Input.GetButtonUp(ControlScript.boostButtonStatic);

			ebrakeInput		= Input.GetAxis(ControlScript.ebrakeButtonStatic);
			ebrakeButton	= Input.GetButton(ControlScript.ebrakeButtonStatic);
			ebrakeButtonDown = Input.GetButtonDown(ControlScript.ebrakeButtonStatic);
		}

		if (mobile)
		{
            accelInput = VehicleParent.evtenoGas;
			brakeInput = VehicleParent.evtenoBrake;
			steerInput = VehicleParent.evtenoSteering;
			ebrakeButton = VehicleParent.evtenoEbrake;
			boostButton = VehicleParent.evtenoBoost;
			// The boost press stays true while the touch button is held, so a held button keeps
			// requesting a boost every frame.
			boostButtonDown = VehicleParent.evtenoBoost;
		}

        velMag = rigidbody.velocity.magnitude;
		angVelMag = rigidbody.angularVelocity.magnitude;
		accelConstant = autoShift ? accelInput : gasInput;
		brakeConstant = autoShift ? accelInput : -brakeInput;
		maxSpeed = tempMaxSpeed + (boosting ? tempMaxSpeed * boostPower * 0.1f * (boostType == 2 ? 2 : 1) : 0) - ((tempMaxSpeed * damage) * 0.5f);
		delta = ControlScript.delta;
		// Speeds are taken relative to otherVelocity, so standing on a moving body reads as zero
		// speed.
		speedConstant = transform.InverseTransformDirection(rigidbody.velocity - otherVelocity);
		crabConstant = crabby.InverseTransformDirection(rigidbody.velocity - otherVelocity);

		// The respawn button, or a negative change-camera axis, moves a player vehicle to the
		// stored spawn point and stops it.
		if (debugTeleport) {
			if ((Input.GetAxis (ControlScript.changeCamPosButtonStatic) < 0 || Input.GetButtonDown(ControlScript.respawnButtonStatic))
			    && !ai) {
				rigidbody.MovePosition(ControlScript.Instance.spawnPointSet);
				rigidbody.MoveRotation(Quaternion.LookRotation(ControlScript.spawnRot, Vector3.up));
				rigidbody.velocity = Vector3.zero;
				rigidbody.angularVelocity = Vector3.zero;
			}
		}
		// The reset button uprights a tilted player vehicle at the same heading and lifts it by 1
		// + susMax so the wheels clear the ground.
		if (resetRotation) {
			if (Input.GetButtonDown(ControlScript.resetButtonStatic)) {
				if (Mathf.Round(transform.eulerAngles.x) != 0 || Mathf.Round(transform.eulerAngles.z) != 0) {
					if (!ai) {
						transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
						transform.Translate(0, 1.0f + susMax, 0);
						rigidbody.angularVelocity = Vector3.zero;
						rigidbody.velocity = Vector3.zero;
					}
				}
			}
		}

		// Without ignition the engine sources are disabled and throttle is ignored for the rest of
		// this frame.
		if (hasEngine) {
			if (ignition) {
				engine.enabled = true;
				engineIdle.enabled = true;
				engineOpen.enabled = true;
				engineIdleOpen.enabled = true;
				if (canBoost) {
					boostSnd.enabled = true;
					boostStartSource.enabled = true;
				}
			} else {
				engine.enabled = false;
				engineIdle.enabled = false;
				engineOpen.enabled = false;
				engineIdleOpen.enabled = false;
				if (canBoost) {
					boostSnd.enabled = false;
					boostStartSource.enabled = false;
				}
				accelConstant = 0;
			}
		}

		if (shadow && shadow.gameObject.activeSelf) {
			// Recently grounded and upright on the last ground: the projector keeps its stored
			// setup.
			if (groundedTimer < 10 && Vector3.Dot(transform.up, lastNormal) > 0.7f) {
				shadow.enabled = true;
				shadow.transform.localEulerAngles = new Vector3(90, 90, 0);
				shadow.transform.localPosition = initialShadowPos;
				shadow.farClipPlane = groundedShadowFarClip;
				shadow.nearClipPlane = groundedShadowNearClip;
				shadow.aspectRatio = initialShadowAspect;
			} else {
				RaycastHit hit;
				// Otherwise a ray is cast straight down, with layer mask 9, up to L = average
				// suspension + 2 * wheel radius + shadow height + 1.5. On a hit the projector is
				// raised by L minus the hit distance, less a tilt term. For example, L 3 and a hit
				// at 2 raises it by 1 when upright. Clip planes and aspect follow the distance and
				// pitch.
				if (Physics.Raycast(transform.position, -Vector3.up, out hit, averageSusDistance + averageWheelRadius * 2 + initialShadowPos.y + 1.5f, 9)) {
					shadow.enabled = true;
					shadow.transform.position = hit.point + new Vector3(0, (averageSusDistance + averageWheelRadius * 2 + initialShadowPos.y + 1.5f) - hit.distance - (1 - Mathf.Max (0, Vector3.Dot(transform.up, Vector3.up))), 0) ;
					shadow.transform.rotation = Quaternion.LookRotation(-Vector3.up, Mathf.Abs (Vector3.Dot(Vector3.up, transform.up)) < 0.5f ? transform.up : transform.right);
					shadow.farClipPlane = groundedShadowFarClip * 2 - hit.distance;
					shadow.nearClipPlane = 2 - Mathf.Min(2, hit.distance);
					shadow.aspectRatio = Mathf.Abs (forwardDot) + initialShadowAspect * (1 - Mathf.Abs (forwardDot));
				} else {
					shadow.enabled = false;
				}
			}
		}

		// Sinking: density changes by 0.0001 * sinkSpeed * delta, up to 2 in water and down to
		// initialDensity outside. From 1, reaching the 1.5 cutoff takes 5000/sinkSpeed delta
		// units.
		if (canSink) {
			if (inWater) {
				density = Mathf.Min (2, density + 0.0001f * sinkSpeed * delta);
			} else {
				density = Mathf.Max (initialDensity, density - 0.0001f * sinkSpeed * delta);
			}

			if (density > 1.5f && canSink) {
				ignition = false;
			} else {
				ignition = wantsToBeOn;
			}
		}

		if (oneGrounded && Vector3.Dot(norm.forward, transform.forward) > 0.5f) {
			norm.rotation = Quaternion.LookRotation(new Vector3(transform.forward.x, (Quaternion.AngleAxis(90.0f, norm.right) * normalAverage).y, transform.forward.z), normalAverage);
		} else {
			norm.rotation = transform.rotation;
		}

		// Target lean: a kickstand tilts toward the left; a two-wheeler blends from world up at
		// rest to the ground normal at speed 10, offset forward by vertical input and sideways by
		// steering and side slip, then eases toward the result at 0.01 * delta.
		if (kickstand) {
			targetLean = (!crashing ? normalAverage - norm.right * 0.3f : Vector3.zero);
		} else if (wheels.Length == 2 && !singleAxle) {
			targetLean = Vector3.Lerp(targetLean, ((norm.up * (Mathf.Min (10, Mathf.Abs(forwardSpeed)) * 0.1f)) + (Vector3.up * (1 - (Mathf.Min (10, Mathf.Abs(forwardSpeed)) * 0.1f))) + 
			                                       norm.TransformDirection(
			                                       Vector3.forward * ((verticalInput - accelConstant * Mathf.Min(0, Math.Sign(verticalInput)) * 0.5f) * 0.5f) + 
			                                       (Vector3.right * steerInput * Mathf.Min(0.6f, Mathf.Abs (forwardSpeed * 0.005f / 0.2f)) + 
			                                        Vector3.right * (Mathf.Min (10, Mathf.Abs(sideSpeed)) * 0.05f * -Mathf.Sign(sideSpeed))) + 
			                                       Vector3.right * Mathf.Min (50, Mathf.Abs(forwardSpeed)) * 0.005f * steerInput)).normalized, 0.01f * delta);
		} else if (wheels.Length == 1) {
			// A one-wheeler on level ground, or slow, balances the same way with drive and ebrake
			// tilting it; otherwise it simply follows the normal.
			if (normalDot > 0.8f || velMag < 5) {
				targetLean = Vector3.Lerp(targetLean, ((norm.up * (Mathf.Min (10, Mathf.Abs(forwardSpeed)) * 0.1f * Mathf.Sign (forwardSpeed))) + (Vector3.up * (1 - (Mathf.Min (10, Mathf.Abs(forwardSpeed)) * 0.1f * Mathf.Sign (forwardSpeed)))) + norm.up * ((Vector3.Dot(Vector3.up, norm.up) + 1) * 0.5f) +
				                                       norm.TransformDirection(
				                                       Vector3.forward * -drive * (ebrakeInput > 0 ? 0 : 0.001f) + Vector3.forward * ebrakeInput * (Mathf.Min (10, Mathf.Abs(forwardSpeed)) * 0.05f * Mathf.Sign (forwardSpeed)) + 
				                                       (Vector3.right * steerInput * Mathf.Min(0.8f, Mathf.Abs (forwardSpeed * 0.005f / 0.2f)) * Mathf.Sign (forwardSpeed) + 
				                                        Vector3.right * (Mathf.Min (10, Mathf.Abs(sideSpeed)) * 0.1f * -Mathf.Sign(sideSpeed))))).normalized, 0.01f * delta);
			} else {
				targetLean = normalAverage;
			}
		}

		// Debug rays for norm and targetLean, visible in the Scene view.
		Debug.DrawRay(transform.position, norm.up * 2, Color.yellow);
		Debug.DrawRay(transform.position, norm.forward * 2, Color.red);
		Debug.DrawRay(transform.position, targetLean, Color.green);

		if (crabby) {
			crabby.localEulerAngles = new Vector3(crabby.localEulerAngles.x, steer, crabby.localEulerAngles.z);
		}
		if (!crabSteer) {
			forwardSpeed = speedConstant.z;
			sideSpeed = speedConstant.x;
			upSpeed = speedConstant.y;
		} else {
			forwardSpeed = crabConstant.z;
			sideSpeed = crabConstant.x;
			upSpeed = crabConstant.y;
		}

		// Restores the engine pitch saved at the end of the previous frame before this frame's
		// audio logic changes it.
		if (hasEngine) {
			engine.pitch = tempPitch;
		}
		slip = 0;

		// Type 3 refill rules. A full tempBoost fills the meter. When not sliding on the ground,
		// or when crashing, the meters empty: both while idle, tempBoost only while boosting.
		// Sliding means side speed over 3 at forward over 8, or side speed above forward speed
		// over 2.
		if (boostType == 3) {
			if (!boosting) {
				

				if (tempBoost == 1) {
					boost = 1;
				}

				if ((crashing || ((!(Mathf.Abs(sideSpeed) > 3 && Mathf.Abs (forwardSpeed) > 8) && !(Mathf.Abs(sideSpeed) > Mathf.Abs(forwardSpeed) && Mathf.Abs (forwardSpeed) > 2)) && oneGrounded)) || crashing) {
					tempBoost = 0;
					boost = 0;
				}
			} else if ((crashing || ((!(Mathf.Abs(sideSpeed) > 3 && Mathf.Abs (forwardSpeed) > 8) && !(Mathf.Abs(sideSpeed) > Mathf.Abs(forwardSpeed) && Mathf.Abs (forwardSpeed) > 2)) && oneGrounded)) || crashing) {
				tempBoost = 0;
			}
			
			// Each boost in a type 3 chain adds 0.01 to boostPower.
			boostPower = initialBoostPower + boostChain * 0.01f;
			
		}
		
		if (ignition && boostPower > 0 && boost > 0) {
			// Which meter levels allow a boost: type 1 needs a full tempBoost or a full meter,
			// types 2 and 4 a full meter, type 3 a full tempBoost, and type 0 any positive level.
			// A press in a forward gear, while not crashing, then needs throttle above the brake,
			// speed over 5, an ongoing type 1 boost, or being airborne.
			if ((tempBoost == 1 || (boost == 1)) && boostType == 1 || ((boost == 1) && (boostType == 2 || boostType == 4)) || ((tempBoost == 1) && boostType == 3 || boostType == 0)) {
				if (!crashing && boostButtonDown && gear > 0) {
					if (((accelConstant > 0 && accelConstant > brakeInput) || forwardSpeed > 5) || (boostType == 1 && boosting || !oneGrounded)) {
						wantsToBoost = true;
					}
				}
			}
		}

		// Boost stops being wanted on release, except that types 2 and 4 ignore a release once
		// boosting has begun; types 2 and 4 also stop when the ignition is off. Other types stop
		// whenever the hold conditions above fail.
		if ((boostButtonUp && ((boostType != 2 && boostType != 4) || (((boostType == 2 || boostType == 4) && (!boosting && boost > 0))))) || (boostType != 2 && boostType != 4 ? 
		                                                                                                                                      !(ignition && boostPower > 0 && boost > 0 && !crashing && boostButton && gear > 0 && ((accelConstant > 0 && accelConstant > brakeInput) || 
		                                                                                                                                        forwardSpeed > 5 || (boostType == 1 && boosting || !oneGrounded))) : 
		                                                                                                                                      !ignition && !crashing && boostPower > 0 && boost > 0)) {
			wantsToBoost = false;
		}

		if (wantsToBoost && canBoost) {
			// Starting a boost: the start sound plays, the flames are cleared and, with a driven
			// wheel down, an impulse is given along norm. It is 1000*(1 + boostPower), times 10
			// for types 2 and 4 and times min(100, chain)*0.2 for type 3; boostPower 0.3 gives
			// 1300. A type 3 boost with chain 0 gives no impulse. The speed check is skipped for
			// types 1 and 3.
			if (!boosting) {
				boostStartSource.Stop();
				boostStartSource.volume = volumeFactor * (volumeFactor < 1 ? 0.5f : 1);
				if (boostStartSource.active) {
					boostStartSource.PlayOneShot(boostStartSnd);
				}
				foreach (ParticleSystem flameEm in boostFlames) {
					flameEm.Clear();
				}
				if (oneDrivenGrounded) {
					if (Mathf.Abs (forwardSpeed) < maxSpeed + 10 || boostType == 1 || boostType == 3) {
						rigidbody.AddForce(norm.TransformDirection(new Vector3(0, 0, 1000 * ((1 + boostPower) * (boostType == 2 || boostType == 4 ? 10 : 1)) * (boostType == 3 ? (Mathf.Min (100, boostChain) * 0.2f) : 1))), ForceMode.Impulse);
					}
				}
				// Each boost start costs 0.01 of meter, scaled by boostPower/0.3.
				boost = Mathf.Max (0, boost - 0.01f * (boostPower / 0.3f));
				if (boostType == 1 || boostType == 3) {
					if (boostType == 3) {
						boost = 1;
					}
					tempBoost = 0;
					boostChain++;
				}
			}
			boosting = true;
			boostStopTime = 0;
		} else {
			boostStopTime += ControlScript.delta;

			// Types 1 and 3 keep wanting to boost until boostStopTime passes 200; type 3 only
			// while tempBoost is not full.
			if ((boostType == 1 || boostType == 3 && tempBoost < 1) && boostStopTime <= 200 && canBoost) {
				wantsToBoost = true;
			}

			// Ends the boost: at once for types 0, 2 and 4, after the hold for 1 and 3, or
			// immediately for type 3 when tempBoost is full. The end sound plays and type 0
			// restores boostPower.
			if ((boostType != 1 && boostType != 3) || ((boostType == 1 || boostType == 3) && boosting && (boostStopTime > 200 || boostType == 3 && tempBoost == 1))) {
				if (canBoost) {
					if (boosting && boostStartSource.enabled && boostStartSource.active) {
						boostStartSource.Stop();
						boostStartSource.volume = 0.1f * volumeFactor;
						boostStartSource.PlayOneShot(boostEndSnd);
					}
					boosting = false;
					if (boostType == 0) {
						boostPower = initialBoostPower;
					}
				}
			}
		}

		if (wheels.Length > 1) {
			if (!crabSteer) {
				// Steering range shrinks with speed: maxSteer / max(0.2|speed|, 1). maxSteer 30 at
				// speed 25 gives 6 degrees; below speed 5 the full 30 is available.
				tempSteer = Mathf.Min (maxSteer / Mathf.Max (Mathf.Abs (forwardSpeed) * 0.2f, 1), maxSteer);
			} else {
				tempSteer = maxSteer;
			}
		} else {
			tempSteer = Mathf.Min (maxSteer / Mathf.Max (Mathf.Abs (forwardSpeed) * (Mathf.Min (1,Mathf.Abs (forwardSpeed) * 0.05f) - Mathf.Abs (steerInput * Mathf.Min (0.7f, Mathf.Abs (forwardSpeed * 0.005f / 0.2f)) + Mathf.Min (10, Mathf.Abs (sideSpeed)) * 0.1f * -Mathf.Sign (sideSpeed))), 1), maxSteer);
		}

		// Damage reduces steering and adds a sine wobble at forward speed. Damage 0.4 scales
		// steering by 0.8 and adds up to ±0.2 degrees.
		targetSteer = (tempSteer * steerInput * (1 - damage * 0.5f)) + (Mathf.Sin (Time.time * 10 * damage) * damage * 0.5f * Mathf.Clamp01(forwardSpeed));

		// Drive builds while under the gear's speed cap, or in reverse. The rate 100 * accel *
		// (0.5 - 0.02 * gear) is 0.48 in first and 0.38 in sixth, so higher gears pull more
		// gently. Zero throttle resets drive at once.
		if (ignition && accelConstant != 0 && (gear == -1 || Mathf.Abs(forwardSpeed) < (maxSpeed - ((maxSpeed) * Mathf.Abs (Math.Sign(Math.Sign (gear) - Mathf.Abs(Mathf.Min (1, Mathf.Abs (gear)))) * 0.7f))) * Mathf.Abs(accelConstant))) {
			if (!shifting) {
				drive += 100 * accelConstant * (0.5f - gear * 0.02f) * (autoShift ? 1 : Mathf.Sign(gear)) * delta;
			}
		} else if (accelConstant == 0) {
			drive = 0;
		}

		steer = Mathf.Lerp(steer, targetSteer, steerSpeed * ControlScript.frameDelta * 0.01f);

		// Once drive exceeds maxDrive - 10|gear| it is set to maxDrive - 5|gear|: with maxDrive 60
		// in gear 2, passing 40 sets it to 50.
		if (Mathf.Abs (drive) > maxDrive - Mathf.Abs (gear) * 10 && ignition) {
			drive = Mathf.Abs(maxDrive - Mathf.Abs (gear) * 5) * Mathf.Sign (drive);
		}
		if (Mathf.Abs (steer) > tempSteer) {
			steer = tempSteer * Mathf.Sign (steer);
		}

		if (spawnTime < 50) {
			steer = 0;
		}

		if (ignition) {
			// Upshift when the rounded-up speed passes the current gear's band, maxSpeed/maxGears
			// * gear, with all driven wheels down. maxSpeed 72 with 6 gears gives bands of 12, so
			// gear 2 shifts up above 24.
			if (autoShift && Mathf.CeilToInt(forwardSpeed) > Mathf.RoundToInt((maxSpeed / maxGears) * (gear * maxGears / maxGears)) && !shifting && gear < maxGears && Mathf.RoundToInt(forwardSpeed) > 0 && allDrivenGrounded) {
				shifting = true;
				shiftTimer = shiftDelay;
				shiftDir = 1;   
			}

			// Downshift below the previous gear's band, or when braking at a speed under twice the
			// brake input. This is skipped when accelerating while rolling backward.
			if (autoShift && ((Mathf.FloorToInt(forwardSpeed) < Mathf.RoundToInt((maxSpeed / maxGears) * ((gear - Mathf.Sign(gear)) * maxGears / maxGears)) && Mathf.CeilToInt(forwardSpeed) > 0) || (Mathf.FloorToInt(forwardSpeed) < 2 * Mathf.Abs(brakeInput) && accelInput < 0))) {
				if (!shifting && gear > -1) {
					if (!(accelInput > 0 && Mathf.RoundToInt(forwardSpeed) < 0)) {
						shifting = true;
						shiftTimer = shiftDelay;
						shiftDir = -1;
					}
				}
			}

			// A stopped vehicle in a gear above 1 steps down one gear at a time, and one rolling
			// backward under forward throttle steps up toward 1.
			if (autoShift && Mathf.FloorToInt(forwardSpeed) < 1 && !shifting && gear > 1) {
				shifting = true;
				shiftTimer = shiftDelay;
				shiftDir = -1;
			}
			if (autoShift && Mathf.FloorToInt(forwardSpeed) < 0 && !shifting && gear < 1 && allDrivenGrounded && accelInput > 0) {
				shifting = true;
				shiftTimer = shiftDelay;
				shiftDir = 1;
			}

			if (!autoShift) {
				// Manual shifting. A press during a pending shift applies one step to gear at
				// once, then queues the new shift.
				if ((Input.GetButtonDown(ControlScript.upShiftButtonStatic) && gear < maxGears || Input.GetButtonDown(ControlScript.downShiftButtonStatic) && gear > -1)) {
					if (shifting) {
						gear += (Input.GetButtonDown(ControlScript.upShiftButtonStatic) ? 1 : -1);
					}
					shifting = true;
					shiftTimer = shiftDelay;
					shiftDir = (Input.GetButtonDown(ControlScript.upShiftButtonStatic) ? 1 : -1);
				}
			}

			if (hasEngine)
			{
				// Engine pitch target and rate while driving on the ground. In order: reverse
				// launch, wheelspin or slide (maxPitch, with slip), first-gear launch, revving
				// under drive (proportional to speed in top gear), coasting in a forward gear,
				// then reverse.
				if (allDrivenGrounded && !shifting && !ebrakeButton) {
					if (gear == -1 && ((autoShift && Mathf.Abs (accelInput) > 0) || (!autoShift && gasInput > 0 && gear == -1 && forwardSpeed < 0)) && forwardSpeed > -5.1f) {
						pitchLerp = (5.1f - Mathf.Abs(forwardSpeed)) * 0.5f * Mathf.Abs(accelConstant);
						pitchT = 0.01f;
					} else if ((forwardSpeed < 0 && drive > 0 || (forwardSpeed > 0 && drive < 0 && !autoShift) || Mathf.Abs(sideSpeed) > Mathf.Abs(forwardSpeed) * 0.5f)) {
						pitchLerp = maxPitch * Mathf.Abs(accelConstant);
						pitchT = 0.01f;
						slip = 20 * Mathf.Clamp(Mathf.Abs(accelConstant) - 0.5f, 0, 0.5f);
					} else if (forwardSpeed > 0 && forwardSpeed < 5.1f && gear == 1 && accelConstant > 0) {
						pitchLerp = (5.1f - forwardSpeed) * 0.5f * accelConstant;
						pitchT = 0.01f;
					} else if ((drive * Mathf.Sign(gear) > 0 || Mathf.Abs(forwardSpeed) > maxSpeed)) {
						pitchLerp = gear == maxGears ? maxPitch * (forwardSpeed / maxSpeed) : Mathf.Abs ((drive + (forwardSpeed * 0.5f)) / ((maxDrive - gear * 5 + Mathf.Abs(forwardSpeed) * (maxSpeed * 0.001f)) * Mathf.Sign (drive))) * (Mathf.Min(maxSpeed, forwardSpeed) / (maxSpeed / maxGears * (gear * maxGears / maxGears)));
						pitchT = 0.05f;
					} else if (gear > 0) {
						pitchLerp = autoShift ? Mathf.Min(maxSpeed, forwardSpeed) / (maxSpeed / maxGears * (gear * maxGears / maxGears)) : Mathf.Min (1.5f, Mathf.Min (maxSpeed, forwardSpeed) / (maxSpeed / maxGears * (gear * maxGears / maxGears)));
						pitchT = 0.01f;
					} else {
						pitchLerp = (Mathf.Min (maxSpeed, forwardSpeed) / (maxSpeed / maxGears * (gear * maxGears / maxGears))) * (Mathf.Abs(forwardSpeed) / Mathf.Abs(maxSpeed - maxSpeed * Mathf.Abs (Math.Sign(Math.Sign (gear) - Mathf.Abs(Mathf.Min (1, gear))) * 0.7f)));
						pitchT = 0.01f;
					}
				} else if (!allDrivenGrounded) {
					if (onlyOneGrounded && wheels.Length == 2 && !singleAxle) {
						pitchLerp = minPitch;
						pitchT = 1.0f;
					} else if (ebrakeButton) {
						if (Mathf.Abs (accelConstant) > 0) {
							pitchLerp = Mathf.Abs (accelConstant) * maxPitch;
							pitchT = 0.01f;
						} else {
							pitchLerp = minPitch;
							pitchT = 0.01f;
						}
					} else if (Mathf.Abs(accelConstant) > targetPitch / maxPitch) {
						pitchLerp = Mathf.Abs(accelConstant) * maxPitch;
						pitchT = 0.01f;
					} else {
						pitchLerp = minPitch;
						pitchT = 0.001f;
					}
				} else if (shifting) {
					pitchLerp = minPitch;
					pitchT = 0.01f;
				} else if (ebrakeButton) {
					if (accelConstant == 0) {
						pitchLerp = minPitch;
						pitchT = 0.01f;
					} else {
						pitchLerp = Mathf.Abs(accelConstant) * maxPitch;
						pitchT = 0.01f;
					}
				} else {
					pitchLerp = Mathf.Max(minPitch, targetPitch - 0.001f);
					pitchT = 1.0f;
				}

				// camDot is 1 when the engine direction points at the camera and -1 when it points
				// away. The bilateral case uses the absolute value, so either end counts.
				if (camFollow) {
					if (bilateralEngineSound) {
						camDot = Mathf.Abs(Vector3.Dot (transform.TransformDirection(engineDirection), (transform.position - camFollow.position).normalized));
					} else {
						camDot = -Vector3.Dot (transform.TransformDirection(engineDirection), (transform.position - camFollow.position).normalized);
					}
				}

				// Pitch eases toward pitchLerp, is clamped, then scaled by timeScale so slow
				// motion lowers it.
				targetPitch = Mathf.Lerp(targetPitch, pitchLerp, pitchT * delta);
				targetPitch = Mathf.Clamp(targetPitch, minPitch, maxPitch);
				
				engine.pitch = targetPitch * Time.timeScale;
				tempPitch = engine.pitch;
				if (reverseSnd) {
					if (gear == -1) {
						reverseSnd.enabled = true;
						if (!reverseSnd.isPlaying) {
							reverseSnd.Play();
						}
						// The reverse sound follows engine pitch while actually backing up;
						// otherwise it eases toward the reversing input.
						reverseSnd.pitch = ((allDrivenGrounded && forwardSpeed < -1) ? (engine.pitch / maxPitch) * 1.5f * Time.timeScale : Mathf.Lerp(reverseSnd.pitch, (autoShift ? -Mathf.Min(0, accelConstant) : Mathf.Max (0, accelConstant)) * 1.5f * Time.timeScale, 0.001f * delta));
						reverseSnd.volume = (reverseSnd.pitch * 0.66f) * volumeFactor / Mathf.Max (0.0001f, Time.timeScale) * (Mathf.Ceil (Time.timeScale));
					} else {
						reverseSnd.Stop();
						reverseSnd.enabled = false;
					}
				}

				// Example: pitch 1.5, minPitch 0.5 and camDot 0 give (1.35 - 0.5) = 0.85 before
				// volumeFactor.
				engine.volume = ((engine.pitch * 0.9f) - minPitch) * (1 - camDot) * volumeFactor;
			} else if ((forwardSpeed < 0 && drive > 0 || (forwardSpeed > 0 && drive < 0 && !autoShift) || Mathf.Abs(sideSpeed) > Mathf.Abs(forwardSpeed) * 0.5f)) {
				slip = 20 * Mathf.Clamp(Mathf.Abs(accelConstant) - 0.5f, 0, 0.5f);
			}

			// During a shift, a manual gearbox has no torque and an automatic keeps 60% of
			// maxDrive. Otherwise torque is drive plus boost (reduced in higher gears) plus a
			// damage wobble of up to ±20 * damage.
			if (shifting) {
				wheelTorque = !autoShift ? 0 : maxDrive * 0.6f;
			} else {
				wheelTorque = drive + (boosting ? boostPower * (Mathf.Abs(maxDrive - Mathf.Abs (gear) * 5) / maxDrive) * maxDrive : 0)+ (Mathf.Sin (Time.time * 30 * damage) * damage * 20);
			}

			// Manual over-rev: a rev ratio over 1.7 below top gear cuts drive and torque for this
			// frame.
			if ((Mathf.Abs ((drive + (forwardSpeed * 0.5f)) / ((maxDrive - gear * 5 + Mathf.Abs(forwardSpeed) * (maxSpeed * 0.001f)) * Mathf.Sign (drive))) * (Mathf.Min(maxSpeed, forwardSpeed) / (maxSpeed / maxGears * (gear * maxGears / maxGears)))) > 1.7f && gear < maxGears && !autoShift) {
				drive = 0;
				wheelTorque = 0;
			}

			// Crossfades four engine layers: idle against running by engine volume, open against
			// closed by camDot, and halved for two-wheelers. A silent layer is resynced to the
			// main engine's playback time so it fades in without a jump.
			if (hasEngine) {
				engineIdle.pitch = engine.pitch;
				engineIdle.volume = Mathf.Abs(1 - engine.volume) * (1 - camDot) * volumeFactor * (wheels.Length == 2 && !singleAxle ? 0.5f : 1);
				engineOpen.pitch = engine.pitch;
				engineIdleOpen.pitch = engine.pitch;
				engineOpen.volume = ((engine.pitch * 0.9f) - minPitch) * camDot * volumeFactor * (wheels.Length == 2 && !singleAxle ? 0.5f : 1);
				engineIdleOpen.volume = Mathf.Abs(1 - engine.volume) * camDot * volumeFactor * (wheels.Length == 2 && !singleAxle ? 0.5f : 1);

				if (!Mathf.Approximately(engineIdle.time, engine.time) && engineIdle.volume < 0.01f) {
					engineIdle.time = engine.time;
				}
				if (!Mathf.Approximately(engineOpen.time, engine.time) && engineOpen.volume < 0.01f) {
					engineOpen.time = engine.time;
				}
				if (!Mathf.Approximately(engineIdleOpen.time, engine.time) && engineIdleOpen.volume < 0.01f) {
					engineIdleOpen.time = engine.time;
				}
			}
		} 
		else {
			wheelTorque = 0;
			targetPitch = minPitch;
			tempPitch = minPitch;
		}

		// Air scoring. After 0.1 seconds of air, distFactor = velMag*0.1 + airTimer +
		// airDistance*0.1 + airHeight*0.5*(1 + (1 - upDot)/2), so height counts double when upside
		// down. It fills the meter and tempScore, and spinning adds more score.
		if (!oneGrounded) {
			if (!inAirPrev) {
				leaveAirTime = Time.time;
				leaveAirPos = transform.position;
			}
			inAirPrev = true;
			if (!crashing) {
				if (airTimer > 0.1f) {
					float distFactor = velMag * 0.1f + airTimer + airDistance * 0.1f + airHeight * 0.5f * (1 + ((-upDot + 1) * 0.5f));
					if (boostType == 1 && boosting) {
						tempBoost = Mathf.Min (1, tempBoost + (0.00002f * Mathf.Min (distFactor, 50) * delta) * boostFillRate);
					} else if (boostType != 3) {
						if (boostType != 4 || !boosting) {
							boost = Mathf.Min (1, boost + (0.000005f * Mathf.Min (distFactor, 50) * delta) * ((boostType == 1) ? 3 : (boostType == 2) ? 5 : 1) * boostFillRate);
						}
					}
					airDistance = Vector3.Distance (new Vector3(leaveAirPos.x, 0, leaveAirPos.z), new Vector3(transform.position.x, 0, transform.position.z));
					airHeight = Mathf.Max (airHeight, transform.position.y - leaveAirPos.y);
					tempScore = tempScore + (0.1f + (0.01f * Mathf.Min(distFactor, 1000))) * delta;
					if (angVel.sqrMagnitude >= 1) {
						tempScore += angVelMag * 0.02f * distFactor * delta;
					}
				}
				airTimer = Time.time - leaveAirTime;

				if (startDrop) {
					tempScore = 0;
				}
			} else {
				airTimer = 0;
				airDistance = 0;
				airHeight = 0;
				tempScore = 0;
			}
		} else {
			inAirPrev = false;
			airTimer = 0;
			leaveAirTime = Time.time;
			leaveAirPos = transform.position;
			airDistance = 0;
			airHeight = 0;
			score += tempScore * Mathf.Max(1, boostChain);

			if (startDrop) {
				startDrop = false;
			}

			if (boostType == 1 && boosting) {
				tempBoost = Mathf.Min (1, tempBoost + ((tempScore * 0.0004f) * boostFillRate));
			} else if (boostType != 3) {
				if (boostType != 4 || !boosting) {
					boost = Mathf.Min (1, boost + ((tempScore * ((boostType == 1) ? 0.0003f : (boostType == 2) ? 0.0005f : 0.0001f)) * boostFillRate));
				}
			}
			tempScore = 0;
		}

		endDriftTimer = Mathf.Max(0, endDriftTimer - delta);

		// Sliding starts or continues a drift and refreshes the 500-unit grace period. driftTimer
		// rises by 0.1 * delta, so passing 10 takes 100 delta units.
		if (!crashing && ((Mathf.Abs(sideSpeed) > 3 && Mathf.Abs (forwardSpeed) > 8) || (Mathf.Abs(sideSpeed) > Mathf.Abs(forwardSpeed) && Mathf.Abs (forwardSpeed) > 2)) && oneGrounded) {
			drifting = true;
			driftTimer += 0.1f * delta;
			endDriftTimer = 500;
		} else if (endDriftTimer == 0) {
			drifting = false;
			driftTimer = 0;
		}

		if (drifting && driftTimer > 10) {
			driftingActual = true;
			if (!crashing && ((Mathf.Abs(sideSpeed) > 3 && Mathf.Abs (forwardSpeed) > 8) || (Mathf.Abs(sideSpeed) > Mathf.Abs(forwardSpeed) && Mathf.Abs (forwardSpeed) > 2)) && oneGrounded) {
				driftDist += velMag * Time.deltaTime;
			}
		} else {
			driftingActual = false;
			driftDist = 0;
		}

		if (driftingActual) {
			// Example: side 5, forward 10, velMag about 11.2 gives 0.5*1.12 = 0.56, plus
			// driftTimer 20 * 0.01 = 0.2, so 0.76. The meter fill uses at most 1.5.
			float driftFactor = (Mathf.Abs(sideSpeed) / (Mathf.Max(0.01f, Mathf.Abs(forwardSpeed))) * velMag * 0.1f) + (Mathf.Min (driftTimer, 1000) * 0.01f * Mathf.Max(1, boostChain));
			if (boostType == 1 && boosting) {
				tempBoost = Mathf.Min (1, tempBoost + (0.0002f * Mathf.Min (driftFactor, 1.5f) * delta) * boostFillRate);
			} else if (boostType == 3) {
				tempBoost = Mathf.Min (1, tempBoost + (0.001f * Mathf.Min (driftFactor, 1.5f) * delta) * boostFillRate);
			} else if (boostType != 4 || !boosting) {
				boost = Mathf.Min (1, boost + (0.00005f * Mathf.Min (driftFactor, 1.5f) * delta) * ((boostType == 1) ? 3 : (boostType == 2) ? 5 : 1) * boostFillRate);
			}
			score += (0.01f + 0.01f * driftFactor) * delta;
		}

		// Rebuilt here so the next step sees this frame's contacts; steerGrounded is left as
		// FixedUpdate set it.
		allGrounded = true;
		allDrivenGrounded = true;
		oneDrivenGrounded = false;
		oneGrounded = false;
		onlyOneGrounded = false;
		oneEBrakeGrounded = false;

		for (int i = 0; i < wheels.Length; i++) {
			CarWheelColScript colScript = wheelColScripts[i];
			WheelCollider wheelCol = wheelCols[i];
			if (!wheelCol.isGrounded) {
				allGrounded = false;
				if (colScript.driven) {
					allDrivenGrounded = false;
				}
			} else {
				if (!oneGrounded) {
					onlyOneGrounded = true;
				} else {
					onlyOneGrounded = false;
				}
				if (colScript.driven) {
					oneDrivenGrounded = true;
				}
				oneGrounded = true;
				crashing = false;
				if (colScript.ebrake) {
					oneEBrakeGrounded = true;
				}
			}
		}
		if (boostPower > 0) {
			boostSnd.pitch = Time.timeScale;
			boostStartSource.pitch = Time.timeScale;
			if (ignition) {
				if (boostSnd.volume > 0) {
					if (!boostSnd.isPlaying && boostSnd.enabled && boostSnd.active) {
						boostSnd.Play();
					}
				} else {
					boostSnd.Stop();
				}
			}

			if (boosting) {
				boostFlameScale = Mathf.Lerp(boostFlameScale, boostFlameScaleFactor - (accelConstant > 0 ? 0 : 0.3f) + UnityEngine.Random.Range(-0.3f, 0.3f), 0.05f * delta);
				boostSnd.volume = Mathf.Min (boostSnd.volume + 0.01f * delta, 0.5f) * volumeFactor;
				if (boostType == 4) {
					rigidbody.AddRelativeForce(new Vector3(0, 0, boostPower * 1000), ForceMode.Acceleration);
				}
				// Burns the meter by 0.0001 * boostBurnRate * delta. Type 1 stops at 0.001, then
				// either chains, if tempBoost is full (refill, chain + 1, score + chain*100, a new
				// impulse), or empties.
				boost = Mathf.Max ((boostType == 1 ? 0.001f : 0), boost - 0.0001f * boostBurnRate * delta);
				if (boostType == 1 && boost <= 0.001f) {
					boost = tempBoost == 1 ? 1 : 0;
					if (boost == 1) {
						tempBoost = 0;
						boostChain++;
						score += boostChain * 100;
						boostStartSource.Stop();
						boostStartSource.volume = volumeFactor * (volumeFactor < 1 ? 0.5f : 1);
						boostStartSource.PlayOneShot(boostStartSnd);
						if (oneDrivenGrounded) {
							rigidbody.AddForce(norm.TransformDirection(new Vector3(0, 0, 1000 * (1 + boostPower) * Mathf.Min (100, boostChain) * Time.timeScale)), ForceMode.Impulse);
						}
					}
				}

				// A nearly full meter while boosting arms an achievement flag, and running the
				// meter dry while armed fires the trigger.
				if (boost >= 0.98f)
				{
					AchievementTriggerManager.Instance.BoostChain = true;
				}
				else if (boost <= 0 && AchievementTriggerManager.Instance.BoostChain)
				{
					AchievementTriggerManager.Instance.HitTrigger("Powaaaaaaaaah");
				}
			} else {
				AchievementTriggerManager.Instance.BoostChain = false;
				boostFlameScale = Mathf.Lerp(boostFlameScale, 0, 0.05f * delta);
				boostSnd.volume = Mathf.Max (boostSnd.volume - 0.01f * delta, 0) * volumeFactor;
				// When a type 1 boost ends, a larger tempBoost is carried into the meter.
				if (tempBoost > 0 && boostType == 1) {
					if (tempBoost > boost) {
						boost = tempBoost;
					}
					tempBoost = 0;
				}
				// The chain resets whenever not boosting, except for type 3, which keeps it while
				// sliding and not crashing.
				if (boostType != 3 || (boostType == 3 && ((crashing || ((!(Mathf.Abs(sideSpeed) > 3 && Mathf.Abs (forwardSpeed) > 8) && !(Mathf.Abs(sideSpeed) > Mathf.Abs(forwardSpeed) && Mathf.Abs (forwardSpeed) > 2)) && oneGrounded)) || crashing))) {
					boostChain = 0;
				}
			}
			foreach (ParticleSystem flameEm in boostFlames) {
				if (boosting) {
					if (!flameEm.isPlaying) {
						flameEm.Play();
					}
				} else if (!flameEm.isStopped) {
					flameEm.Stop();
				}
				// With throttle the flames are short and fast, sized by boostFlameScale; off
				// throttle they drift upward slowly.
				if (accelConstant != 0) {
					flameEm.gravityModifier = 0;
					flameEm.startSpeed = 5;
					flameEm.startLifetime = 0.1f;
					flameEm.emissionRate = 100;
					flameEm.startSize = 0.65f + boostFlameScale;
				} else {
					flameEm.gravityModifier = -0.15f;
					flameEm.startSpeed = 1.2f;
					flameEm.startLifetime = 0.5f;
					flameEm.emissionRate = 50;
				}
			}
		}

		if (boost == 0) {
			wantsToBoost = false;
		}

		// Falling into water counts as a crash.
		if (inWater && !oneGrounded && canCrash) {
			crashing = true;
		}

		if (damage > 0 && smokeParticles) {
			if (!smokeParticles.isPlaying) {
				smokeParticles.Play ();
			} else {
				smokeParticles.emissionRate = 50 * damage;
				smokeParticles.startLifetime = damage * 3;
				smokeParticles.startSize = damage * 3;
			}
		}

		// Challenge mode: fuel drains in proportion to engine pitch, and empty fuel or full damage
		// turns the ignition off through ToggleIgnition.
		if (ignition && ControlScript.challengeMode) {
			if ((fuel == 0 || damage == 1)) {
				ToggleIgnition();
			}
			fuel = Mathf.Clamp01(fuel - (engine.pitch / maxPitch * 0.0000165f * delta));
		}

		if (fuel > 0 && damage < 1) {
			survivalTime += Time.deltaTime;
		}

        // Clears the touch ebrake after 0.5 seconds, so a brake press acts as a short handbrake
        // pulse.
        if (evtenoEbrake)
        {
	        if (evtenoBrakeTimer < 0.5f)
	        {
		        evtenoBrakeTimer += Time.deltaTime;
	        }
	        else
	        {
                evtenoEbrake = false;
		        evtenoBrakeTimer = 0.0f;
	        }
        }

		// flip timer
		if (Vector3.Dot(transform.up, Vector3.up) < 0.5f &&
			forwardSpeed < 3 && forwardSpeed > -3 &&
			upSpeed < 3 && upSpeed > -3 &&
			sideSpeed < 3 && sideSpeed > -3)
		{
			flipTimer += Time.deltaTime;
			if (flipTimer >= flipTimerMax)
			{
				Quaternion rotation = transform.rotation;
				Vector3 position = transform.position;

				rotation = Quaternion.Euler(0, rotation.eulerAngles.y, 0);
				transform.rotation = rotation;

				position.y += 2.0f;
				transform.position = position;

				rigidbody.angularVelocity = Vector3.zero;
				rigidbody.velocity = Vector3.zero;

				flipTimer = 0;

				AchievementTriggerManager.Instance.CheckTrigger("Clarkson Style");
			}
		}
		else
		{
			flipTimer = 0;
		}

		if (gameObject.tag == "PlayerCar" && ControlScript.Instance.multiPlayer)
		{
				float fSpeed = Mathf.Abs (forwardSpeed);
				float sSpeed = Mathf.Abs (sideSpeed);
				float uSpeed = Mathf.Abs (upSpeed);
				
				// The local multiplayer vehicle sends its rounded absolute side, up and forward
				// speeds, doubled, to the transform view for synchronization.
				photonTransform.SetSynchronizedValues(new Vector3(Mathf.Round(sSpeed) * 2, Mathf.Round(uSpeed) * 2, Mathf.Round(fSpeed) * 2), 0);
		}
	}

	/// <summary>
	/// Impact handling. A contact on a wheel or undertray collider counts as a wheel hit; any other
	/// contact can play a hit sound and sparks, add challenge damage, or start a crash.
	/// </summary>
	void OnCollisionEnter(Collision col)
	{
		bool wheel = false;
		if (col.contacts.Length > 0) {
			foreach (ContactPoint point in col.contacts) {
				if (point.thisCollider.GetType() == typeof(WheelCollider) || point.thisCollider.GetComponent<WheelEnhance>()) {
					wheel = true;
				}

				foreach(Collider undertrayCollider in undertrayColliders)
				{
					if (point.thisCollider == undertrayCollider) {
						wheel = true;
					}
				}
			}
			
			if (!wheel) {
				if (col.relativeVelocity.sqrMagnitude > 5 && hitSource && sparks) {
					if (colTime == 0) {
						if (!sparks.isPlaying) {
							sparks.transform.parent.localPosition = transform.InverseTransformPoint(col.contacts[0].point);
							sparks.transform.parent.localEulerAngles = transform.InverseTransformDirection(Quaternion.LookRotation(-col.contacts[0].normal, col.contacts[0].point - transform.position).eulerAngles);
							sparks.Play();
						}
						hitSource.transform.position = col.contacts[0].point;
						// Volume is sqrMagnitude*0.01 clamped to 0.1..1: a relative speed of about
						// 7 (squared 50) gives 0.5. Sparks are placed at the first contact only
						// when not already playing.
						hitSource.volume = Mathf.Clamp(Mathf.Max(5, col.relativeVelocity.sqrMagnitude) * 0.01f, 0.1f, 1f) * volumeFactor;
						hitSource.pitch = (0.8f + UnityEngine.Random.Range(0, 0.4f)) * Time.timeScale;
						hitSource.clip = hits[UnityEngine.Random.Range(0, hits.Length)];
						hitSource.Play();
						if (col.transform.tag == "LiteBikeTunnel")
						{
							AchievementTriggerManager.Instance.HitObjectLiteBikeTunnel = true;
						}
					}
					// Starts the 20-unit cooldown for any hard non-wheel hit, even one that made
					// no sound.
					colTime = 20;
				}
			}
			
			// Wheel-enhance contacts play a tyre or rim sound scaled by impact speed.
			if (col.contacts[0].thisCollider.GetComponent<WheelEnhance>()) {
				CarWheelScript wheelScript = col.contacts[0].thisCollider.transform.parent.GetComponent<CarWheelColScript>().visualWheel.GetComponent<CarWheelScript>();
				if (wheelScript.hitSnd && !wheelScript.hitSnd.isPlaying) {
					if (wheelScript.popped) {
						wheelScript.hitSnd.clip = wheelScript.rimSnd;
					} else {
						wheelScript.hitSnd.clip = wheelScript.tireSnd[UnityEngine.Random.Range(0, wheelScript.tireSnd.Length)];
					}
					wheelScript.hitSnd.volume = Mathf.Clamp(Mathf.Max(5, col.relativeVelocity.sqrMagnitude) / 100, 0.1f, 1f) * volumeFactor;
					wheelScript.hitSnd.pitch = 0.6f + wheelScript.hitSnd.volume * 0.4f * Time.timeScale;
					wheelScript.hitSnd.Play();
				}
			} else if (ControlScript.challengeMode && Vector3.Dot(col.contacts[0].normal, -transform.up) > -0.8f) {
				damage = Mathf.Clamp01(damage + Mathf.Min (0.2f, (col.relativeVelocity.magnitude / 2) * 0.005f * (Mathf.Abs (Vector3.Dot (col.relativeVelocity.normalized, col.contacts[0].normal)))));
			}

			if (!oneGrounded && !wheel && canCrash)
			{
				// An airborne body hit whose normal is not opposing the relative velocity, and not
				// against Spikes, a Dynamic Object or layer 8, starts a crash.
				if (Vector3.Dot(col.contacts[0].normal, col.relativeVelocity.normalized) > -0.3f && col.contacts[0].otherCollider.tag != "Spikes" && col.contacts[0].otherCollider.tag != "Dynamic Object") {
					if (col.contacts[0].otherCollider.attachedRigidbody ? col.contacts[0].otherCollider.attachedRigidbody.gameObject.layer != 8 : col.contacts[0].otherCollider.gameObject.layer != 8) {
						crashing = true;
					}
				}
			}

			if (crashing && col.contacts[0].otherCollider.tag == "Roll Camera")
			{
				rollCrash = true;
			}
		}
	}

	/// <summary>
	/// Sets colliding. A slow airborne contact starts a crash, sparks follow the first contact, and
	/// wheel-enhance contacts push the body.
	/// </summary>
	void OnCollisionStay(Collision stayCol) {
		colliding = true;

		if (stayCol.contacts.Length > 0) {
			if (canCrash) {
				if (rigidbody.velocity.sqrMagnitude < 5 && !oneGrounded && stayCol.contacts[0].otherCollider.tag != "Dynamic Object") {
					if (stayCol.contacts[0].otherCollider.attachedRigidbody ? stayCol.contacts[0].otherCollider.attachedRigidbody.gameObject.layer != 8 : stayCol.contacts[0].otherCollider.gameObject.layer != 8) {
						crashing = true;
					}
				}
			}

			if (crashing && stayCol.contacts[0].otherCollider && stayCol.contacts[0].otherCollider.tag == "Roll Camera")
			{
				rollCrash = true;
			}

			if (stayCol.contacts[0].thisCollider.GetType() != typeof(WheelCollider) && !stayCol.contacts[0].thisCollider.GetComponent<WheelEnhance>() && sparks && hitSource) {
						sparks.transform.parent.position = stayCol.contacts[0].point;
			}
		
			foreach (ContactPoint point in stayCol.contacts) {
		
				if (point.thisCollider && point.thisCollider.GetComponent<WheelEnhance>()) {
					CarWheelColScript colScript = point.thisCollider.transform.parent.GetComponent<CarWheelColScript>();
					if (!colScript.ebrake || !ebrakeButton) {
						float fric = 1;
						if (point.otherCollider.GetType() == typeof(TerrainCollider)) {
							if (point.otherCollider.GetComponent<Terrain>().terrainData.physicMaterial) {
								fric = point.otherCollider.GetComponent<Terrain>().terrainData.physicMaterial.dynamicFriction * 2.0f;
							} else {
								fric = 1;
							}
						} else if (point.otherCollider.GetType() == typeof(WheelCollider)) {
							fric = (point.otherCollider.GetComponent<CarWheelColScript>().grip + point.otherCollider.GetComponent<CarWheelColScript>().sideGrip) * 0.5f;
						} else {
							fric = point.otherCollider.material.dynamicFriction * 2;
						}
					
						// A capsule along z pushes along the wheel's up axis. Rolling faster than
						// the throttle, or undriven, it gives a speed-scaled impulse; driven under
						// throttle, it gives a force of 10000 * |accel|. Other capsules push along
						// the wheel's backward axis with the throttle. A rigidbody on the other
						// side gets the opposite push.
						if (point.thisCollider.GetComponent<CapsuleCollider>().direction == 2) {
							if (Mathf.Clamp01(Mathf.Abs (forwardSpeed * 0.1f)) > Mathf.Abs (accelConstant) || !colScript.driven) {
								rigidbody.AddForceAtPosition(Mathf.Clamp01 (Mathf.Abs(forwardSpeed * 0.1f)) * point.thisCollider.transform.up * 100 * (colScript.grip * fric) * fixedDelta, point.point, ForceMode.Impulse);
								if (point.otherCollider.rigidbody) {
									point.otherCollider.rigidbody.AddForceAtPosition(Mathf.Clamp01 (Mathf.Abs(forwardSpeed * 0.1f)) * -point.thisCollider.transform.up * 100 * (colScript.grip * fric) * fixedDelta, point.point, ForceMode.Impulse);
								}
							} else if (colScript.driven) {
								rigidbody.AddForceAtPosition(Mathf.Abs(accelConstant) * point.thisCollider.transform.up * 10000 * (colScript.grip * 0.5f * fric) * fixedDelta, point.point);
								if (point.otherCollider.rigidbody) {
									point.otherCollider.rigidbody.AddForceAtPosition(Mathf.Abs(accelConstant) * -point.thisCollider.transform.up * 10000 * (colScript.grip * 0.5f * fric) * fixedDelta, point.point);
								}
							}
						} else {
							rigidbody.AddForceAtPosition(accelConstant * (autoShift ? 1 : Mathf.Sign(gear)) * -point.thisCollider.transform.forward * (colScript.invert ? -1 : 1) * 10000 * (colScript.grip * 0.5f * fric) * fixedDelta, point.point);
							if (point.otherCollider.rigidbody) {
								point.otherCollider.rigidbody.AddForceAtPosition(accelConstant * (autoShift ? 1 : Mathf.Sign(gear)) * point.thisCollider.transform.forward * (colScript.invert ? -1 : 1) * 10000 * (colScript.grip * 0.5f * fric) * fixedDelta, point.point);
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Any contact ending clears colliding and rollCrash and stops the sparks.
	/// </summary>
	void OnCollisionExit() {
		colliding = false;
		rollCrash = false;
		if (sparks && hitSource && !sparks.isStopped) {
			sparks.Stop();
		}
	}

	/// <summary>
	/// Layer 4 marks water. Pickups apply only with ignition on. Destroy takes effect later, so
	/// each pickup is retagged at once to keep a second overlap from granting it again.
	/// </summary>
	void OnTriggerEnter(Collider trig) {
		if (trig.gameObject.layer == 4) {
			inWater = true;
		}

		if (ignition) {
			if (trig.tag == "Fuel Pickup") {
				fuel = Mathf.Min(fuel + 0.15f, 1);
				Destroy (trig.gameObject);
				trig.tag = "Untagged";
			} else if (trig.tag == "Boost Pickup") {
				boost = Mathf.Min(boost + 0.1f, 1);
				Destroy (trig.gameObject);
				trig.tag = "Untagged";
			} else if (trig.tag == "Repair Pickup") {
				damage = Mathf.Max(damage - 0.1f, 0);
				Destroy (trig.gameObject);
				trig.tag = "Untagged";
			}
		}
	}

	void OnTriggerExit(Collider trig) {
		if (trig.gameObject.layer == 4) {
			inWater = false;
		}
	}

	/// <summary>
	/// With canSink, Update rewrites ignition from wantsToBeOn every frame, so toggling wantsToBeOn
	/// is what takes effect.
	/// </summary>
	void ToggleIgnition() {
		if (canSink) {
			wantsToBeOn = wantsToBeOn ? false : true;
		} else {
			ignition = ignition ? false : true;
		}
	}

	/// <summary>
	/// More than two driven wheels share the torque: driveFactor = 2/(count * 0.75), so 3 gives
	/// about 0.89 and 4 or more gives about 0.67; one or two give 1.
	/// </summary>
	void RecalculateDriveFactor() {
		int count = 0;
		for (int i = 0; i < wheels.Length; i++) {
			if (wheelColScripts[i].driven) {
				count++;
			}
		}
		driveFactor = Mathf.Min (4, count) > 2 ? 2 / ((Mathf.Min (4, count) * 3) * 0.25f) : 1;
	}

	/// <summary>
	/// Applies one doppler level to every vehicle and wheel sound source that exists.
	/// </summary>
	void SetDoppler(float n) {
		if (hasEngine) {
			engine.dopplerLevel = n;
			engineIdle.dopplerLevel = n;
			engineOpen.dopplerLevel = n;
			engineIdleOpen.dopplerLevel = n;
			if (canBoost) {
				boostSnd.dopplerLevel = n;
				boostStartSource.dopplerLevel = n;
			}
		}

		if (reverseSnd) {
			reverseSnd.dopplerLevel = n;
		}
		if (hitSource) {
			hitSource.dopplerLevel = n;
		}
		if (spinWhoosh) {
			spinWhoosh.dopplerLevel = n;
		}

		foreach (Transform wheel in wheels) {
			CarWheelScript wheelScript = wheel.GetComponent<CarWheelColScript>().visualWheel.GetComponent<CarWheelScript>();
			if (wheelScript.doesSkid && wheelScript.screech) {
				wheelScript.screech.dopplerLevel = n;
			}
			if (wheelScript.popSound) {
				wheelScript.popSound.dopplerLevel = n;
			}
			if (wheelScript.hitSnd) {
				wheelScript.hitSnd.dopplerLevel = n;
			}
		}
	}

	/// <summary>
	/// Editor gizmos: camera frustums at camForward and camBack (the back one facing rearward), and
	/// the engine sound direction, mirrored when bilateral.
	/// </summary>
	void OnDrawGizmosSelected () {
		Gizmos.color = Color.magenta;
		Gizmos.matrix = Matrix4x4.TRS(transform.TransformPoint(camForward), transform.rotation, Vector3.one);
		Gizmos.DrawFrustum(Vector3.zero, 60, 2, 0, 1.77f);
		Gizmos.matrix = Matrix4x4.TRS(transform.TransformPoint(camBack), Quaternion.LookRotation (-transform.forward, transform.up), Vector3.one);
		Gizmos.DrawFrustum(Vector3.zero, 60, 2, 0, 1.77f);
		Gizmos.matrix = Matrix4x4.identity;

		if (engine) {
			Gizmos.color = Color.red;
			Gizmos.DrawRay(engine.transform.position, transform.TransformDirection(engineDirection) * 2);
			if (bilateralEngineSound) {
				Gizmos.DrawRay(engine.transform.position, transform.TransformDirection (-engineDirection) * 2);
			}
		}
	}
}
