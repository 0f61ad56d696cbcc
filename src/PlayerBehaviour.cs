/*
 * Drives a 2D or 3D platformer player each frame: it reads obtained items and caches components in
 * Initialize, then in Update computes velocity under gravity, runs the jump, lantern, knife and
 * umbrella states, sets animator parameters and moves through Controller2D. Horizontal motion is
 * smoothed toward directional input, while vertical motion comes from gravity and maxJumpVelocity,
 * which are derived from jump height and apex time. Outside input code feeds it through
 * SetDirectionalInput and OnJumpInputDown, which must run before Update sees the new input. Item
 * visibility is tracked through the m_Effects array of container children, which the effect
 * methods query to keep one effect active at a time.
 */
using System;
using UnityEngine;

[RequireComponent (typeof (Controller2D))]
public class PlayerBehaviour : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so when several instances exist the one that woke last is the one reachable
	/// here.
	/// </summary>
	public static PlayerBehaviour PlayerBehaviourInstance;
	#region Parameters
	[Space]
	[Header("Object reference")]
	public GameObject KobitoPlayer;
	public GameObject 	Player;
	public Transform 	Container;
	/* Cached components */
	[HideInInspector]public LedgeClimb			MyledgeClimb;
	[HideInInspector]public Health				MyHealth;
	[HideInInspector]public Rigidbody			MyRigidbody;

	public bool			ThreeDimensions	= false;
	public Vector3		MovementVector3D;

	[Space]
	[Header("Movement stuffs")]
	public float 		maxJumpHeight = 4;
	public float 		timeToJumpApex = 0.4f;
	private float 		m_BaseSpeed = 6;
	public 	float 		moveSpeed = 6;
	public	float 	rotation3DSpeed = 8;
	private	float 	accelerationTimeAirborne = .2f;
	private	float 	accelerationTimeGrounded = .06f;
	public	bool	useRelativeCameraControl = false;
	public	bool	UpdateRelativeCameraWhenStop = false;
	public  float   PreLandingDistance = 1.5f;
	public	bool	EnableTurnWhileJumping = false;
	public 	bool 	AbleToFall = true; // Ability to fall from platforms
	public 	bool	AbleToFallField {get{return this.AbleToFall;} set{this.AbleToFall = value;}}
	public 	bool 	IsCrawl{get;set;}
	public 	bool	ApplyGravity = true; // Apply gravity or not to player
	[HideInInspector]
	public 	float 	JumpHeight = 1.65f;

	private bool	changeRelativeCamera = false;
	private GameObject lastRelativeCamera = null;
	private Vector2 lastInputs = new Vector2();
	private Vector3 m_Velocity;
	private float 	gravity;
	private float 	maxJumpVelocity;
	private float 	velocityXSmoothing;
	private float 	velocityZSmoothing;
	private float 	movingVectorLength;
	private float	previousYVelocity;
	private bool	stopJumpHelper = false;
    [HideInInspector]
    public float	StartJumpHeight;

	[Space]
	[Header("Wall Jump and wall slide")]
	public bool 	EnableWallJump = false;
	public float 	wallSlideSpeedMax = 3;
	public float 	wallStickTime = .25f;
	public Vector3 	wallJumpClimb;
	public Vector3 	wallJumpOff;
	public Vector3 	wallLeap;

	[Header("Effects")]
	public bool FluteOn		= false;
	public bool TemariOn	= false;
	public bool LanternOn	= false;
	public bool KnifeOn		= false;
	public bool KobitoOn	= false;
	public bool HamsaOn		= false;
	public bool UmbrellaOn	= false;
	public bool MafuraOn	= false;
	public bool MaskOn		= false;
	public 	bool UmbrellaJumpOn = true;
	public 	float UmbrellaJumpForce = 15;
	public 	float UmbrellaMinMovement = 1; // minimum x axis movemente
	public bool KeepUmbrellaOpen = false;
	public bool KeepUmbrellaOpenField {get{return this.KeepUmbrellaOpen;} set{this.KeepUmbrellaOpen = value;}}
	public float FluteVelocity = 4;
	public float CrawlVelocity = 1.6f;
	/// <summary>
	/// Nine slots filled by Initialize: knife, umbrella, temari, lantern, kokeshi, flute, hamsa,
	/// mafura, mask, in that index order.
	/// </summary>
	private GameObject[] m_Effects = new GameObject[9];
	public Sprite DeniedImage;
	private	bool	isUmbrellaEnter = false;
	public 	float 	UmbrellaEnterTime;
	private bool	lastLantern = false;
	private bool	lastUmbrella = false;

	/* Cached components */
	[HideInInspector]public Controller2D 	MyController;
	[HideInInspector]public Animator 		Anim;
	public Animator		AnimField{get{return Anim;}}
	[HideInInspector]public AudioEvents		MyAudioEvents;

	/* Inputs */
	[Space]
	Vector3 directionalInput;
	float 	timeToWallUnstick;
	int 	wallDirX;
	bool 	wallSliding;
	bool 	TurnLeft = false;
	bool 	TurnRight = false;
	public bool isJumping = false;
	public bool DisableMovements = false;
	public bool DisableUpdate = false;
	private bool wait = false;
	private float waitTimer = 0;
	private float timeToWait = 0;
	/* Pow controll*/
	public bool UmbrellaJump;
	private float kinfeTimer = 0;
	#endregion
	#region MESH
	[SerializeField]private float CrawlCameraYoff;
	[SerializeField]private float CrawlCameraZoff;
	#endregion

	#region Shortcuts
	[HideInInspector]public GameObject KnifeItem;
	[HideInInspector]public GameObject UmbrellaItem;
	[HideInInspector]public GameObject TemariItem;
	[HideInInspector]public GameObject KokeshiItem;
	[HideInInspector]public GameObject FluteItem;
	[HideInInspector]public GameObject HamsaItem;
	[HideInInspector]public GameObject LanternItem;
	[HideInInspector]public GameObject MafuraItem;
	[HideInInspector]public GameObject MaskItem;
	#endregion
	#region Awake
	void Awake(){
		PlayerBehaviourInstance = this;
	}
	#endregion

	#region Start
	void Start()
	{	
		Initialize();
	}
	/// <summary>
	/// Must run before the first Update, since Update dereferences the cached Controller2D,
	/// Animator and UmbrellaItem set here.
	/// </summary>
	public void Initialize()
	{
		#region Collections
		FluteOn		= GameManagerScript.Instant.EffectsObtained.ObtainedItemList.Exists(x=>x.ItemName == "Flute");
		TemariOn	= GameManagerScript.Instant.EffectsObtained.ObtainedItemList.Exists(x=>x.ItemName == "Temari");
		LanternOn	= GameManagerScript.Instant.EffectsObtained.ObtainedItemList.Exists(x=>x.ItemName == "Lantern");
		UmbrellaOn	= GameManagerScript.Instant.EffectsObtained.ObtainedItemList.Exists(x=>x.ItemName == "Umbrella");
		KnifeOn		= GameManagerScript.Instant.EffectsObtained.ObtainedItemList.Exists(x=>x.ItemName == "Knife");
		KobitoOn	= GameManagerScript.Instant.EffectsObtained.ObtainedItemList.Exists(x=>x.ItemName == "Kobito");
		HamsaOn		= GameManagerScript.Instant.EffectsObtained.ObtainedItemList.Exists(x=>x.ItemName == "Hamsa");
		MafuraOn	= GameManagerScript.Instant.EffectsObtained.ObtainedItemList.Exists(x=>x.ItemName == "Mafura");
		MaskOn		= GameManagerScript.Instant.EffectsObtained.ObtainedItemList.Exists(x=>x.ItemName == "UboaMask");

		#endregion

		MyController		= GetComponent<Controller2D>();
		Anim				= transform.GetChild (0).GetComponent<Animator> ();
		MyAudioEvents		= transform.GetChild (0).GetComponent<AudioEvents> ();
		MyledgeClimb		= transform.GetChild (0).GetComponent<LedgeClimb>();
		MyHealth			= GetComponent<Health>();
		MyRigidbody			= GetComponent<Rigidbody>();

		MyController.thirdDimension = ThreeDimensions;
		// Constant-acceleration kinematics: with maxJumpHeight 4 and timeToJumpApex 0.4, gravity
		// is -(8)/0.16 = -50 and maxJumpVelocity is 50 * 0.4 = 20.
		gravity = -(2 * maxJumpHeight)/Mathf.Pow(timeToJumpApex, 2);
		maxJumpVelocity = Mathf.Abs(gravity) * timeToJumpApex;
		// Overwrites the inspector value; with maxJumpHeight 4 it becomes 3.9, the target height
		// used by the jump helper in CalculateVelocity.
		JumpHeight = maxJumpHeight - 0.1f; //Based on the maximum jump
		// Captures the speed ResetSpeed restores, so a ChangeSpeed call made before Initialize
		// would become the new base.
		m_BaseSpeed = moveSpeed;
		IsCrawl = false;
		UmbrellaJump = false;

		// The first seven children must exist under Container, because calling .gameObject on a
		// failed Find throws.
		m_Effects[0] = KnifeItem 	= Container.Find("Knife").gameObject;
		m_Effects[1] = UmbrellaItem = Container.Find("Umbrella").gameObject;
		m_Effects[2] = TemariItem 	= Container.Find("Temari").gameObject;
		m_Effects[3] = LanternItem 	= Container.Find("Lantern").gameObject;
		m_Effects[4] = KokeshiItem 	= Container.Find("Kokeshi").gameObject;
		m_Effects[5] = FluteItem 	= Container.Find("Flute").gameObject;
		m_Effects[6] = HamsaItem 	= Container.Find("Hamsa").gameObject;
		// Mafura and Mask get inactive placeholders when absent, so the lookups below succeed and
		// the placeholders never count as an active effect.
		if(Container.Find("Mafura") == null){
			GameObject tmp 	= new GameObject("Mafura");
			tmp.transform.parent = Container;
			tmp.SetActive(false);
			Debug.LogWarning("Created temporary Mafura object.");
		}
		if(Container.Find("Mask") == null){
			GameObject tmp 	= new GameObject("Mask");
			tmp.transform.parent = Container;
			tmp.SetActive(false);
			Debug.LogWarning("Created temporary Mask object.");
		}
		m_Effects[7] = MafuraItem 	= Container.Find("Mafura").gameObject;
		m_Effects[8] = MaskItem 	= Container.Find("Mask").gameObject;
	}
	#endregion

	#region Update
	void Update()
	{
		#region DimensionChange
		// Synced before the pause check so the controller mode stays current even while time is
		// stopped.
		MyController.thirdDimension = ThreeDimensions;
		#endregion

		if(Time.timeScale == 0)
			return;

		#region MASH
		// The pinch mask starts only when no jump, open umbrella, lantern input, or flute, knife
		// or mask animation is in progress.
		if(InputManager.PinchDown && !isJumping && !UmbrellaItem.activeSelf && !InputManager.Lantern && !Anim.GetBool("Flute") && !Anim.GetBool("Knife") && !Anim.GetBool("Mask")){
			GameManagerScript.Instant.StartPinchCircleMask(Anim);
		}
		#endregion

		// Calculate the player's velocity

		CalculateVelocity ();
		Jump();
		Lantern();
		Knife();		
		Umbrella();

		#region Animation stuffs
		if(ThreeDimensions)
		{
			// Only the horizontal x and z parts count; this reads MovementVector3D as left by the
			// previous MotionThree call or by outside code, before this frame's motion runs.
			movingVectorLength = new Vector3(MovementVector3D.x, MovementVector3D.z).magnitude;
			// Three bands: at least 0.3 without walk key or run lock plays the run blend (1), any
			// smaller nonzero length plays walk (0.3), zero plays idle.
			if( movingVectorLength >= 0.3f &&  !Input.GetButton("KeyboardShift") && !PlayerInput.Instance.DisableRun){
				Anim.SetFloat ("isMoving", 1f);
			}
			else if(movingVectorLength > 0f)
			{
				Anim.SetFloat ("isMoving", 0.3f);
			}
			else
			{
				Anim.SetFloat ("isMoving", 0f);
			}
		}
		else
		{
			// Touching a wall in 2D forces idle so the run cycle does not play while pushing
			// against it.
			if(MyController.collisions.left || MyController.collisions.right)
			{
				Anim.SetFloat ("isMoving", 0f);
			}
			else
			{
				Anim.SetFloat ("isMoving", Mathf.Abs(directionalInput.x));
			}		
		}
		#endregion

		// While movement is disabled or Wait has been called, velocity is still computed but no
		// Move happens.
		if(!DisableMovements && !wait)
		{
			if(ThreeDimensions)
			{
				MotionThree();
			}
			else
			{
				Turn();
				MyController.Move (m_Velocity * Time.deltaTime, directionalInput, false);
			}
		}

		//Remove the gravity when collide
		if(MyController.collisions.above || MyController.collisions.below)
		{
			if(MyController.collisions.slidingDownMaxSlope)
			{
				// On a slope too steep to stand on, adds the slope-normal share of gravity back
				// instead of zeroing, so the player keeps sliding down.
				m_Velocity.y += MyController.collisions.slopeNormal.y * -gravity * Time.deltaTime;
			}
			else
			{
				MovementVector3D.y = m_Velocity.y = 0;
			}
		}

		Fall ();

		Anim.SetBool ("Grounded", MyController.collisions.below);
	}
	#endregion
	#region LateUpdate
	void LateUpdate(){
		// Removes any roll the physics or rotations may add, keeping the player upright.
		transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, 0);
	}
	#endregion

	#region Turn
	void Turn ()
	{
		// Rotates the model child at 700 degrees per second toward the target yaw; once it is
		// reached exactly, the angle is snapped and the flag cleared so later frames skip it.
		if (TurnLeft)
		{
			if (transform.GetChild (0).eulerAngles.y != 270) {
				transform.GetChild (0).rotation = Quaternion.RotateTowards (transform.GetChild (0).rotation, Quaternion.Euler (0, 270, 0), 700 * Time.deltaTime);
			} else {
				transform.GetChild (0).eulerAngles = new Vector3 (0, 270, 0);
				TurnLeft = false;
			}
		}
		if (TurnRight)
		{
			if (transform.GetChild (0).eulerAngles.y != 90) {
				transform.GetChild (0).rotation = Quaternion.RotateTowards (transform.GetChild (0).rotation, Quaternion.Euler (0, 90, 0), 700 * Time.deltaTime);
			} else {
				transform.GetChild (0).eulerAngles = new Vector3 (0, 90, 0);
				TurnRight = false;
			}
		}
	}
	#endregion
	#region Jump
	void Jump()
	{
		if(!DisableMovements)
		{
			// Animator's isJumping is held true for at most one Update, acting as a short pulse.
			if(Anim.GetBool("isJumping"))
			{
				Anim.SetBool("isJumping", false);
			}

			// Landing is detected while falling and within 0.3 of the ground, slightly before
			// actual contact.
			if(m_Velocity.y < 0 && isJumping && MyController.GroundDistance() <= 0.3f)
			{
				isJumping = false;
				Anim.SetBool ("isJumping", false);
			}
		}
		else
		{
			isJumping = false;
		}
	}
	#endregion
	void Fall()
	{
		if(!AbleToFall){
			return;
		}
		if(MyController.collisions.below){
			Anim.SetBool("Fall", false);
			return;
		}
		if(MyController.GroundDistance() <= 0.3f){
			Anim.SetBool("Fall", false);
			return;
		}
		// During a jump the fall animation plays only when the ground is more than 2 units away,
		// so short hops skip it.
		if(isJumping){
			if(MyController.GroundDistance() > 2){
				Anim.SetBool("Fall", true);
			}	
			else{
				Anim.SetBool("Fall", false);
			}
		}
		else{
			Anim.SetBool("Fall", true);
		}
	}

	#region Set player looking
	void SetMashOrientation(){
		// Facing changes only on the ground, under the umbrella, or when mid-air turning is
		// enabled; with Temari held the right stick sets facing instead of movement.
		if(MyController.collisions.below || Anim.GetBool("Umbrella") || Anim.GetBool("UmbrellaJump") || EnableTurnWhileJumping){	
			if(InputManager.Temari && TemariOn){
				if(InputManager.RightX < 0){
					TurnLeft  = true;
					TurnRight = false;
				}	
				else if(InputManager.RightX > 0){
					TurnRight = true;
					TurnLeft  = false;
				}	
			}
			else{
				if(directionalInput.x < 0){
					TurnLeft  = true;
					TurnRight = false;
				}	
				else if(directionalInput.x > 0){
					TurnRight = true;
					TurnLeft  = false;
				}	
			}
		}
	}
	#endregion

	#region Velocity
	void CalculateVelocity()
	{
		float targetVelocityX = directionalInput.x * moveSpeed;
		// SmoothDamp uses a shorter time on the ground (0.06 s) than in the air (0.2 s), so air
		// control responds more slowly.
		m_Velocity.x = Mathf.SmoothDamp (m_Velocity.x, targetVelocityX, ref velocityXSmoothing, (MyController.collisions.below)? accelerationTimeGrounded : accelerationTimeAirborne);

		if(ApplyGravity)
		{
			if(MyController.collisions.below)
			{
				stopJumpHelper = false;
            }
            // The frame vertical velocity turns positive from zero or below marks takeoff and
            // records the starting height.
            if (m_Velocity.y > 0 && previousYVelocity <= 0)
            {
                StartJumpHeight = this.transform.position.y;
                DebugExtension.DebugPoint(Anim.transform.position, Color.red, 1f, 1f, false);
                DebugExtension.DebugPoint(Anim.transform.position + new UnityEngine.Vector3(0f, JumpHeight * (UmbrellaJump ? 1.5f : 1f), 0f), Color.blue, 1f, 1f, false);
            }

            m_Velocity.y += gravity * Time.deltaTime;

			// Jump helper: at the apex frame, where velocity crosses from positive to negative, if
			// the player has risen less than JumpHeight (times 1.5 during an umbrella jump) and is
			// not under a ceiling, the JumpHeight value is reused as a new upward velocity.
			// Example: JumpHeight 3.9, risen 3.0 at apex, velocity becomes 3.9; takeoff height is
			// kept because previousYVelocity is then positive.
			if(!stopJumpHelper && previousYVelocity > m_Velocity.y && previousYVelocity > 0 && m_Velocity.y < 0 && (transform.position.y - StartJumpHeight < JumpHeight * (UmbrellaJump ? 1.5f : 1f) && !MyController.collisions.above))
			{
                DebugExtension.DebugPoint(Anim.transform.position, Color.green, 0.2f, 1f, false);
                DebugExtension.DebugPoint(Anim.transform.position + new UnityEngine.Vector3(0f, JumpHeight * (UmbrellaJump ? 1.5f : 1f) - (transform.position.y - StartJumpHeight), 0f), Color.magenta, 0.2f, 1f, false);
				m_Velocity.y = JumpHeight * (UmbrellaJump ? 1.5f : 1f);
            }
			else if(MyController.collisions.above)
			{
				// Hitting a ceiling blocks the helper until the player is grounded again.
				stopJumpHelper = true;
			}


			// Stored after gravity and the helper so the next frame compares against this frame's
			// final value.
			previousYVelocity = m_Velocity.y;
        }
    }
	#endregion
	#region Movement 3D
	void MotionThree()
	{
		if(useRelativeCameraControl){
			// With this option the camera reference changes only while the stick is idle (or
			// before any is set), so held input keeps the frame of the camera that was active when
			// movement began.
			if(UpdateRelativeCameraWhenStop){
				if((InputManager.LeftX == 0 && InputManager.LeftY == 0) || lastRelativeCamera == null){
					lastRelativeCamera = Camera.main.gameObject;
				}
			}	
			else{
				lastRelativeCamera = Camera.main.gameObject;
			}

			// Camera axes are flattened onto the ground plane and renormalized so camera pitch
			// does not slow movement.
			Vector3 tmpCamForwardv3 = new Vector3(lastRelativeCamera.transform.forward.x, 0, lastRelativeCamera.transform.forward.z).normalized;
			Vector3 tmpCamRightv3	= new Vector3(lastRelativeCamera.transform.right.x, 0, lastRelativeCamera.transform.right.z).normalized;
			MovementVector3D = tmpCamForwardv3 * InputManager.LeftY + tmpCamRightv3 * InputManager.LeftX;
		}	
			
		if(movingVectorLength >= 0.3f &&  !Input.GetButton("KeyboardShift") && !PlayerInput.Instance.DisableRun){		
			// With moveSpeed 6, running moves at 6.6 and walking at 1.8; zero length leaves the
			// vector unscaled.
			MovementVector3D = MovementVector3D.normalized * moveSpeed * 1.1f;
		}
		else if(movingVectorLength > 0f)
		{
			MovementVector3D = MovementVector3D.normalized * moveSpeed * 0.3f;
		}

		// Vertical part comes from the gravity and jump velocity computed in CalculateVelocity.
		MovementVector3D.y = m_Velocity.y;

		// Turning only on stick input keeps the last facing when the player stops.
		if(InputManager.LeftX != 0 || InputManager.LeftY != 0){
			Turn3D(MovementVector3D);
		}

		MyController.Move (MovementVector3D * Time.deltaTime, MovementVector3D, false);

	}

	#endregion 
	void Turn3D(Vector3 dir)
	{
		// Flattened so the model only yaws toward the movement direction.
		dir.y = 0;
		Quaternion tmpRot = Quaternion.LookRotation(dir);						
		transform.GetChild(0).rotation = Quaternion.Slerp(transform.GetChild(0).rotation, tmpRot, rotation3DSpeed * Time.deltaTime);
		Debug.DrawRay(transform.localPosition, dir, Color.red);
	}
	void Turn3DForward()
	{
		transform.GetChild(0).eulerAngles = Vector3.zero;
	}
	#region Effects
	void Knife(){
		// Knife use is ground only; in the air the animator flag keeps whatever value it had.
		if(MyController.collisions.below == false){
			return;
		}
		if(InputManager.DeactiveInputs || PlayerInput.Instance.ForceInput || InputManager.DeactivateEffects){
			Anim.SetBool("Knife", false);
			return;
		}
		if(KnifeOn){
			// Only the object named "Player" may use the knife, which excludes the small form.
			if(InputManager.Knife && gameObject.name == "Player"){			
				Anim.SetBool("Knife",true);
			}	
			else{
				Anim.SetBool("Knife",false);
			}
		}
	}
	void Umbrella(){
		// Forcing the umbrella open skips every input and blocking check below.
		if(KeepUmbrellaOpen){
			Anim.SetBool("Umbrella", true);
			return;
		}
		if(InputManager.DeactiveInputs || PlayerInput.Instance.ForceInput || InputManager.DeactivateEffects){
			Anim.SetBool("UmbrellaJump", false);
			Anim.SetBool("Umbrella", false);
			return;
		}
		if(UmbrellaOn){
			if(this.gameObject.name != "Player"){
				Debug.Log("When you are in kobito mode you are not able to use the umbrella!");
				return;
			}
			// Any other visible effect object blocks umbrella handling this frame.
			if(IsUsingAnyEffect("Umbrella")){
				return;
			}
			if(MyController.collisions.below == false){
				// Leaving the ground with the umbrella open turns it into a cancel; on the next
				// airborne frame the cancel flag is cleared.
				if(Anim.GetBool("Umbrella")){
					Anim.SetBool("UmbrellaCancel", true);
					Anim.SetBool("Umbrella", false);
				}
				else{
					Anim.SetBool("UmbrellaCancel", false);
				}
				if(InputManager.UmbrellaJumpDown && UmbrellaJumpOn){
					Anim.SetBool("UmbrellaJump", true);
				}
				if(InputManager.UmbrellaJumpUP)
				{
					Anim.SetBool("UmbrellaJump", false);
				}
				else if(InputManager.Jump && UmbrellaJump)
				{
					UmbrellaBoostUp();
				}
			}
			else
			{
				Anim.SetBool("UmbrellaJump", false);
				if(InputManager.Umbrella){			
					Anim.SetBool("Umbrella",true);
				}	
				else
				{
					Anim.SetBool("Umbrella",false);
					// Every grounded frame without umbrella input refreshes UmbrellaEnterTime, so
					// the boost window counts from the last such frame.
					UmbrellaJump = false;
					UmbrellaEnterTime = Time.time;
				}
			}
		}
	}
	void Flute(){
		if(FluteOn){
			if(InputManager.Flute && gameObject.name == "Player"){
				m_Velocity = Vector3.zero;
				// Freezes velocity and disables input movement while the flute plays; movement is
				// restored only on the frame the flute animation ends.
				InputManager.DisableMovements = true;
				Anim.SetBool("Flute",true);	
			}			
			else{
				if(Anim.GetBool("Flute")){
					InputManager.DisableMovements = false;
				}
				Anim.SetBool("Flute",false);
			}
		}
	}
	void Lantern(){
		if(MyController.collisions.below == false){
			// First airborne frame with the lantern up raises the cancel flag; the following
			// airborne frame clears both flags.
			if(Anim.GetBool("Lantern") && !Anim.GetBool("LanternCancel")){
				Anim.SetBool("LanternCancel", true);
			}
			else{
				Anim.SetBool("Lantern", false);
				Anim.SetBool("LanternCancel", false);
			}	

			return;
		}
		if(InputManager.DeactiveInputs || PlayerInput.Instance.ForceInput || InputManager.DeactivateEffects){
			Anim.SetBool("Lantern", false);
			return;
		}
		if(LanternOn){
			if(InputManager.Lantern && gameObject.name == "Player"){
				Anim.SetBool("Lantern",true);
			}		
			else
			{
				Anim.SetBool("Lantern",false);
			}
			lastLantern = Anim.GetBool("Lantern");
		}
	}

	#endregion
	/// <summary>
	/// Returns true when any active effect object has a name other than toExclude; with the default
	/// empty string any active effect counts.
	/// </summary>
	public bool IsUsingAnyEffect(string toExclude = ""){
		for(int i = 0; i < m_Effects.Length; i++){
			if(m_Effects[i] != null && m_Effects[i].activeSelf == true){
				if(m_Effects[i].name != toExclude){
					return true;
				}
			}
		}
		return false;
	}
	/// <summary>
	/// Matches by GameObject name, so for the mask the name is "Mask", not the item name
	/// "UboaMask".
	/// </summary>
	public bool IsUsingEffect(string effect = ""){
		for(int i = 0; i < m_Effects.Length; i++){
			if(m_Effects[i] != null && m_Effects[i].activeSelf == true){
				if(m_Effects[i].name == effect){
					return true;
				}
			}
		}
		return false;
	}
	public void ChangeSpeed(float speed){
		moveSpeed = speed;
	}
	public void ResetSpeed()
	{
		moveSpeed = m_BaseSpeed;
	}

	#region Utility functions
	/// <summary>
	/// Blocks movement in Update and grounded jumps in OnJumpInputDown; timeToWait is only stored
	/// here.
	/// </summary>
	public void Wait(float time)
	{
		wait = true;
		timeToWait = time;
	}
	public float VerticalVelocity(){
		return m_Velocity.y;
	}
	public void VerticalVelocity(float vel){
		m_Velocity.y = vel;
	}
	public void SetDirectionalInput(Vector3 input) {
		directionalInput = input;
		// Facing is updated at input time, not in Update.
		SetMashOrientation();
	}
		
	public void OnJumpInputDown(float addforce = 0) 
	{
		if (wallSliding) {
			// Wall jump choice depends on input relative to the wall side: toward it climbs, none
			// drops off, away leaps.
			if (wallDirX == directionalInput.x) {
				m_Velocity.x = -wallDirX * wallJumpClimb.x;
				m_Velocity.y = wallJumpClimb.y;
			} 
			else if (directionalInput.x == 0) {
				m_Velocity.x = -wallDirX * wallJumpOff.x;
				m_Velocity.y = wallJumpOff.y;
			} 
			else {
				m_Velocity.x = -wallDirX * wallLeap.x;
				m_Velocity.y = wallLeap.y;
			}
		}
		if (MyController.collisions.below)
		{
			if (MyController.collisions.slidingDownMaxSlope)
			{
				// On a steep slope the jump goes along the slope normal unless the input pushes
				// into the slope, in which case nothing happens.
				if (directionalInput.x != -Mathf.Sign(MyController.collisions.slopeNormal.x))
				{ // not jumping against max slope
					m_Velocity.y = maxJumpVelocity * MyController.collisions.slopeNormal.y;
					m_Velocity.x = maxJumpVelocity * MyController.collisions.slopeNormal.x;
				}
			}
			else if(!DisableMovements && !wait)
			{
				// Threshold picks the moving jump animation over the standing one; either way
				// vertical velocity becomes maxJumpVelocity (20 with defaults).
				if (Mathf.Abs (directionalInput.x) > 0.301f) {
					Anim.Play ("Jump");
				} else {
					Anim.Play ("JumpStay");
				}
				isJumping = true;
				m_Velocity.y = maxJumpVelocity;
			}
		}
	}
	public void PushBackPlayer(float delay = 0.1f)
	{
		// Invoke locates the method by name, so renaming PushBack breaks this delayed call.
		Invoke("PushBack", delay);
	}
	public void PushBack()
	{
		// Gambiarra to push the player
		InputManager.DeactiveInputs = false;
		// Adds 50 units per second to the left; SmoothDamp in CalculateVelocity then eases
		// horizontal velocity back to the input target.
		m_Velocity += Vector3.left * 50;
	}
	public void UmbrellaBoostUp(){ //for UmbrellaAnim
		//BOOST INITIAL JUMP
		m_Velocity.x += (Mathf.Abs(m_Velocity.x) <= UmbrellaMinMovement)? UmbrellaMinMovement * (transform.GetChild(0).localEulerAngles.y > 95? -1 : 1) : 0;
		if(m_Velocity.y <= -0.01f){
			// Any downward speed is limited to a -2 glide.
			m_Velocity.y = -2;
		}
		if(Mathf.Abs(Time.time - UmbrellaEnterTime) <= 0.6f){
			// Within 0.6 s of UmbrellaEnterTime, lift decays by 35 per second: force 15 after 0.2
			// s gives 15 - 7 = 8. After 0.4 s it is 15 - 14 = 1, which is at most 1, so the next
			// line subtracts it again and leaves 0.
			m_Velocity.y = UmbrellaJumpForce - (Mathf.Abs(Time.time - UmbrellaEnterTime) * 35);
			if(m_Velocity.y <= 1){
				m_Velocity.y -= UmbrellaJumpForce - (Mathf.Abs(Time.time - UmbrellaEnterTime) * 35);
			}
		}
	}
	public bool IsRunning(){
		// Sums x and z before taking the absolute value, so 1.36 is the running threshold for that
		// combined value.
		float tmpVel = Mathf.Abs(m_Velocity.x + m_Velocity.z);
		if(tmpVel >= 1.36f){
			return true;
		}
		else{
			return false;
		}
	}
	public bool IsWalking(){
		float tmpVel = (m_Velocity.x + m_Velocity.z);
		// Walking means the signed sum lies above 0.1 and at most 1.
		if(tmpVel <= 1 && tmpVel > 0.1f){
			return true;
		}
		else{
			return false;
		}
	}
	public void TurnLeftFuncion(){
		// Turns by at most 700 degrees per second per call, so callers must repeat it each frame
		// until the snap at 270 is reached.
		if (Anim.transform.eulerAngles.y != 270) {
			Anim.transform.rotation = Quaternion.RotateTowards (Anim.transform.rotation, Quaternion.Euler (0, 270, 0), 700 * Time.deltaTime);
		} else {
			Anim.transform.eulerAngles = new Vector3 (0, 270, 0);
		}
	}
	#endregion
	public void SetUseCameraRelativeInputs(bool value)
	{
		useRelativeCameraControl = value;
	}
	public void SetApplyGravity(bool value)
	{
		ApplyGravity = value;
	}
	#region Player animation control
	public void SetMadotsukiModelActive(bool active)
	{
		// Toggles the Animator's object, which is the first child holding the model.
		Anim.gameObject.SetActive(active);
	}
	#endregion
}
