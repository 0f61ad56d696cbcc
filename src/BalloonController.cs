/*
 * Runs a rideable balloon as a state machine over BalloonState. Interact starts InteractRoutine
 * only while Waiting. That routine and its child coroutines turn the camera, glide the balloon to
 * the player, switch to GoingUp after two seconds and then parent the player to the balloon.
 * Update then drives the ride: rise to flightHeight, fly with a bobbing vertical motion steered by
 * the stick, descend, release the player, float away, and after ResetBalloon return to the start
 * pose. The states share risingSpeed, cV and moveDirection, and set global InputManager and
 * PlayerBehaviour flags that only the landing and interrupt paths clear.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BalloonController : MonoBehaviour
{
    /// <summary>
    /// When true, the player model is first turned to match the balloon's rotation, and the heading
    /// is read only after StartGoingUp finishes. When false, the camera turn, the balloon glide and
    /// the start animation all begin in the same frame.
    /// </summary>
    public bool rotatePlayerInBalloonDirection = false;
    public bool useRelativeCameraControl = true;
    public float flightTime = 5f;
    /// <summary>
    /// Both the GoingUp ceiling and the whip turning points are measured from startPos.y, the
    /// position recorded in Start.
    /// </summary>
    [Tooltip("Gets added to the current y-position as limit.")]
    public float flightHeight = 5f;
    /// <summary>
    /// Scales horizontal movement in every moving state, and while Flying it scales the whole cV
    /// vector, so it also scales the vertical bobbing speed.
    /// </summary>
    public float moveSpeed = 2f;
    /// <summary>
    /// Start sets this to Waiting; Interact only begins a ride while it is Waiting.
    /// </summary>
    public BalloonState currentState = BalloonState.Invalid;
    /// <summary>
    /// Length of the downward ground ray cast from raycastOffset. The landing checks add
    /// rayLengthForStartAnim or rayLengthForUnchildPlayer to it, so those two trigger higher above
    /// the ground.
    /// </summary>
    public float raycastLength = 1f;
    /// <summary>
    /// Upper limit, in degrees, on how far stick input can bend the flight direction away from
    /// moveDirection.
    /// </summary>
    public float maxAngleRotation = 20f;
    public float targetCameraAngle = 0f;
    public float rayLengthForStartAnim = 1f;
    public float rayLengthForUnchildPlayer = 1f;
    /// <summary>
    /// Percentage of the way from startPos.y to the ceiling at which a sinking balloon turns back
    /// up. For example, start y 0, flightHeight 5 and 80 give a turning height of 4.
    /// </summary>
    public float whipAtPercentage = 80f;
    /// <summary>
    /// Rate per second at which cV.y changes while bobbing. maxWhipVelo bounds cV.y to plus or
    /// minus that value.
    /// </summary>
    public float whipSpeed = 1f;
    public float maxWhipVelo = 2f;
    public Vector3 raycastOffset;
    public Vector3 obstacleRaycastOffset;
    /// <summary>
    /// Used only by the three obstacle rays. Ground rays use layer 9 directly.
    /// </summary>
    public LayerMask obstacleLayerMask;
    public ShowAndHide prompt;
    public AudioTriggerSystem flyLoopSound;
    public DisableJumpOnEnable DisableJump;

    /// <summary>
    /// Read from the player singleton on every access rather than cached.
    /// </summary>
    public Animator madotsukiAnimator
    {
        get{return PlayerBehaviour.PlayerBehaviourInstance.Anim;}
    }

    /// <summary>
    /// Set when InteractRoutine starts and cleared only in ResetBalloon, so Interact does nothing
    /// from ride start until the balloon is back home.
    /// </summary>
    bool interacting;

    Vector3 startPos;
    Quaternion startAngles;
    /// <summary>
    /// Vertical speed shared by GoingUp, GoingDown and FlyingAway. It starts at 0.2 and is reset to
    /// 0.2, and it is overwritten with the magnitude of cV.y when a descent begins.
    /// </summary>
    float risingSpeed = 0.2f;
    /// <summary>
    /// Base heading: the x and z of the player model's forward at ride start. Its x drives local x
    /// and its y drives local z in every Translate.
    /// </summary>
    Vector2 moveDirection;
    /// <summary>
    /// Current flight velocity in the balloon's local space. x and z ease toward the wanted
    /// direction, and y carries the bobbing.
    /// </summary>
    Vector3 cV;
    enum Direction
    {
        Up,
        Down
    }
    /// <summary>
    /// Tells whether bobbing is currently pushing up or down. It flips at the whip threshold and at
    /// the ceiling.
    /// </summary>
    Direction whipDir = Direction.Down;
    /// <summary>
    /// cV captured when descent begins. Its x and z keep the balloon drifting while it lands.
    /// </summary>
    Vector3 goDownDirection;
    float flyingTimer = 0f;
    bool resetting;
    bool preparesLanding;
    bool adjustingPlayerRotation;
    Transform previousPlayerParent;
    CameraFollow3D cameraControle;
    Transform playerTransform;
    /// <summary>
    /// Positions sampled once per second of Flying, drawn as spheres by OnDrawGizmos.
    /// </summary>
    List<Vector3> gizmoPositions = new List<Vector3>();
    float originYRotation;
    float gizmTimer = 0f;

    /// <summary>
    /// Acts only when no ride is running and the player has no effect active. It then locks pinch,
    /// effects and jumping, and starts the ride only if the balloon is Waiting.
    /// </summary>
    public void Interact()
    {
        if (interacting == false)
        {
            if (PlayerBehaviour.PlayerBehaviourInstance.IsUsingAnyEffect() == false)
            {
                InputManager.Instance.PinchDisabled = true;
                InputManager.DeactivateEffects = true;
                DisableJump.enabled = true;
                if (currentState == BalloonState.Waiting)
                {
                    StartCoroutine(InteractRoutine());
                }
            }
        }
    }

    /// <summary>
    /// Caches the camera follow component and the player's first child (the model that gets
    /// rotated). It locks movement and makes the player's Rigidbody kinematic so that parenting can
    /// carry the player. It then starts the boarding sequence in one of two orders.
    /// </summary>
    IEnumerator InteractRoutine()
    {
        interacting = true;
        prompt.Hide();

        cameraControle = Camera.main.GetComponent<CameraFollow3D>();
        originYRotation = cameraControle.transform.localEulerAngles.y;

        playerTransform = PlayerBehaviour.PlayerBehaviourInstance.transform.GetChild(0).transform;
        previousPlayerParent = PlayerBehaviour.PlayerBehaviourInstance.transform.parent;
        PlayerBehaviour.PlayerBehaviourInstance.DisableMovements = true;
        InputManager.DeactivateEffects = true;
        PlayerBehaviour.PlayerBehaviourInstance.GetComponent<Rigidbody>().isKinematic = true;


        // In this branch the heading is read only after StartGoingUp has turned the player and
        // waited, so it reflects the turned model.
        if (rotatePlayerInBalloonDirection == true)
        {
            // Waits for any active player effect to end before moving anything.
            while (PlayerBehaviour.PlayerBehaviourInstance.IsUsingAnyEffect())
            {
                yield return null;
            }
            yield return StartCoroutine(StartGoingUp());
            StartCoroutine(RotateCamera());
            Vector3 playerFwd = PlayerBehaviour.PlayerBehaviourInstance.transform.GetChild(0).transform.forward;
            moveDirection.x = playerFwd.x;
            moveDirection.y = playerFwd.z;
        }
        else
        {
            while (PlayerBehaviour.PlayerBehaviourInstance.IsUsingAnyEffect())
            {
                yield return null;
            }
            StartCoroutine(RotateCamera());
            Vector3 playerFwd = PlayerBehaviour.PlayerBehaviourInstance.transform.GetChild(0).transform.forward;
            moveDirection.x = playerFwd.x;
            moveDirection.y = playerFwd.z;
            // StartGoingUp is not awaited here, so the balloon glide runs alongside the camera
            // turn.
            StartCoroutine(StartGoingUp());
            madotsukiAnimator.Play("Balloon_Start");
            madotsukiAnimator.SetBool("BalloonIdle", true);
        }
    }

    /// <summary>
    /// Lerps the camera's orbit angle from its current value to the player yaw minus 20 over about
    /// one second. If the two differ by more than 180, it flips the orbit axis to -Y and mirrors
    /// the target. For example, start 10 and yaw 300 give target 280, a difference of 270, so the
    /// axis is -Y and the target becomes 80.
    /// </summary>
    IEnumerator RotateCamera()
    {
        float rotateProgress = 0f;
        float startAngle = cameraControle.rotateAroundAngle;
        float targetAngle = playerTransform.localEulerAngles.y - 20f;
        if (Mathf.Abs(startAngle - targetAngle) > 180)
        {
            cameraControle.rotateAroundAxis = new Vector3(0f, -1f, 0f);
            targetAngle = 360 - targetAngle;
        }
        else
        {
            cameraControle.rotateAroundAxis = new Vector3(0f, 1f, 0f);
        }

		while (rotateProgress < 1f)
		{
			float newAngle = Mathf.Lerp (startAngle, targetAngle, rotateProgress);
			// Progress is advanced after the angle is computed, so the last value written comes
			// from a progress just under 1.
			rotateProgress += Time.deltaTime;
            cameraControle.rotateAroundAngle = newAngle;
			yield return null;
		}

        Debug.Log("Current camera rotation after rotate: " + cameraControle.transform.localEulerAngles);
            
    }

    /// <summary>
    /// Suppresses all input for 0.85 seconds, started right after the player is released on
    /// landing.
    /// </summary>
    IEnumerator BlockInput()
    {
        InputManager.DeactiveInputs = true;
        yield return new WaitForSeconds(0.85f);
        InputManager.DeactiveInputs = false;
    }

    /// <summary>
    /// Turns the player model toward the balloon's own rotation at 120 degrees per second, playing
    /// a walk value on isMoving meanwhile. RotateTowards lands exactly on the target once within
    /// one step, which ends the loop.
    /// </summary>
    IEnumerator RotatePlayerIntoBalloonDirection()
    {
        if (rotatePlayerInBalloonDirection == true)
        {
            Transform player = PlayerBehaviour.PlayerBehaviourInstance.transform.GetChild(0);
            Quaternion originalRotation = player.rotation;
            player.LookAt(new Vector3(transform.position.x, player.position.y, transform.position.z));
            Quaternion targetRotation = transform.rotation;
            player.rotation = originalRotation;

            while (player.rotation != targetRotation)
            {
                PlayerBehaviour.PlayerBehaviourInstance.Anim.SetFloat("isMoving", 0.2f);
                Quaternion newRotation = Quaternion.RotateTowards(player.rotation, targetRotation, 120f * Time.deltaTime);
                player.rotation = newRotation;
                yield return null;
            }
            PlayerBehaviour.PlayerBehaviourInstance.Anim.SetFloat("isMoving", 0f);
            
        }
    }

    /// <summary>
    /// Runs the optional player turn and start animation, then starts the balloon glide without
    /// waiting for it. After two seconds it switches to GoingUp.
    /// </summary>
    IEnumerator StartGoingUp()
    {
        if (rotatePlayerInBalloonDirection == true)
        {
            yield return StartCoroutine(RotatePlayerIntoBalloonDirection());
        }

        if (rotatePlayerInBalloonDirection == true)
        {
            madotsukiAnimator.Play("Balloon_Start");
            madotsukiAnimator.SetBool("BalloonIdle", true);
        }
        StartCoroutine(PositionBalloon());
        
        yield return new WaitForSeconds(2);
        currentState = BalloonState.GoingUp;
        // moveDirection is zeroed during ParrentPlayer's one-second wait, so the first second of
        // GoingUp rises straight up without the player attached. The heading is restored
        // afterwards.
        Vector2 storedMoveDir = moveDirection;
        moveDirection = new Vector2(0f, 0f);
        yield return StartCoroutine(ParrentPlayer());
        moveDirection = storedMoveDir;
    }

    /// <summary>
    /// Two-stage glide, each stage taking about one second as progress grows by deltaTime. It first
    /// moves to 0.55 units in front of the player at the balloon's own height, pauses 0.8 seconds,
    /// then moves to 0.15 units in front at one unit above the starting height.
    /// </summary>
    IEnumerator PositionBalloon()
    {
        float startHeight = transform.position.y;
        // This local shadows the playerTransform field and reads the same first child.
        Transform playerTransform = PlayerBehaviour.PlayerBehaviourInstance.transform.GetChild(0);
        Vector3 targetBalloonPos = playerTransform.position + (playerTransform.forward * 0.55f);
        targetBalloonPos.y = transform.position.y;
        Vector3 startBalloonPos = transform.position;
        float progress = 0f;

        while (progress <= 1f)
        {
            // Hidden on every frame so the prompt stays hidden throughout the glide.
            prompt.Hide();
            Vector3 newPosition = Vector3.Lerp(startBalloonPos, targetBalloonPos, progress);

            transform.position = newPosition;
            progress += Time.deltaTime;
            yield return null;
        }

        yield return new WaitForSeconds(0.8f);

        progress = 0f;
        startBalloonPos = transform.position;
        targetBalloonPos = playerTransform.position + (playerTransform.forward * 0.15f);
        targetBalloonPos.y = startHeight + 1;

        while (progress <= 1f)
        {
            prompt.Hide();
            Vector3 newPosition = Vector3.Lerp(startBalloonPos, targetBalloonPos, progress);

            transform.position = newPosition;
            progress += Time.deltaTime;
            yield return null;
        }
    }

    /// <summary>
    /// After one second, parents the player root to the balloon so balloon movement carries the
    /// player. previousPlayerParent, saved in InteractRoutine, is restored on release.
    /// </summary>
    IEnumerator ParrentPlayer()
    {
        yield return new WaitForSeconds(1f);
        PlayerBehaviour.PlayerBehaviourInstance.transform.SetParent(transform);
    }

    /// <summary>
    /// Editor visuals: the obstacle rays, the ground rays, the heading, the raw or camera-relative
    /// stick direction and the steered direction. The steering maths copies the Flying branch of
    /// Update.
    /// </summary>
    void OnDrawGizmos()
    {
        if (currentState == BalloonState.Flying)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawSphere(playerTransform.position + (cV * 3), 0.25f);
            Gizmos.color = Color.magenta;
            Gizmos.DrawRay(transform.position + obstacleRaycastOffset, transform.forward.normalized * 2f);

            // The transform is rotated temporarily to get the side ray directions, then restored,
            // the same way as in HitObstacle.
            Quaternion originalTransform = transform.rotation;
            transform.Rotate(Vector3.up, 45f);
            Gizmos.DrawRay(transform.position + obstacleRaycastOffset, transform.forward.normalized * 2f);

            transform.Rotate(Vector3.up, -90f);
            Gizmos.DrawRay(transform.position + obstacleRaycastOffset, transform.forward.normalized * 2f);

            transform.rotation = originalTransform;
        }

        Gizmos.color = Color.blue;
        Gizmos.DrawRay(transform.position + raycastOffset, Vector3.down * raycastLength);

        Gizmos.color = new Color(1f, 0.7f, 0.1f, 1f);
        Gizmos.DrawRay(transform.position + raycastOffset, Vector3.down * (raycastLength + rayLengthForStartAnim));

        Gizmos.color = Color.red;
        Gizmos.DrawRay(transform.position, new Vector3(moveDirection.x, 0, moveDirection.y));
        Gizmos.DrawSphere(transform.position + new Vector3(moveDirection.x, 0, moveDirection.y), 0.1f);

        Vector3 relativeCameraMoveDir = (Camera.main.transform.forward * InputManager.LeftY) + (Camera.main.transform.right * InputManager.LeftX);

        if (useRelativeCameraControl == true)
        {
            Gizmos.color = Color.magenta;
            Gizmos.DrawRay(transform.position, new Vector3(relativeCameraMoveDir.x, 0, relativeCameraMoveDir.z));
            Gizmos.DrawSphere(transform.position + new Vector3(relativeCameraMoveDir.x, 0, relativeCameraMoveDir.z), 0.1f);
        }

        Vector2 currentGlobalMoveDir = new Vector2(InputManager.LeftX, InputManager.LeftY);

        if (useRelativeCameraControl == false)
        {
            Gizmos.color = Color.green;
            Gizmos.DrawRay(transform.position, new Vector3(currentGlobalMoveDir.x, 0, currentGlobalMoveDir.y));
            Gizmos.DrawSphere(transform.position + new Vector3(currentGlobalMoveDir.x, 0, currentGlobalMoveDir.y), 0.1f);
        }

        Gizmos.color = Color.blue;

        float inputAngleDifference = Vector2.Angle(moveDirection, (useRelativeCameraControl == true) ?
               new Vector2(relativeCameraMoveDir.x, relativeCameraMoveDir.z) : currentGlobalMoveDir);
        ClampAngle(ref inputAngleDifference);
        float dirOrientation = MathExtension.GetVectorOrientation(moveDirection, (useRelativeCameraControl == true) ?
                                                                  new Vector2(relativeCameraMoveDir.x, relativeCameraMoveDir.z)
                                                                  : currentGlobalMoveDir);

        if (dirOrientation < 0)
        {
            inputAngleDifference *= -1f;
        }
        Vector2 direction = MathExtension.RotateVector2Degrees(moveDirection, inputAngleDifference);


		Vector3 inputDirection = new Vector3 (direction.x, 0, direction.y);
		Gizmos.DrawRay (transform.position, inputDirection);
		Gizmos.DrawSphere (transform.position + inputDirection, 0.1f);

        // playerTransform stays null until the first ride, hence the check. The Flying block above
        // relies on a ride having set it.
        if (playerTransform != null)
        {
            Gizmos.color = Color.yellow;
            Gizmos.DrawSphere(playerTransform.position + (playerTransform.forward * 5), 0.2f);
            Gizmos.color = new Color(0, 0, 0);
            Gizmos.DrawSphere(playerTransform.position + (cV * 2), 0.25f);
        }

        for (int i = 0; i < gizmoPositions.Count; i++)
        {
            Gizmos.color = Color.magenta;
            Gizmos.DrawSphere(gizmoPositions[i], 0.3f);
        }
    }

    /// <summary>
    /// Only an upper bound is needed because Vector2.Angle returns an unsigned angle from 0 to 180.
    /// The sign is applied afterwards by the caller.
    /// </summary>
    void ClampAngle(ref float angle)
    {
        if (angle > maxAngleRotation)
        {
            angle = maxAngleRotation;
        }
    }

    /// <summary>
    /// Records the home pose. GoingUp's ceiling, the whip thresholds and ResetBalloon all measure
    /// from it.
    /// </summary>
    void Start()
    {
        startPos = transform.position;
        startAngles = transform.rotation;
        currentState = BalloonState.Waiting;
    }

    void Update()
    {
        if (currentState == BalloonState.Flying)
        {
            // Adds one gizmo sample per second of flight.
            gizmTimer += Time.deltaTime;
            if (gizmTimer >= 1)
            {
                gizmTimer = 0;
                gizmoPositions.Add(transform.position);
            }

            // Knife input or holding the left mouse button ends the flight early through
            // CancelFlight, which goes to GoingDown.
            if (InputManager.Knife || Input.GetMouseButton(0))
            {
                CancelFlight();
            }
        }

        switch (currentState)
        {
            case BalloonState.Waiting:
                break;
            case BalloonState.GoingUp:
                // Below the ceiling the balloon climbs: its rising speed grows by a factor of 1.25
                // per second below 60% of the climb and shrinks by 1.5 above it. Horizontal motion
                // follows the clamped heading. With start y 0 and flightHeight 5, it speeds up
                // until y 3, then slows.
                if (transform.position.y < startPos.y + flightHeight)
                {
                    transform.Translate(new Vector3(Mathf.Clamp(moveDirection.x, -1f, 1f) * moveSpeed,
                                       (transform.position.y >= MathExtension.ValueOfPercentageOfWay(startPos.y, startPos.y + flightHeight, 60f) ?
                                        DecreaseRisingSpeed(1.5f) : IncreaseRisingSpeed(1.25f))
                                        , Mathf.Clamp(moveDirection.y, -1f, 1f) * moveSpeed) * Time.deltaTime, Space.Self);
                }
                else
                {
                    // On reaching the ceiling, flight starts with cV set to the clamped heading
                    // and no vertical velocity.
                    flyLoopSound.Play();
                    currentState = BalloonState.Flying;
                    cV = new Vector3(Mathf.Clamp(moveDirection.x, -1f, 1f), 0f, Mathf.Clamp(moveDirection.y, -1f, 1f));
                }
                break;
            case BalloonState.Flying:
                if (TouchingGround(raycastLength) == false)
                {
                    flyingTimer += Time.deltaTime;

                    // On an obstacle hit, InterruptFlight drops the player and sends the balloon
                    // to FlyingAway.
                    if (HitObstacle() == true)
                    {
                        InterruptFlight();
                    }

                    Vector3 wantedInputDir = new Vector3(Mathf.Clamp(moveDirection.x, -1, 1), 0f, Mathf.Clamp(moveDirection.y, -1f, 1f));

                    // Steering: it measures the unsigned angle from moveDirection to the stick
                    // (camera-relative if enabled), clamps it to maxAngleRotation, signs it by
                    // orientation and rotates moveDirection by it. For example, with max 20 and
                    // the stick 90 degrees off, the heading bends 20 degrees. moveDirection itself
                    // is not changed, so releasing the stick returns to the base heading.
                    if (InputManager.LeftX != 0 || InputManager.LeftY != 0)
                    {
                        float leftXInput = InputManager.LeftX;
                        float leftYInput = InputManager.LeftY;

                        Vector2 currentGlobalMoveDir = new Vector2(leftXInput, leftYInput);

						Vector3 relativeCameraMoveDir = (Camera.main.transform.forward * InputManager.LeftY) + (Camera.main.transform.right * InputManager.LeftX);

                        float inputAngleDifference = Vector2.Angle(moveDirection, (useRelativeCameraControl == true) ?
                               new Vector2(relativeCameraMoveDir.x, relativeCameraMoveDir.z) : currentGlobalMoveDir);
                        ClampAngle(ref inputAngleDifference);
                        float dirOrientation = MathExtension.GetVectorOrientation(moveDirection, (useRelativeCameraControl == true) ?
                                                                                  new Vector2(relativeCameraMoveDir.x, relativeCameraMoveDir.z)
                                                                                  : currentGlobalMoveDir);

                        if (dirOrientation < 0)
                        {
                            inputAngleDifference *= -1f;
                        }
                        Vector2 direction = MathExtension.RotateVector2Degrees(moveDirection, inputAngleDifference);


                        wantedInputDir = new Vector3(direction.x, 0, direction.y);
                    }
                    else
                    {
                        wantedInputDir = new Vector3(Mathf.Clamp(moveDirection.x, -1f, 1f), 0f, Mathf.Clamp(moveDirection.y, -1f, 1f));
                    }

                    // cV.x and cV.z step toward the wanted direction at a fixed 0.5 per second per
                    // axis. For example, going from 0 to 1 takes two seconds.
                    cV.x = (cV.x > wantedInputDir.x ? cV.x - Time.deltaTime * 0.5f : cV.x + Time.deltaTime * 0.5f);
                    cV.z = (cV.z > wantedInputDir.z ? cV.z - Time.deltaTime * 0.5f : cV.z + Time.deltaTime * 0.5f);

                    // Bobbing: while heading up and below the ceiling, cV.y grows. While heading
                    // down and above the whip threshold, it shrinks. Momentum carries the balloon
                    // past each turning point.
                    if (transform.position.y < startPos.y + flightHeight && whipDir == Direction.Up)
                    {
                        cV.y += Time.deltaTime * whipSpeed;
                        cV.y = Mathf.Clamp(cV.y, maxWhipVelo * -1f, maxWhipVelo);
                    }

                    if (transform.position.y > MathExtension.ValueOfPercentageOfWay(startPos.y, startPos.y + flightHeight, whipAtPercentage) && whipDir == Direction.Down)
                    {
                        cV.y -= Time.deltaTime * whipSpeed;
                        cV.y = Mathf.Clamp(cV.y, maxWhipVelo * -1f, maxWhipVelo);
                    }

                    transform.Translate(cV * moveSpeed * Time.deltaTime, Space.Self);
                    // Turns the player model to face the horizontal part of the velocity.
                    RotatePlayerInMoveDirection(cV);

                    if (transform.position.y <= MathExtension.ValueOfPercentageOfWay(startPos.y, startPos.y + flightHeight, whipAtPercentage) && whipDir == Direction.Down)
                    {
                        whipDir = Direction.Up;
                    }

                    if (transform.position.y >= startPos.y + flightHeight && whipDir == Direction.Up)
                    {
                        whipDir = Direction.Down;
                    }
                    
                    // After flightTime seconds of Flying, the balloon descends. risingSpeed takes
                    // the magnitude of the current vertical velocity, so the descent starts at
                    // that speed.
                    if (flyingTimer >= flightTime)
                    {
                        risingSpeed = cV.y;
                        if (risingSpeed < 0)
                        {
                            risingSpeed *= -1;
                        }
                        goDownDirection = cV;
                        currentState = BalloonState.GoingDown;
                        flyLoopSound.Stop();
                    }

                }
                else
                {
                    // If the ground comes within raycastLength during flight, the balloon descends
                    // at once with risingSpeed unchanged.
                    goDownDirection = cV;
                    currentState = BalloonState.GoingDown;
                    flyLoopSound.Stop();
                }
                break;
            case BalloonState.GoingDown:
                // The landing animation starts once, when the ground is within the longer
                // start-animation ray.
                if (preparesLanding == false && TouchingGround(raycastLength + rayLengthForStartAnim))
                {
                    preparesLanding = true;
                    madotsukiAnimator.SetBool("BalloonIdle", false);
                }

                // The balloon descends with growing speed and drift until the ground is within the
                // unchild ray. It then hands control back: restores the parent, movement and
                // physics, zeroes vertical velocity, blocks input briefly and resets the camera
                // angle.
                if (TouchingGround(raycastLength + rayLengthForUnchildPlayer) == false)
                {
                    transform.Translate(new Vector3(goDownDirection.x * moveSpeed, IncreaseRisingSpeed(1.3f) * -1f, goDownDirection.z * moveSpeed) * Time.deltaTime, Space.Self);
                }
                else
                {
                    PlayerBehaviour.PlayerBehaviourInstance.transform.SetParent(previousPlayerParent);
                    PlayerBehaviour.PlayerBehaviourInstance.DisableMovements = false;
                    InputManager.DeactivateEffects = false;
                    PlayerBehaviour.PlayerBehaviourInstance.VerticalVelocity(0f);
                    PlayerBehaviour.PlayerBehaviourInstance.GetComponent<Rigidbody>().isKinematic = false;
                    StartCoroutine(this.BlockInput());
                    cameraControle.rotateAroundAngle = 0f;
                    currentState = BalloonState.FlyingAway;
                    InputManager.Instance.PinchDisabled = false;
                    InputManager.DeactivateEffects = false;
                    DisableJump.enabled = false;
                }
                break;
            case BalloonState.FlyingAway:
                // The empty balloon rises at twice the growing risingSpeed along the heading. The
                // resetting flag makes sure ResetBalloon is started only once.
                transform.Translate(new Vector3(Mathf.Clamp(moveDirection.x, -1f, 1f) * moveSpeed, IncreaseRisingSpeed(1.3f) * 2f, Mathf.Clamp(moveDirection.y, -1f, 1f) * moveSpeed) * Time.deltaTime, Space.Self);

                if (resetting == false)
                {
                    resetting = true;
                    StartCoroutine(ResetBalloon());
                }
                break;
        }
    }

    /// <summary>
    /// The LookAt target's height does not matter because local pitch and roll are zeroed
    /// afterwards, keeping only the yaw toward the movement direction.
    /// </summary>
    void RotatePlayerInMoveDirection(Vector3 movement)
    {
        Vector3 targetPos = playerTransform.position + new Vector3(movement.x, playerTransform.position.y, movement.z);
        playerTransform.LookAt(targetPos);
        playerTransform.localEulerAngles = new Vector3(0f, playerTransform.localEulerAngles.y, 0f);
    }


    /// <summary>
    /// Two seconds after the player leaves, it restores every ride field to its start value, moves
    /// the balloon back to its home pose and sets Waiting so Interact can start a new ride.
    /// </summary>
    IEnumerator ResetBalloon()
    {
        yield return new WaitForSeconds(2f);
        interacting = false;
        resetting = false;
        preparesLanding = false;
        risingSpeed = 0.2f;
        flyingTimer = 0f;
        whipDir = Direction.Down;
        cV = new Vector3(0f, 0f, 0f);
        transform.position = startPos;
        transform.rotation = startAngles;
        currentState = BalloonState.Waiting;
    }

    /// <summary>
    /// Casts three two-unit rays from the offset origin: straight ahead and 45 degrees to either
    /// side. The side directions come from rotating the transform temporarily and restoring it.
    /// Returns true on the first hit in obstacleLayerMask.
    /// </summary>
    bool HitObstacle()
    {
        RaycastHit hit;

        List<Ray> obstacleRays = new List<Ray>();

        Quaternion originalTransform = transform.rotation;
        obstacleRays.Add(new Ray(transform.position + obstacleRaycastOffset, transform.forward.normalized * 2f));

        transform.Rotate(Vector3.up, 45f);
        obstacleRays.Add(new Ray(transform.position + obstacleRaycastOffset, transform.forward.normalized * 2f));

        transform.Rotate(Vector3.up, -90f);
        obstacleRays.Add(new Ray(transform.position + obstacleRaycastOffset, transform.forward.normalized * 2f));

        transform.rotation = originalTransform;

        for (int i = 0; i < obstacleRays.Count; i++)
        {
            if (Physics.Raycast(obstacleRays[i], out hit, 2f, obstacleLayerMask))
            {
                Debug.Log("Hit: " + hit.collider.name);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Casts down from the offset origin against layer 9 only (mask 1 &lt;&lt; 9). Any collider hit
    /// counts as ground.
    /// </summary>
    bool TouchingGround(float rayLength)
    {
        RaycastHit hit;
        Physics.Raycast(transform.position + raycastOffset, Vector3.down, out hit, rayLength, 1 << 9);
        return (hit.collider == null ? false : true);
    }

    /// <summary>
    /// With risingSpeed positive, the lower bound passed to Clamp is above the current value, so
    /// the result is risingSpeed times (1 + deltaTime times speed) while that stays under 1.5. For
    /// example, 0.2 with deltaTime 0.02 and speed 1.25 gives 0.205.
    /// </summary>
    float IncreaseRisingSpeed(float speed)
    {
        return risingSpeed = Mathf.Clamp(risingSpeed, risingSpeed + (risingSpeed * Time.deltaTime * speed), 1.5f);
    }

    float DecreaseRisingSpeed(float speed)
    {
        // Multiplies risingSpeed by (1 − deltaTime × speed) only while it is above 0.5, so it
        // stops shrinking once it reaches 0.5. For example, 1.0 with deltaTime 0.02 and speed 1.5
        // gives 0.97.
        return risingSpeed > 0.5f ? risingSpeed = risingSpeed - (risingSpeed * Time.deltaTime * speed) : risingSpeed;
    }

    /// <summary>
    /// Drops the player mid-air: it plays the falling flag, restores the parent, movement and
    /// physics, and sends the empty balloon to FlyingAway. The animation flags are cleared 0.5
    /// seconds later through Invoke, which depends on the method name string matching
    /// ResetAnimState.
    /// </summary>
    void InterruptFlight()
    {
        madotsukiAnimator.SetBool("BalloonFalling", true);
        flyLoopSound.Stop();
        currentState = BalloonState.FlyingAway;
        PlayerBehaviour.PlayerBehaviourInstance.transform.SetParent(previousPlayerParent);
        PlayerBehaviour.PlayerBehaviourInstance.DisableMovements = false;
        InputManager.DeactivateEffects = false;
        PlayerBehaviour.PlayerBehaviourInstance.GetComponent<Rigidbody>().isKinematic = false;
        InputManager.Instance.PinchDisabled = false;
        InputManager.DeactivateEffects = false;
        DisableJump.enabled = false;
        cameraControle.rotateAroundAngle = 0;
        Invoke("ResetAnimState", 0.5f);
    }

    void ResetAnimState()
    {
        madotsukiAnimator.SetBool("BalloonIdle", false);
        madotsukiAnimator.SetBool("BalloonFalling", false);
    }

    /// <summary>
    /// Starts a descent with the player still attached. The descent speed is the magnitude of cV.y,
    /// raised to at least 0.5.
    /// </summary>
    void CancelFlight()
    {
        flyLoopSound.Stop();
        currentState = BalloonState.GoingDown;
        risingSpeed = cV.y;
        if (risingSpeed < 0)
        {
            risingSpeed *= -1;
        }

        if (risingSpeed < 0.5f)
        {
            risingSpeed = 0.5f;
        }

    }
}
