/*
 * Moves and turns a camera each LateUpdate to follow a target transform, using settings copied
 * from a Camera3dSetup. ApplySetup and ApplySetupNoLerp copy a setup into private fields at once,
 * while LerpCameraSetup blends its numeric fields over LerpSpeed seconds; all three first stop
 * every running coroutine through StopSetupRoutines. LateUpdate turns the camera toward the target
 * plus lookAtOffset and clamps its angles. It then places a helper transform at target plus
 * offset, orbits it by rotateAroundAngle, and either snaps the camera there or SmoothDamps toward
 * it inside x and z limits from ClampRayCast. Jump input can hold the camera's height and pitch
 * until the player lands, and coroutines can freeze rotation, blend between targets or run a zoom
 * that suspends following.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.PostProcessing;


public class CameraFollow3D : CameraBehaviour {

    /// <summary>
    /// When true, LateUpdate re-applies currentCameraSetup every frame, so Inspector edits show at
    /// once; since that stops all coroutines and clears RotationFrozen each frame, a freeze delay,
    /// blend or zoom longer than a frame cannot finish meanwhile.
    /// </summary>
    public bool testMode = false;

    [HideInInspector]
	public Camera3dSetup originalSetup;
    /// <summary>
    /// Start copies this into originalSetup and applies it, so it is the setup the Reset methods
    /// return to.
    /// </summary>
    public Camera3dSetup currentCameraSetup = new Camera3dSetup();

    /// <summary>
    /// Overwritten by every setup apply or blend; LateUpdate orbits the helper position by this
    /// many degrees about the target.
    /// </summary>
    public float rotateAroundAngle = 0;
    public Vector3 rotateAroundAxis =  new Vector3(0,0,0);
    public bool followYOnJump = true;
    public Transform TargetCamPosParent;

	private Transform target;
	private Transform originalTarget;
	private Vector3 targetPosition;

    /// <summary>
    /// Height, depth and pitch captured at the start of a jump, held while dontFollowY is set.
    /// </summary>
    private float lastY = 0;
    private float lastZ = 0;
    private float lastXRot = 0;

    private Vector3 lookAtOffset;
    private Vector3 offset;

    private float smoothness = 0.1f;

    private bool clampAngle;
    private Vector3 maxClampAngle;
    private Vector3 minClampAngle;

    private bool allowRotation;
    public bool RotationFrozen = false;

    private bool applyLookOffset_X_ToCamPos;
    private bool applyLookOffset_Y_ToCamPos;
    private bool applyLookOffset_Z_ToCamPos;

    private bool softFollow;

    /// <summary>
    /// Delay in seconds before FreezeRotation sets RotationFrozen when a setup disallows rotation.
    /// </summary>
    private float freezeRotationAfter;

    private float speed;
    /// <summary>
    /// Skips the turn on the very first frame, so the camera keeps its scene rotation until it has
    /// one frame of clamping.
    /// </summary>
    private bool firstUpdate = true;

    [HideInInspector]
    public bool manipulating = false;
    /// <summary>
    /// Set when jump input starts a height hold; cleared once the player is grounded or no longer
    /// jumping.
    /// </summary>
    private bool dontFollowY = false;

    private bool normalMovement = true;

    /// <summary>
    /// Helper transform created in Start; its position is the desired camera spot before collision
    /// limits and smoothing.
    /// </summary>
    private Transform targetCamPos;

    /// <summary>
    /// Duration in seconds of LerpCameraSetup; for example 2 with a steady 60 fps takes about 120
    /// frames.
    /// </summary>
    private float lerpSpeed = 1f;

    /// <summary>
    /// Margins subtracted from wall hits in ClampRayCast; rightLimit shapes xMax and zMax,
    /// leftLimit shapes xMin and zMin.
    /// </summary>
    private float rightLimit = 0f;
    private float leftLimit = 0f;

    /// <summary>
    /// Only the live target changes; originalTarget keeps the setup's target, so ResetTarget
    /// returns to it.
    /// </summary>
    public void SetTarget(Transform newTarget)
    {
        target = newTarget;
    }

    public void ResetTarget()
    {
        target = originalTarget;
    }

    public Transform Target
    {
        get
        {
            return target;
        }
    }

    /// <summary>
    /// Smooth time passed to SmoothDamp in soft follow; larger values make the camera trail further
    /// behind.
    /// </summary>
    public float Smoothness{
		get{ return smoothness;}
		set{ smoothness = value;}
	}

    /// <summary>
    /// Every setup change stops all coroutines, which also ends a running lever zoom, setup blend
    /// or target blend, so the flags those restore on finishing are restored here, and the
    /// rotation is unfrozen.
    /// </summary>
    void StopSetupRoutines()
    {
        StopAllCoroutines();
        normalMovement = true;
        runningCutScene = false;
        lerpingTargets = false;
        RotationFrozen = false;
    }

	public void ApplySetup(Camera3dSetup setupInfo){
        StopSetupRoutines();

        currentCameraSetup = setupInfo;

        // With an existing, different target, the look-at point blends from the old target over
        // about a second, while the field assignments below switch the target itself at once.
        if (target !=null && setupInfo.target != null && target != setupInfo.target)
        {
            StartCoroutine(LerpBetweenTargets(target, setupInfo.target));
        }

        // A setup without a target falls back to the object tagged Player.
        target = setupInfo.target != null ? setupInfo.target : GameObject.FindGameObjectWithTag("Player").transform;

        // Recorded so that ResetTarget can undo a later SetTarget.
        originalTarget = target;
		
		offset= setupInfo.offset;
		lookAtOffset = setupInfo.lookAtOffset;
		clampAngle = setupInfo.clampAngle;
		maxClampAngle = setupInfo.maxClampAngle;
		minClampAngle = setupInfo.minClampAngle;
		allowRotation= setupInfo.allowRotation;
        applyLookOffset_X_ToCamPos = setupInfo.applyLookOffset_X_ToCamPos;
        applyLookOffset_Y_ToCamPos = setupInfo.applyLookOffset_Y_ToCamPos;
        applyLookOffset_Z_ToCamPos = setupInfo.applyLookOffset_Z_ToCamPos;
        softFollow = setupInfo.softFollow;
		freezeRotationAfter = setupInfo.freezeRotationAfter;
		speed = setupInfo.speed;
		smoothness = setupInfo.smoothness;
		collisionMask = setupInfo.collisionMask;
        rightLimit = setupInfo.rightLimit;
        leftLimit = setupInfo.leftLimit;

        rotateAroundAxis = setupInfo.RotateAroundAxis;
        rotateAroundAngle = setupInfo.Angle;

        // Starts the timer that ends rotation updates; StopSetupRoutines has just cleared any
        // earlier freeze.
        if (!allowRotation)
        {
            StartCoroutine(FreezeRotation());
        }
    }

    public void ApplySetupNoLerp(Camera3dSetup setupInfo)
    {
        StopSetupRoutines();

        currentCameraSetup = setupInfo;

        target = setupInfo.target != null ? setupInfo.target : GameObject.FindGameObjectWithTag("Player").transform;

        // Setting the look-at point here means LateUpdate needs no blend from a previous target.
        targetPosition = target.position;

        originalTarget = target;

        offset = setupInfo.offset;
        lookAtOffset = setupInfo.lookAtOffset;
        clampAngle = setupInfo.clampAngle;
        maxClampAngle = setupInfo.maxClampAngle;
        minClampAngle = setupInfo.minClampAngle;
        allowRotation = setupInfo.allowRotation;
        applyLookOffset_X_ToCamPos = setupInfo.applyLookOffset_X_ToCamPos;
        applyLookOffset_Y_ToCamPos = setupInfo.applyLookOffset_Y_ToCamPos;
        applyLookOffset_Z_ToCamPos = setupInfo.applyLookOffset_Z_ToCamPos;
        softFollow = setupInfo.softFollow;
        freezeRotationAfter = setupInfo.freezeRotationAfter;
        speed = setupInfo.speed;
        smoothness = setupInfo.smoothness;
        collisionMask = setupInfo.collisionMask;
        rightLimit = setupInfo.rightLimit;
        leftLimit = setupInfo.leftLimit;

        rotateAroundAxis = setupInfo.RotateAroundAxis;
        rotateAroundAngle = setupInfo.Angle;


        if (!allowRotation)
        {
            StartCoroutine(FreezeRotation());
        }
    }

    public float LerpSpeed{
        get{
            return lerpSpeed;
        }
        set{
            lerpSpeed = value;
        }
    }

    public void LerpToCameraSetup(Camera3dSetup setupInfo){
        StopSetupRoutines();
        StartCoroutine(LerpCameraSetup(setupInfo));
    }

    /// <summary>
    /// Blends offset, clamp angles, lookAtOffset, speed, smoothness and orbit angle from their
    /// current values to the setup's; rotateAroundAxis switches at once, while target, flags,
    /// limits, collisionMask and allowRotation keep their previous values. A lerpSpeed of 0 makes
    /// the step infinite, so the loop runs one frame and writes only the start values.
    /// </summary>
    IEnumerator LerpCameraSetup(Camera3dSetup setupInfo){        

        currentCameraSetup = setupInfo;

        float progress = 0f;

        Vector3 startOffset = offset;
        Vector3 startMaxClampAngle = maxClampAngle;
        Vector3 startMinClampAngle = minClampAngle;
        Vector3 startLookOffset = lookAtOffset;
        float startSpeed = speed;
        float startSmoothness = smoothness;

        rotateAroundAxis = setupInfo.RotateAroundAxis;
        float startRotateAroundAngle = rotateAroundAngle;

        while (progress < 1f)
        {
            offset = Vector3.Lerp(startOffset, setupInfo.offset, progress);
            maxClampAngle = Vector3.Lerp(startMaxClampAngle, setupInfo.maxClampAngle, progress);
            minClampAngle = Vector3.Lerp(startMinClampAngle, setupInfo.minClampAngle, progress);
            lookAtOffset = Vector3.Lerp(startLookOffset, setupInfo.lookAtOffset, progress);
            speed = Mathf.Lerp(startSpeed, setupInfo.speed, progress);
            smoothness = Mathf.Lerp(startSmoothness, setupInfo.smoothness, progress);
            rotateAroundAngle = Mathf.Lerp(startRotateAroundAngle, setupInfo.Angle, progress);

            progress += Time.deltaTime / lerpSpeed;
            yield return null;
        }

        // Checks the allowRotation already in force, since this blend never copies it from the new
        // setup.
        if (!allowRotation)
        {
            StartCoroutine(FreezeRotation());
        }
    }

    public void LerpResetSetup(){
        StopSetupRoutines();
        StartCoroutine(LerpCameraSetup(originalSetup));
    }

	/// <summary>
	/// True when any component of the SmoothDamp velocity exceeds 0.1 units per second; that
	/// velocity is only written in soft follow, so in direct follow it keeps its last value.
	/// </summary>
	public bool IsMoving {
		get{ 
			if(Mathf.Abs(CurrentCameraVelocity.x) > .1f || Mathf.Abs(CurrentCameraVelocity.y) > .1f || Mathf.Abs(CurrentCameraVelocity.z) > .1f ) {
				return true;
			}
			return false;
		}
	}
	public void UpdateOffset(Vector3 offset){
        this.offset = offset;
    }

    public void UpdateLookAtOffset(Vector3 lookAtOffset)
    {
        this.lookAtOffset= lookAtOffset;
    }

	public Vector3 LookAtOffset{
		get{ 
			return lookAtOffset;
		}
	}

	public Vector3 Offset{
		get{ 
			return offset;
		}
	}

	/// <summary>
	/// Once set, LateUpdate skips its whole rotation step, including the target position refresh
	/// and jump capture, until the next setup change.
	/// </summary>
	private IEnumerator FreezeRotation(){
		yield return new WaitForSeconds (freezeRotationAfter);
		RotationFrozen = true;
	}

	public void ResetCameraSetup(){
		ApplySetup (originalSetup);
	}

    public void ResetCameraSetupNoLerp()
    {
        ApplySetupNoLerp(originalSetup);
    }

    private bool lerpingTargets = false;
	private Vector3 CurrentCameraVelocity = Vector3.zero;

    /// <summary>
    /// Moves targetPosition from the old target's start position to the new target's live position;
    /// progress grows by deltaTime, so the blend takes about one second. Only the look-at point
    /// blends, since LateUpdate places the camera from target.position directly.
    /// </summary>
    IEnumerator LerpBetweenTargets(Transform currentTarget, Transform newTarget)
    {
        lerpingTargets = true;

        float progress = 0f;

        Vector3 currentTargetPos = currentTarget.position;

        while (progress < 1f)
        {
            progress += Time.deltaTime*1f;
            targetPosition = Vector3.Lerp(currentTargetPos, newTarget.position, progress);
            yield return null;
        }

        lerpingTargets = false;

    }

    void Start()
    {
        // The post-processing profile is fetched only when the component exists on this object.
        postBehaviour = GetComponent<PostProcessingBehaviour>();

        if(postBehaviour != null)
        {
            post = postBehaviour.profile;
        }

        normalMovement = true;
        // Creates the helper used as the desired camera position, under the assigned parent, else
        // an object named TargetCamPosParent, else a new object at the origin.
        GameObject temp = new GameObject();

        temp.name = "TargetCamPos";

        if(TargetCamPosParent == null)
        {
            GameObject camPosParent = GameObject.Find("TargetCamPosParent");

            if (camPosParent == null)
            {
                camPosParent = new GameObject();
                camPosParent.transform.position = new Vector3(0,0,0);
            }

            temp.transform.parent = camPosParent.transform;
        }
        else
        {
            temp.transform.parent = TargetCamPosParent;
        }

            targetCamPos = temp.transform;

        targetCamPos.position = transform.position;
        originalSetup = currentCameraSetup;

        ApplySetup(originalSetup);
    }

    public void LeverAnimation(){

        // Suspends following even if a zoom is already running, until ZoomOutAndIn finishes and
        // restores it.
        normalMovement = false;

        if (!runningCutScene)
        {
            runningCutScene = true;

            // The zoom target is 5 units along negative world z from the current camera position.
            Vector3 zoomOutPos = new Vector3(transform.position.x,
                    transform.position.y,
                    transform.position.z - 5f);

            StartCoroutine(ZoomOutAndIn(transform.position, zoomOutPos,2f));
        }
    }

    private bool runningCutScene = false;

    void LateUpdate()
    {

        if (testMode)
        {
            ApplySetup(currentCameraSetup);
        }

        if (normalMovement)
        {

            if (!RotationFrozen)
            {

                if (!lerpingTargets)
                {
                    // During a target blend the coroutine owns targetPosition, so it is not
                    // overwritten here.
                    targetPosition = target.position;
                }

                // Without Y follow on jump, the first jump frame captures height, depth and pitch
                // to hold; jumping is allowed when PlayerInput has no instance or its jump is not
                // disabled.
                if (!followYOnJump && InputManager.Jump)
                {
                    
                            if((PlayerInput.Instance != null && !PlayerInput.Instance.DisableJump) || PlayerInput.Instance == null)
                            {
                                if (!dontFollowY)
                                {
                                
                                    dontFollowY = true;
                                    lastY = targetCamPos.position.y;
                                    lastZ = targetCamPos.position.z;
                                    lastXRot = transform.localEulerAngles.x;
                                }
                            }

                }
               

                Vector3 lookAt = targetPosition + lookAtOffset;

                Vector3 direction = lookAt - transform.position;
                if (!firstUpdate)
                {
                    // Turns a fraction 1.5 times deltaTime of the way per frame, for example 0.025
                    // at 60 fps, so the view eases toward the look-at point.
                    transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(direction), 0.5f* (Time.deltaTime * 3));
                }
                else
                {
                    firstUpdate = false;
                }

                // Pitch is compared raw in the 0 to 360 range that localEulerAngles returns, so
                // the clamp limits must be given in that range.
                float clampedX = transform.localEulerAngles.x;
                if (clampedX > maxClampAngle.x)
                {
                    clampedX = maxClampAngle.x;
                }
                if (clampedX < minClampAngle.x)
                {
                    clampedX = minClampAngle.x;
                }

                // These locals hold signed yaw differences and are separate from the x limits of
                // the same names used later for position clamping; a negative xMax means the yaw
                // is past the maximum.
                float xMax = Mathf.DeltaAngle(transform.localEulerAngles.y, maxClampAngle.y);
                float xMin = Mathf.DeltaAngle(transform.localEulerAngles.y, minClampAngle.y);
                float clampedY = transform.localEulerAngles.y;
                if (xMax < 0)
                {
                    clampedY = maxClampAngle.y;
                    lookAt.x = Clamped.x;
                }
                if (xMin > 0)
                {
                    clampedY = minClampAngle.y;
                    lookAt.x = Clamped.x;
                }

                float zMax = Mathf.DeltaAngle(transform.localEulerAngles.z, maxClampAngle.z);
                float zMin = Mathf.DeltaAngle(transform.localEulerAngles.z, minClampAngle.z);
                float clampedZ = transform.localEulerAngles.z;
                if (zMax < 0)
                {
                    clampedZ = maxClampAngle.z;
                }
                if (zMin > 0)
                {
                    clampedZ = minClampAngle.z;
                }

                Vector3 newRotation = new Vector3(clampAngle ? clampedX : transform.localEulerAngles.x, clampAngle ? clampedY : transform.localEulerAngles.y, clampAngle ? clampedZ : transform.localEulerAngles.z);

                // While holding height, pitch stays at the value captured when the jump started.
                if (dontFollowY)
                {
                    newRotation = new Vector3(lastXRot, newRotation.y, newRotation.z);
                }

                transform.localEulerAngles = newRotation;
            }

            if (softFollow)
            {

                // Chosen components of lookAtOffset overwrite the offset field itself, so they
                // persist for later frames.
                if (applyLookOffset_X_ToCamPos || applyLookOffset_Y_ToCamPos || applyLookOffset_Z_ToCamPos)
                {
                    offset = new Vector3(applyLookOffset_X_ToCamPos ? lookAtOffset.x : offset.x,
                    applyLookOffset_Y_ToCamPos ? lookAtOffset.y : offset.y,
                    applyLookOffset_Z_ToCamPos ? lookAtOffset.z : offset.z);
                }

                targetCamPos.position = new Vector3(target.position.x + offset.x
                    , target.position.y + offset.y
                    , target.position.z + offset.z);

                // The height hold only pins while the player controller reports nothing below it.
                if (dontFollowY && !PlayerBehaviour.PlayerBehaviourInstance.MyController.collisions.below)
                {
                    
                    targetCamPos.position = new Vector3(targetCamPos.position.x,
                        lastY,
                        manipulating? lastZ : targetCamPos.position.z);
                }

                // Orbits the spot about the target; with offset (0,2,-5), axis up and 90 degrees,
                // the spot moves to (-5,2,0) relative to the target.
                targetCamPos.RotateAround(target.position, rotateAroundAxis, rotateAroundAngle);

                if (targetCamPos.position != transform.position)
                {
                    // ClampRayCast refreshes xMin, xMax, zMin and zMax before Clamped restricts
                    // the spot's x and z to them.
                    ClampRayCast();
                    Clamped = targetCamPos.position;
                    Clamped.x = Mathf.Clamp(targetCamPos.position.x, xMin, xMax);
                    Clamped.z = Mathf.Clamp(targetCamPos.position.z, zMin, zMax);

                    if (dontFollowY && !PlayerBehaviour.PlayerBehaviourInstance.MyController.collisions.below)
                    {
                        targetCamPos.position = new Vector3(targetCamPos.position.x,
                            lastY,
                            manipulating ? lastZ : targetCamPos.position.z);
                    }
                    else if (dontFollowY && !PlayerBehaviour.PlayerBehaviourInstance.isJumping)
                    {
                        Debug.Log("Keep following");
                        dontFollowY = false;
                    }

                    // Eases toward Clamped with smoothness as smooth time, carrying velocity
                    // across frames in CurrentCameraVelocity.
                    transform.position = Vector3.SmoothDamp(transform.position, Clamped, ref CurrentCameraVelocity, smoothness);
                }
                else if(dontFollowY && !PlayerBehaviour.PlayerBehaviourInstance.MyController.collisions.below)
                {
                    targetCamPos.position = new Vector3(targetCamPos.position.x,
                        lastY,
                        manipulating ? lastZ : targetCamPos.position.z);
                }
                else if(dontFollowY && PlayerBehaviour.PlayerBehaviourInstance.MyController.collisions.below)
                {
                    dontFollowY = false;
                }
            }
            else
            {
                if (applyLookOffset_X_ToCamPos || applyLookOffset_Y_ToCamPos || applyLookOffset_Z_ToCamPos)
                {
                    offset = new Vector3(applyLookOffset_X_ToCamPos ? lookAtOffset.x : offset.x,
                    applyLookOffset_Y_ToCamPos ? lookAtOffset.y : offset.y,
                    applyLookOffset_Z_ToCamPos ? lookAtOffset.z : offset.z);
                }

                // Direct follow: the camera snaps to the orbited spot each frame with no collision
                // limits or smoothing.
                Vector3 manipulatingPos = new Vector3(target.position.x + offset.x
                    , target.position.y + offset.y
                    , target.position.z + offset.z);

                // Here the height hold lasts while the player reports jumping, unlike soft follow,
                // which tests for ground below.
                if (dontFollowY && PlayerBehaviour.PlayerBehaviourInstance.isJumping)
                {
                    Debug.Log("Replace y: " + targetCamPos.position.y + " -> " + lastY);
                    manipulatingPos = new Vector3(target.position.x + offset.x
                    , lastY
                    , manipulating ? lastZ : target.position.z + offset.z);
                }
                else if (dontFollowY && !PlayerBehaviour.PlayerBehaviourInstance.isJumping)
                {
                    dontFollowY = false;
                }

                targetCamPos.position = manipulatingPos;
                targetCamPos.RotateAround(target.position, rotateAroundAxis, rotateAroundAngle);
                transform.position = targetCamPos.position;
            }
               CheckLimits();
        }
         

    }

    /// <summary>
    /// Moves the camera from startpos to endpos over seconds, waits two seconds, then back;
    /// SmoothStep clamps t, so each pass ends exactly on its end point. The camera returns to where
    /// it was at the call, not to the current follow spot.
    /// </summary>
    IEnumerator ZoomOutAndIn(Vector3 startpos, Vector3 endpos, float seconds)
    {
        float t = 0.0f;

        while (t <= 1.0f)
        {
            t += Time.deltaTime / seconds;
            transform.position = Vector3.Lerp(startpos, endpos, Mathf.SmoothStep(0.0f, 1.0f, t));
            yield return null;
        }

        yield return new WaitForSeconds(2);

        t = 0.0f;

        while (t <= 1.0f)
        {
            t += Time.deltaTime / seconds;
            transform.position = Vector3.Lerp(endpos,startpos, Mathf.SmoothStep(0.0f, 1.0f, t));
            yield return null;
        }

        normalMovement = true;

        runningCutScene = false;
    }

    /// <summary>
    /// Casts four 5 unit rays from 1 unit below the camera along negative and positive x and z
    /// against collisionMask. A hit sets a limit at the hit coordinate minus a margin; a miss
    /// leaves that side at plus or minus 999. For example a wall hit at x 3 with rightLimit 1 gives
    /// xMax 2.
    /// </summary>
    private void ClampRayCast()
    {
        RaycastHit hit;
        Vector3 underMe = transform.position;
            underMe.y -= 1;

        if (Physics.Raycast(underMe, Vector3.left, out hit, 5f, (int)collisionMask))
        {
            Debug.DrawLine(underMe, hit.point, Color.yellow);
            xMin = hit.point.x-leftLimit;
        }
        else
        {
            Debug.DrawRay(underMe, Vector3.left, Color.yellow);
            xMin = -999f;
        }

        if (Physics.Raycast(underMe, Vector3.right, out hit, 5f, (int)collisionMask))
        {
            xMax = hit.point.x- rightLimit;
            Debug.DrawLine(underMe, new Vector2(xMax, transform.position.y), Color.cyan);
        }
        else
        {
            Debug.DrawRay(underMe, Vector3.right, Color.cyan);
            xMax = 999f;
        }

        if (Physics.Raycast(underMe, Vector3.back, out hit, 5f, (int)collisionMask))
        {
            zMin = hit.point.z - leftLimit;
            Debug.DrawLine(underMe, hit.point, Color.blue);
        }
        else
        {
            Debug.DrawRay(underMe, Vector3.back, Color.blue);
            zMin = -999f;
        }

        if (Physics.Raycast(underMe, Vector3.forward, out hit, 5f, (int)collisionMask))
        {
            zMax = hit.point.z - rightLimit;
            Debug.DrawLine(underMe, hit.point, Color.blue);
        }
        else
        {
            zMax = 999f;
            Debug.DrawRay(underMe, Vector3.forward, Color.blue);
        }
    }
}
