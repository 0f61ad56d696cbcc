/*
 * Drives a third-person player each frame. Update checks the input locks and the cutscene flag,
 * works out the floor band from height, handles escalator pushback and the Lantern and Umbrella
 * toggles, and then calls Motion. Motion turns stick input into a speed tier, a camera-relative
 * heading, animator Speed and Direction values, and a step along the facing direction. Two raycast
 * helpers guard that step: ForawardDistance sets isColliding when something is close ahead, which
 * makes Motion turn in place, and IsColliding undoes a step whose path crosses the layer mask.
 * Static fields carry a saved position and camera setup across scene loads, which Awake and Start
 * read back on the next load.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;



//movement script for the charactre being 3d model and the camera being relative to the player
//
public class CharacterController3D : MonoBehaviour {

    /// <summary>
    /// If this variables turns ON, access can be gained to manipulate(rotate and move etc) the Player controller from Escalator.cs
    /// </summary>
    public Escelator escalatorInfo;
    /// <summary>
    /// Public flag set by CutScene; while true, Update still refreshes the floor but skips effects
    /// and Motion, and nothing in this class clears it.
    /// </summary>
    public bool cutsceneRunning;
    /// <summary>
    /// Height above the transform's pivot from which both forward and step-check rays start, so
    /// they run at body height rather than along the ground.
    /// </summary>
    public float CollisionRayStartHeight = 0.6f;
    /// <summary>
    /// Shared multiplier on every positional step, both walking and escalator pushes; with speed 1
    /// and this at 2, the player moves 2 units per second.
    /// </summary>
    [SerializeField] private float speedModificator = 2f;
    /// <summary>
    /// Maximum turn in radians per second passed to Vector3.RotateTowards; 5 at 50 frames per
    /// second allows 0.1 radians per frame.
    /// </summary>
    [SerializeField] private float rotationSpeed = 5f;
    /// <summary>
    /// Distance from the forward ray to a hit below which Motion switches to turning in place, and
    /// at or above which it releases that state.
    /// </summary>
    [SerializeField] private float IdleAngleDis = 0.7f;

    /// <summary>
    /// Speed used for any non-zero stick tier when not running, and for the middle tier when
    /// running.
    /// </summary>
    public float maxWalkSpeed = 1f;
    /// <summary>
    /// Speed used only while running and one stick axis has reached the top tier.
    /// </summary>
    public float maxRunSpeed = 2f;

    /// <summary>
    /// Copied into running on every Update; when false, Motion sends only 0 or 0.5 to the animators
    /// instead of the real speed.
    /// </summary>
    public bool allowRunning = true;
    /// <summary>
    /// Allows the keyboard shift button to slow a fast step down to 0.5.
    /// </summary>
    public bool allowWalking = true;
    /// <summary>
    /// Layers hit by both raycast helpers; a mask of 0 hits nothing, so ForawardDistance then
    /// reports no obstacle and IsColliding never undoes a step.
    /// </summary>
    public LayerMask layerMask = 0;


    /// <summary>
    /// Stays Invalid until the first Update that gets past the allowInput check.
    /// </summary>
    private Floor playerFloor = Floor.Invalid;

    /// <summary>
    /// Mirrors allowRunning each frame and picks which speed table Motion uses.
    /// </summary>
    private bool running;

    /// <summary>
    /// Set to true when the mall position has been saved.
    /// </summary>
    private static bool visitedMallMainScene = false;

    /// <summary>
    /// If true, restores the camera setup from camera manager during reloading of Mall_Main scene.
    /// </summary>
    private static bool cameraSetupSavedMall = false;

    /// <summary>
    /// Awake overwrites this with the player's current position on every load, so it holds the
    /// latest spawn or restored position until SaveMallPosition replaces it.
    /// </summary>
    private static Vector3 lastCharPosition = new Vector3(-999, -999, -999);
    private static Vector3 lastCharRotation = Vector3.zero;



    /// <summary>
    /// Assigned in Awake, so the most recently awakened controller is the one reachable here.
    /// </summary>
    public static CharacterController3D Instance { get; private set; }


    public Floor Floor { get { return playerFloor; } }


    /// <summary>
    /// Stores the player pose to restore on the next scene load whose name lacks "Room". It also
    /// clears the camera flag, so SaveCamera3dSetup must be called after this for the camera to be
    /// restored too.
    /// </summary>
    public static void SaveMallPosition(Vector3 pos, Vector3 rot)
    {
        lastCharPosition = pos;
        lastCharRotation = rot;
        visitedMallMainScene = true;
        cameraSetupSavedMall = false;
    }
    /// <summary>
    /// Stores a camera setup and local pose for Start to apply; Start uses it only when
    /// visitedMallMainScene is also set.
    /// </summary>
    public static void SaveCamera3dSetup(Camera3dSetup setupToSave, Vector3 camPosition, Quaternion camRotation)
    {
        cameraSetupSavedMall = true;
        CharacterController3D.savedCameraSetup = setupToSave;
        CharacterController3D.savedCameraPos = camPosition;
        CharacterController3D.savedCameraRot = camRotation;
    }
    /// <summary>
    /// Turns off both restore paths, so the next load keeps the scene's own spawn and camera.
    /// </summary>
    public static void ClearVisitedMallFlag()
    {
        visitedMallMainScene = false;
        cameraSetupSavedMall = false;
    }



    /// <summary>
    /// Camera state read only by Start; a null setup skips ApplySetup but still restores the
    /// camera's local position and rotation.
    /// </summary>
    private static Camera3dSetup savedCameraSetup;
    private static Vector3 savedCameraPos;
    private static Quaternion savedCameraRot;



    /// <summary>
    /// Zeroes Speed and Direction on both animators so they don't keep playing a walk, then sets
    /// the flag that stops Update before effects and Motion. MafurakoAnimator is used without a
    /// null check here, unlike in LockInput.
    /// </summary>
    public void CutScene()
    {
        this.anim.SetFloat("Direction", 0);
        this.anim.SetFloat("Speed", 0);

        this.MafurakoAnimator.SetFloat("Direction", 0);
        this.MafurakoAnimator.SetFloat("Speed", 0);

        this.cutsceneRunning = true;
    }


    /// <summary>
    /// Position at the start of the current Update, before any movement; Motion moves the player
    /// back here when IsColliding reports a hit.
    /// </summary>
    private Vector3 playerLastPosition;


    /// <summary>
    /// Runs before Start, so the position is restored before Start's camera restore.
    /// </summary>
    void Awake()
    {
        CharacterController3D.Instance = this;
        this.allowInput = true;
        col = GetComponent<CapsuleCollider>();
        this.anim = GetComponentInChildren<Animator>();

        //get the MafuraController
        this.MafurakoController = GetComponent<Mafurakontroller>();

        // The test is a case-sensitive substring match, so every scene whose name contains "Room"
        // keeps its own spawn point.
        if( !SceneManager.GetActiveScene().name.Contains("Room") && visitedMallMainScene )
        {
            Debug.Log("Loading Madotsuki's position due to visitedMallMainScene flag.");
            this.transform.position = lastCharPosition;
            float y = 0;
            // Only the yaw is replaced. A saved y strictly between 90 and 180 becomes -90, so 135
            // gives -90, while 90, 180 or 270 give 0.
            if (lastCharRotation.y > 90 && lastCharRotation.y < 180)
                y = -90;
            this.transform.localEulerAngles = new Vector3(lastCharRotation.x, y, lastCharRotation.z);
        }

        // Runs on every load, whether or not a pose was restored.
        lastCharPosition = this.transform.position;
    }

    /// <summary>
    /// Sets the effect ownership flags, then restores the saved camera if one is pending.
    /// </summary>
    void Start()
    {
        // With no game manager, every effect flag is turned on, whatever allowEffects says.
        if (GameManagerScript.Instant != null)
        {
            //Get the effects the player has collected
            List<Item> collectedEffects = GameManagerScript.Instant.EffectsObtained.ObtainedItemList;
            List<Item> itemList = GameManagerScript.Instant.EffectsObtained.AvailableItemList;//List of all items in game
            for (int i = 0; i < collectedEffects.Count; i++)
            {
                Debug.Log("Collected " + collectedEffects[i].ItemName);
            }

            // Walks the full item list and sets a flag only for the seven known names; a flag
            // whose item is not in the list keeps its Inspector value. With allowEffects false,
            // each matched flag becomes false even for collected items.
            for (int i = 0; i < itemList.Count; i++)
            {
                switch (itemList[i].ItemName)
                {
                    case "Flute": this.FluteOn = allowEffects ? collectedEffects.Contains(itemList[i]) : false; break;
                    case "Temari": this.TemariOn = allowEffects ? collectedEffects.Contains(itemList[i]) : false; break;
                    case "Lantern": this.LanternOn = allowEffects ? collectedEffects.Contains(itemList[i]) : false; break;
                    case "Umbrella": this.UmbrellaOn = allowEffects ? collectedEffects.Contains(itemList[i]) : false; break;
                    case "Knife": this.KnifeOn = allowEffects ? collectedEffects.Contains(itemList[i]) : false; break;
                    case "Kobito": this.KobitoOn = allowEffects ? collectedEffects.Contains(itemList[i]) : false; break;
                    case "Hamsa": this.HamsaOn = allowEffects ? collectedEffects.Contains(itemList[i]) : false; break;
                }
            }
        }
        else
        {
            this.FluteOn = true;
            this.TemariOn = true;
            this.LanternOn = true;
            this.UmbrellaOn = true;
            this.KnifeOn = true;
            this.KobitoOn = true;
            this.HamsaOn = true;
        }

        // The camera is restored only when both the position flag and the camera flag are set, and
        // only if an object named "Main Camera" exists.
        if (!SceneManager.GetActiveScene().name.Contains("Room") && visitedMallMainScene && cameraSetupSavedMall)
        {
            GameObject cam = GameObject.Find("Main Camera");
            if (cam != null)
            {
                cam.transform.localPosition = savedCameraPos;
                cam.transform.localRotation = savedCameraRot;
                var camFollowScript = cam.GetComponent<CameraFollow3D>();
                if (camFollowScript != null && savedCameraSetup != null)
                {
                    camFollowScript.ApplySetup(savedCameraSetup);
                }
            }
            // Clearing only the camera flag makes the camera restore happen once, while the
            // position restore repeats on later loads until ClearVisitedMallFlag runs.
            cameraSetupSavedMall = false;
        }
    }

    void Update()
    {
        // Recorded before the early returns, so even a locked frame updates the rollback point.
        playerLastPosition = transform.position;

        // With input locked, the floor band is not updated and the player stays where it is.
        if (!allowInput)
            return;

        if (!InputManager.DisableMovements)
        {
            // A pinch starts only when no effect object is active. It plays on the normal animator
            // unless a MafurakoAnimator exists and MafuraIsOn is true.
            if (InputManager.PinchDown && GameManagerScript.Instant != null && !IsUsingAnyEffect())
            {
                if (MafurakoAnimator == null || !MafurakoController.MafuraIsOn)
                {
                    GameManagerScript.Instant.StartPinchCircleMask(this.anim);
                }
                else
                {
                    GameManagerScript.Instant.StartPinchCircleMask(this.MafurakoAnimator);
                }

            }
        }

        // Height bands: below 0.5 gives First_Floor and above 1 up to 5.165 gives Second_Floor.
        // Any other height, including 0.5 to 1 and 5.165 upward, gives Third_Floor, so y 0.7
        // reports Third_Floor.
        if (this.transform.position.y < 0.5f) playerFloor = Floor.First_Floor;
        else if (this.transform.position.y > 1 && this.transform.position.y < 5.165f) playerFloor = Floor.Second_Floor;
        else playerFloor = Floor.Third_Floor;


        if (cutsceneRunning)
            return;

        // Either animator being present is enough to continue, but the effect code below also
        // dereferences the other one.
        if (this.anim || this.MafurakoAnimator)
        {
            //Allow running or not
            if (allowRunning)
            {
                running = true;
            }
            else
            {
                running = false;
            }

            if (escalatorInfo != null)
            {

                // Pushing the stick against the escalator's horizontal direction stops the walk
                // animation and carries the player along the escalator instead. The early return
                // below skips effects and Motion for that frame.
                if (
                (escalatorInfo.directionHorizontal == EscalatorHorizontalDirection.Right &&
                 InputManager.LeftX < 0) ||
                 (escalatorInfo.directionHorizontal == EscalatorHorizontalDirection.Left &&
                 InputManager.LeftX > 0)
                )
                {
                    if (this.anim != null)
                        this.anim.SetFloat("Speed", 0);
                    if (this.MafurakoAnimator != null)
                        this.MafurakoAnimator.SetFloat("Speed", 0);


                    if (escalatorInfo.directionHorizontal == EscalatorHorizontalDirection.Right)
                    {
                        // Moves the same amount on x and y, up or down by directionVertical. With
                        // pushMultiplyer 1, speedModificator 2 and a 0.02 frame, that is 0.04 on
                        // each axis.
                        this.transform.position +=
                        new Vector3(
                        escalatorInfo.pushMultiplyer * speedModificator * Time.deltaTime,
                        escalatorInfo.directionVertical == EscalatorVerticalDirection.Up ? escalatorInfo.pushMultiplyer * speedModificator * Time.deltaTime : escalatorInfo.pushMultiplyer * speedModificator * Time.deltaTime * -1,
                        0);
                    }
                    else if (escalatorInfo.directionHorizontal == EscalatorHorizontalDirection.Left)
                    {
                        this.transform.position +=
                        new Vector3(
                        escalatorInfo.pushMultiplyer * speedModificator * Time.deltaTime * -1,
                        escalatorInfo.directionVertical == EscalatorVerticalDirection.Up ? escalatorInfo.pushMultiplyer * speedModificator * Time.deltaTime : escalatorInfo.pushMultiplyer * speedModificator * Time.deltaTime * -1,
                        0);
                    }


                    return;
                }
            }
            // A zero timeScale, as when paused, leaves the Lantern and Umbrella animator bools
            // unchanged.
            if (LanternObject != null && Time.timeScale > 0)
            {
                Lantern();
            }

            if (UmbrellaObject != null && Time.timeScale > 0)
            {
                Umbrella();
            }
            Motion();



        }

    }



    void Motion()
    {
        Debug.Log("(Motion) Input X: " + InputManager.LeftX + " Y: " + InputManager.LeftY + " Allow reenable inputs: " + InputManager.AllowReenablingInputs);


        // Forward always follows the camera; only the right axis can switch to world right below.
        RelativeForwardDir = RelativeCamera.forward;

        float horizontalInput = InputManager.LeftX;
        float verticalInput = InputManager.LeftY;


        //abs(x): if x is positive or negative then abs(x) automatically converts it to a non negative number.
        if (Mathf.Abs(InputManager.LeftX) > 0.9f || Mathf.Abs(InputManager.LeftX) > 0.5f && Mathf.Abs(InputManager.LeftY) > 0)
        {
            // Sorts each stick axis into three tiers: 2 for a strong push, 0.6 for a moderate one,
            // 0 below 0.3. LeftX 0.6 with any non-zero LeftY gives 2, while LeftX 0.6 with LeftY 0
            // gives 0.6. The tiers only choose a speed; the heading uses the raw values.
            horizontalInput = 2;
        }
        else if (Mathf.Abs(InputManager.LeftX) >= 0.3f)
        {
            horizontalInput = 0.6f;
        }
        else
        {
            horizontalInput = 0;
        }
        if (Mathf.Abs(InputManager.LeftY) > 0.9f || Mathf.Abs(InputManager.LeftY) > 0.5f && Mathf.Abs(InputManager.LeftX) > 0)
        {
            verticalInput = 2;
        }
        else if (Mathf.Abs(InputManager.LeftY) >= 0.3f)
        {
            verticalInput = 0.6f;
        }
        else
        {
            verticalInput = 0;
        }

        if (!useRelativeCameraInput)
        {


            // With relative camera input off, keyboard players move sideways along world right and
            // other controllers along the camera's right.
            RelativeRightDir = InputManager.CurrentControllerType == InputManager.ControllerTypes.KeyBoard ? Vector3.right : RelativeCamera.right;
        }
        else
        {
            RelativeRightDir = RelativeCamera.right;
        }



        // Removing the vertical part before normalizing keeps camera pitch from tilting or
        // shortening the move direction.
        RelativeForwardDir.y = RelativeRightDir.y = 0;
        RelativeForwardDir.Normalize();
        RelativeRightDir.Normalize();


        // Built from the raw stick values, so its length varies with how far the stick is pushed.
        // The dot tests below normalize it.
        Vector3 movementDir = RelativeForwardDir * (InputManager.LeftY) + RelativeRightDir * (InputManager.LeftX);


        speed = Mathf.Clamp01((InputManager.LeftX * InputManager.LeftX) + (InputManager.LeftY * InputManager.LeftY)) * (running && this.allowRunning ? 2 : 1);

        if (!running)
        {
            // Not running: any non-zero tier gives maxWalkSpeed and no input gives 0. Running: a
            // tier of 2 on either axis gives maxRunSpeed, a tier of 0.6 gives maxWalkSpeed.
            if (horizontalInput > 1f || verticalInput > 1f)
            {
                speed = maxWalkSpeed;
            }
            else if (horizontalInput > 0f || verticalInput > 0f)
            {
                speed = maxWalkSpeed;
            }
            else
            {
                speed = 0f;
            }
        }
        else
        {
            if (horizontalInput > 1f || verticalInput > 1f)
            {
                speed = maxRunSpeed;
            }
            else if (horizontalInput > 0f || verticalInput > 0f)
            {
                speed = maxWalkSpeed;
            }
            else
            {
                speed = 0f;
            }
        }


        if (GameManagerScript.Instant!= null && GameManagerScript.Instant.CurrentSceneName == "Mall_Main")
        {
            
                
                if (!running)
                {
                    if (horizontalInput > 1f || verticalInput > 1f)
                    {
                        speed = maxWalkSpeed;
                    }
                    else if (horizontalInput > 0f || verticalInput > 0f)
                    {
                        speed = maxWalkSpeed;
                    }
                    else
                    {
                        speed = 0f;
                    }
                }
                else
                {
                    if (horizontalInput > 1f || verticalInput > 1f)
                    {
                        speed = maxRunSpeed;
                    }
                    else if (horizontalInput > 0f || verticalInput > 0f)
                    {
                        speed = maxWalkSpeed;
                    }
                    else
                    {
                        speed = 0f;
                    }
                }
                
           
        }

        // Holding the shift button slows walking. With the default maxWalkSpeed of 1 the step
        // drops to 0.5, while a speed below 0.9 is left as it is.
        if (Input.GetButton("KeyboardShift") && speed >= 0.9f && allowWalking)
        {
            speed = 0.5f;
        }

        if (!isColliding)
        {

            // Sets the blocked state on the frame something comes within IdleAngleDis, but this
            // frame still finishes its turn and step. The next frame uses the turn-in-place
            // branch.
            if (ForawardDistance() < IdleAngleDis)
            {
                isColliding = true;
            }
            if(allowRunning == false)
            {
                // Without running, the animators get only two values. For example, a speed of 1
                // sends 0.5 and a speed of 0 sends 0.
                if(speed <= 0.2)
                {
                    anim.SetFloat("Speed", 0);
                    if (MafurakoAnimator != null)
                    {
                        MafurakoAnimator.SetFloat("Speed", 0);
                    }
                }
                else
                {
                    anim.SetFloat("Speed", 0.5f);
                    if (MafurakoAnimator != null)
                    {
                        MafurakoAnimator.SetFloat("Speed", 0.5f);
                    }
                }
    

            }
            else
            {
                anim.SetFloat("Speed", speed);
                if (MafurakoAnimator != null)
                {
                    MafurakoAnimator.SetFloat("Speed", speed);
                }
            }
            anim.SetFloat("Direction", 0);
            if (MafurakoAnimator != null)
            {
                MafurakoAnimator.SetFloat("Direction", 0);
            }
            // Turns only when not already facing the stick direction. The turn is capped at
            // rotationSpeed times rotSpeedUpMulti times the frame time, for example 5 × 1 × 0.02 =
            // 0.1 radians.
            if (Vector3.Dot(movementDir.normalized, transform.forward.normalized) != 1)
            {
                float rotSpeed = rotationSpeed;
                rotSpeed *= rotSpeedUpMulti;
                Vector3 viewDir = Vector3.RotateTowards(transform.forward, movementDir, rotSpeed * Time.deltaTime, 0f);
                transform.rotation = Quaternion.LookRotation(viewDir);
            }


            #region escelator speed while inputting
            // On an escalator the player moves directly and the IsColliding rollback is not
            // applied.
            if (escalatorInfo != null)
            {
                // Forward and back moves are limited to a band from 0.5 below to 0.5 above the
                // escalator's own z. A move is allowed only while heading back toward or still
                // inside that band.
                float minHeights = escalatorInfo.transform.position.z + 0.5f;
                float maxHeight = escalatorInfo.transform.position.z - 0.5f;
                if (InputManager.LeftX > 0 && escalatorInfo.directionHorizontal == EscalatorHorizontalDirection.Right)
                {
                    // Walking with the escalator moves x and y by the player's speed, up or down
                    // by directionVertical. Z changes too when LeftY points into the allowed band.
                    transform.position +=
                     new Vector3(
                       speed * speedModificator * Time.deltaTime,
                        escalatorInfo.directionVertical == EscalatorVerticalDirection.Up ? speed * speedModificator * Time.deltaTime : speed * speedModificator * Time.deltaTime * -1,
                       InputManager.LeftY > 0 && transform.position.z < minHeights || InputManager.LeftY < 0 && transform.position.z > maxHeight ?
                         InputManager.LeftY > 0 ?
                         speed * speedModificator * Time.deltaTime : speed * speedModificator * Time.deltaTime * -1
                          :
                          0);
                }
                else if (InputManager.LeftX < 0 && escalatorInfo.directionHorizontal == EscalatorHorizontalDirection.Left)
                {
                    transform.position +=
                    new Vector3(
                        speed * speedModificator * Time.deltaTime * -1,
                        escalatorInfo.directionVertical == EscalatorVerticalDirection.Up ? speed * speedModificator * Time.deltaTime : speed * speedModificator * Time.deltaTime * -1,
                        InputManager.LeftY > 0 && transform.position.z < minHeights || InputManager.LeftY < 0 && transform.position.z > maxHeight ?
                        InputManager.LeftY > 0 ?
                        speed * speedModificator * Time.deltaTime : speed * speedModificator * Time.deltaTime * -1
                         :
                         0);
                }
                else if (InputManager.LeftX < 0 && escalatorInfo.directionHorizontal == EscalatorHorizontalDirection.Right)
                {
                    transform.position +=
                    new Vector3(
                        speed * 0.5f * speedModificator * Time.deltaTime * -1,
                        escalatorInfo.directionVertical == EscalatorVerticalDirection.Up ? speed * 0.5f * speedModificator * Time.deltaTime * -1 : speed * 0.5f * speedModificator * Time.deltaTime,
                        InputManager.LeftY > 0 && transform.position.z < minHeights || InputManager.LeftY < 0 && transform.position.z > maxHeight ?
                        InputManager.LeftY > 0 ?
                        speed * speedModificator * Time.deltaTime : speed * speedModificator * Time.deltaTime * -1
                         :
                         0);
                }
                else if (InputManager.LeftX > 0 && escalatorInfo.directionHorizontal == EscalatorHorizontalDirection.Left)
                {
                    transform.position +=
                    new Vector3(
                        speed * 0.5f * speedModificator * Time.deltaTime,
                        escalatorInfo.directionVertical == EscalatorVerticalDirection.Up ? speed * 0.5f * speedModificator * Time.deltaTime * -1 : speed * 0.5f * speedModificator * Time.deltaTime,
                        InputManager.LeftY > 0 && transform.position.z < minHeights || InputManager.LeftY < 0 && transform.position.z > maxHeight ?
                        InputManager.LeftY > 0 ?
                        speed * speedModificator * Time.deltaTime : speed * speedModificator * Time.deltaTime * -1
                         :
                         0);
                }

                #endregion
                #region forward backward escelator input
                else if (InputManager.LeftY != 0)
                {
                    // A pure forward or back push moves only along z, and stops once the player
                    // reaches the band edge it is heading toward.
                    if (InputManager.LeftY > 0 && transform.position.z < minHeights || InputManager.LeftY < 0 && transform.position.z > maxHeight)
                    {
                        transform.position +=
                         new Vector3(
                           0,
                           0,
                            InputManager.LeftY > 0 ?
                            speed * speedModificator * Time.deltaTime : speed * speedModificator * Time.deltaTime * -1);
                    }
                }
                #endregion
                #region default transforming of the player downwards when unputting nothing
                else if (InputManager.LeftX == 0 && InputManager.LeftY == 0)
                {
                    // With no input the escalator carries the player by its pushMultiplyer. The z
                    // part is 0 here because LeftY is zero in this branch.
                    if (escalatorInfo.directionHorizontal == EscalatorHorizontalDirection.Right)
                    {
                        transform.position +=
                       new Vector3(
                       escalatorInfo.pushMultiplyer * speedModificator * Time.deltaTime,
                        escalatorInfo.directionVertical == EscalatorVerticalDirection.Up ? escalatorInfo.pushMultiplyer * speedModificator * Time.deltaTime : escalatorInfo.pushMultiplyer * speedModificator * Time.deltaTime * -1,
                         InputManager.LeftY > 0 && transform.position.z < minHeights || InputManager.LeftY < 0 && transform.position.z > maxHeight ?
                         InputManager.LeftY > 0 ?
                         escalatorInfo.pushMultiplyer * speedModificator * Time.deltaTime : escalatorInfo.pushMultiplyer * speedModificator * Time.deltaTime * -1
                         :
                         0);
                    }
                    else if (escalatorInfo.directionHorizontal == EscalatorHorizontalDirection.Left)
                    {
                        transform.position +=
                        new Vector3(
                            escalatorInfo.pushMultiplyer * speedModificator * Time.deltaTime * -1,
                            escalatorInfo.directionVertical == EscalatorVerticalDirection.Up ? escalatorInfo.pushMultiplyer * speedModificator * Time.deltaTime : escalatorInfo.pushMultiplyer * speedModificator * Time.deltaTime * -1,
                            InputManager.LeftY > 0 && transform.position.z < minHeights || InputManager.LeftY < 0 && transform.position.z > maxHeight ?
                            InputManager.LeftY > 0 ?
                            escalatorInfo.pushMultiplyer * speedModificator * Time.deltaTime : escalatorInfo.pushMultiplyer * speedModificator * Time.deltaTime * -1
                            : 0);
                    }
                }
                #endregion
            }
            else if (Vector3.Dot(movementDir.normalized, transform.forward.normalized) >= moveFromRotLeft || Vector3.Dot(movementDir.normalized, transform.forward.normalized) == 0)
            {

                // Reached off escalators when the stick direction's dot with the facing is at
                // least moveFromRotLeft, or exactly 0. With the default 0, the player walks
                // forward for any heading within 90 degrees while still turning toward it.
                if (!isColliding)
                {
                    // The step follows the current facing, not the stick direction. For example,
                    // speed 1 × speedModificator 2 × frame 0.02 moves 0.04 units.
                    transform.position += transform.forward * speed * speedModificator * Time.deltaTime;

                    // Three rays test the path of this step; on a hit the player goes back to the
                    // position saved at the start of Update, so this frame makes no progress.
                    if (IsColliding(playerLastPosition, transform.position))
                    {
                        transform.position = playerLastPosition;
                    }
                }


            }
        }
        else
        {


            // The blocked state ends once nothing lies within IdleAngleDis ahead, and movement
            // resumes on the next frame.
            if (ForawardDistance() >= IdleAngleDis)
            {
                isColliding = false;
            }
            else
            {

                // While blocked, the player turns in place with Speed 0, so it can face away from
                // the obstacle and leave the blocked state.
                anim.SetFloat("Speed", 0f);
                if (MafurakoAnimator != null)
                {
                    MafurakoAnimator.SetFloat("Speed", 0);
                    if (Vector3.Dot(movementDir.normalized, transform.forward.normalized) != 1)
                    {

                        // Turning in place uses the plain rotationSpeed; rotSpeedUpMulti applies
                        // only in the free-moving branch.
                        Vector3 viewDir = Vector3.RotateTowards(transform.forward, movementDir, rotationSpeed * Time.deltaTime, 0f);
                        if (Quaternion.Angle(transform.rotation, Quaternion.LookRotation(viewDir)) < -0.4f)
                        {

                            anim.SetFloat("Direction", -1f);
                            MafurakoAnimator.SetFloat("Direction", -1);
                        }
                        else if (Quaternion.Angle(transform.rotation, Quaternion.LookRotation(viewDir)) > 0.4f)
                        {

                            // Quaternion.Angle gives degrees. Direction becomes 1 while this
                            // frame's turn is over 0.4 degrees and falls to 0 once the remaining
                            // turn is smaller.
                            anim.SetFloat("Direction", 1f);
                            MafurakoAnimator.SetFloat("Direction", 1);
                        }
                        else
                        {
                            anim.SetFloat("Direction", 0f);
                            MafurakoAnimator.SetFloat("Direction", 0);
                        }

                        transform.rotation = Quaternion.LookRotation(viewDir);
                    }
                }
                else if (Vector3.Dot(movementDir.normalized, transform.forward.normalized) != 1)
                {

                    Vector3 viewDir = Vector3.RotateTowards(transform.forward, movementDir, rotationSpeed * Time.deltaTime, 0f);
                    if (Quaternion.Angle(transform.rotation, Quaternion.LookRotation(viewDir)) < -0.4f)
                    {

                        anim.SetFloat("Direction", -1f);
                    }
                    else if (Quaternion.Angle(transform.rotation, Quaternion.LookRotation(viewDir)) > 0.4f)
                    {

                        anim.SetFloat("Direction", 1f);
                    }
                    else
                    {
                        anim.SetFloat("Direction", 0f);
                    }

                    transform.rotation = Quaternion.LookRotation(viewDir);
                }
            }
        }
    }
    /// <summary>
    /// Casts up to 2.5 units along the facing from the collider's center, raised to
    /// CollisionRayStartHeight above the feet. It returns the hit distance, or 999 when nothing is
    /// hit, which is always above IdleAngleDis.
    /// </summary>
    public float ForawardDistance()
    {
        RaycastHit hit;
        Vector3 point = this.col.bounds.center;
        point.y = transform.position.y + CollisionRayStartHeight;
        if (Physics.Raycast(point, transform.forward, out hit, 2.5f, this.layerMask))
        {
            Debug.DrawLine(point, hit.point, Color.red);
            return Vector3.Distance(point, hit.point);
        }
        else
        {
            return 999;
        }
    }

    /// <summary>
    /// Casts three parallel rays over the step's length: one through the center and two shifted by
    /// a fifth of transform.right to each side. A hit on any of them counts as a collision, and the
    /// rays are drawn in the editor for 10 seconds.
    /// </summary>
    public bool IsColliding(Vector3 start, Vector3 end)
    {
        start.y += CollisionRayStartHeight;
        end.y += CollisionRayStartHeight;

        Vector3 dir;
        RaycastHit hit;
        dir = end - start;
        if (Physics.Raycast(start, dir, out hit, Vector3.Distance(start, end), this.layerMask))
        {
            Debug.DrawLine(start, end, Color.blue, 10.0f);
            return true;
        }
        else if (Physics.Raycast(start + transform.right / 5, dir, out hit, Vector3.Distance(start, end), this.layerMask))
        {
            Debug.DrawLine(start + transform.right / 5, end + transform.right / 5, Color.blue, 10.0f);
            return true;
        }
        else if (Physics.Raycast(start - transform.right / 5, dir, out hit, Vector3.Distance(start, end), this.layerMask))
        {
            Debug.DrawLine(start - transform.right / 5, end - transform.right / 5, Color.blue, 10.0f);
            return true;
        }
        return false;
    }



    /// <summary>
    /// The lantern plays on both animators only while owned, its input is held, this object is
    /// named "Player", and neither Kobito nor Temari input is held. Deactivated inputs or effects
    /// force it off even when not owned.
    /// </summary>
    void Lantern()
    {
        if (InputManager.DeactiveInputs || InputManager.DeactivateEffects)
        {
            this.anim.SetBool("Lantern", false);
            this.MafurakoAnimator.SetBool("Lantern", false);
            return;
        }


        if (LanternOn)
        {
            if (InputManager.Lantern && gameObject.name == "Player" && !InputManager.Kobito && !InputManager.Temari)
            {
                anim.SetBool("Lantern", true);
                this.MafurakoAnimator.SetBool("Lantern", true);
            }
            else
            {
                anim.SetBool("Lantern", false);
                this.MafurakoAnimator.SetBool("Lantern", false);
            }

            // Records the lantern state from whichever animator matches the current form,
            // MafuraIsOn choosing between them.
            this.lastLantern = !this.MafurakoController.MafuraIsOn ? this.anim.GetBool("Lantern") : this.MafurakoAnimator.GetBool("Lantern");
        }
    }
    /// <summary>
    /// Works like Lantern but sets only the normal animator's Knife bool.
    /// </summary>
    void Knife()
    {

        if (InputManager.DeactiveInputs || InputManager.DeactivateEffects)
        {
            this.anim.SetBool("Knife", false);
            return;
        }

        if (KnifeOn)
        {
            if (InputManager.Knife && gameObject.name == "Player")
            {
                anim.SetBool("Knife", true);
            }
            else
            {
                anim.SetBool("Knife", false);
            }
        }
    }
    /// <summary>
    /// Clears the umbrella when inputs or effects are deactivated, or when a pinch is pressed
    /// without owning the umbrella. Otherwise it returns early without changes when not owned, when
    /// not named "Player", or when another effect is active.
    /// </summary>
    private void Umbrella()
    {
        if (InputManager.DeactiveInputs || InputManager.DeactivateEffects || (!UmbrellaOn && InputManager.PinchDown))
        {
            anim.SetBool("Umbrella", false);
            this.MafurakoAnimator.SetBool("Umbrella", false);
            return;
        }


        if (!UmbrellaOn)
            return;

        if (gameObject.name != "Player")
            return;

        // Passing the umbrella object of the current form leaves out the whole umbrella pair, so a
        // raised umbrella does not stop itself from being lowered.
        if (IsUsingAnyEffect(this.MafurakoController.MafuraIsOn ? this.MafurakoUmbrellaObject : this.UmbrellaObject))
            return;


        if (InputManager.Umbrella)
        {
            anim.SetBool("Umbrella", true);
            this.MafurakoAnimator.SetBool("Umbrella", true);
        }
        else
        {
            anim.SetBool("Umbrella", false);
            this.MafurakoAnimator.SetBool("Umbrella", false);
        }

    }





    /// <summary>
    /// Checks whether any effect object is active, ignoring the given one.
    /// </summary>
    public bool IsUsingAnyEffect(GameObject except = null)
    {
        // In the scene named "Room Dream Version" this always reports no effect in use.
        if (GameManagerScript.Instant != null && GameManagerScript.Instant.CurrentSceneName == "Room Dream Version")
            return false;

        // Checks seven effect pairs, each a normal object and its Mafurako counterpart, and
        // reports true if either object of any pair is active in the hierarchy. Passing either
        // object of a pair leaves out that whole pair; null checks all seven. Temari objects are
        // not part of this check.
        if ((except == null || (except != HamsaObject && except != this.MafurakoHamsaObject)) &&
            (HamsaObject.activeInHierarchy || this.MafurakoHamsaObject.activeInHierarchy) ||
            (except == null || (except != FluteObject && except != this.MafurakoFluteObject)) &&
            (FluteObject.activeInHierarchy || this.MafurakoFluteObject.activeInHierarchy) ||
            (except == null || (except != KnifeObject && except != this.MafurakoKnifeObject)) &&
            (KnifeObject.activeInHierarchy || this.MafurakoKnifeObject.activeInHierarchy) ||
            (except == null || (except != UmbrellaObject && except != this.MafurakoUmbrellaObject)) &&
            (UmbrellaObject.activeInHierarchy || this.MafurakoUmbrellaObject.activeInHierarchy) ||
            (except == null || (except != LanternObject && except != this.MafurakoLanternObject)) &&
            (LanternObject.activeInHierarchy || this.MafurakoLanternObject.activeInHierarchy) ||
            (except == null || (except != KobitoObject && except != this.MafurakoKobitoObject)) &&
            (KobitoObject.activeInHierarchy || this.MafurakoKobitoObject.activeInHierarchy) ||
            ((except == null || (except != MaskOfFearObject && except!=this.MafurakoMaskOfFearObject)) &&
            (MaskOfFearObject.activeInHierarchy || this.MafurakoMaskOfFearObject.activeInHierarchy))
            )
            return true;
        else
            return false;
    }


    /// <summary>
    /// Zeroes the animators so they don't keep walking, then stops Update before the floor check
    /// and Motion. Unlike DeactivateInput, this affects only this instance.
    /// </summary>
    public void LockInput()
    {

        this.anim.SetFloat("Direction", 0);
        this.anim.SetFloat("Speed", 0);
        if (this.MafurakoAnimator != null)
        {
            this.MafurakoAnimator.SetFloat("Direction", 0);
            this.MafurakoAnimator.SetFloat("Speed", 0);
        }

        allowInput = false;
    }

    /// <summary>
    /// Animator values are not restored here; the next Motion call sets them again.
    /// </summary>
    public void UnlockInput()
    {
        allowInput = true;
    }

    /// <summary>
    /// Sets the global InputManager flag that Lantern, Knife and Umbrella read to force their
    /// animator bools off.
    /// </summary>
    public void DeactivateInput()
    {
        InputManager.DeactiveInputs = true;
    }

    public void ActivateInput()
    {
        InputManager.DeactiveInputs = false;
    }








    /// <summary>
    /// The speed chosen by Motion for this frame; it drives both the animators and the step size.
    /// </summary>
    private float speed;


    private Vector3 InputsDir;
    private Vector3 RelativeForwardDir;
    private Vector3 RelativeRightDir;


    /// <summary>
    /// Blocked state that persists across frames. It is set when the forward ray comes within
    /// IdleAngleDis and cleared when it reaches IdleAngleDis or more.
    /// </summary>
    private bool isColliding;


    /// <summary>
    /// Read by ForawardDistance for the ray's horizontal start, so a CapsuleCollider must be on the
    /// same object.
    /// </summary>
    private CapsuleCollider col;

    /// <summary>
    /// Per-instance switch read at the top of Update and toggled by LockInput and UnlockInput.
    /// </summary>
    public bool allowInput = true;
    public UmbrellaRain RainComponent;
    /// <summary>
    /// When true, keyboard input also uses the camera's right axis instead of world right.
    /// </summary>
    public bool useRelativeCameraInput;
    /// <summary>
    /// Must be assigned, because Motion reads its forward and right axes every frame.
    /// </summary>
    public Transform RelativeCamera;


    [HideInInspector]
    public Collider currentCameraArea;
    /// <summary>
    /// Multiplies rotationSpeed only while moving freely; 0.5 halves the free-moving turn rate.
    /// </summary>
    [Range(0.1f, 1f)]
    public float rotSpeedUpMulti = 1;

    [Range(0f, 1f)] public float rotLeftRotSpeedUp = 0;
    /// <summary>
    /// Minimum dot product between the stick direction and the facing before the player steps
    /// forward. Raising it makes the player turn further before moving, for example 0.7 allows
    /// about 45 degrees.
    /// </summary>
    [Range(0f, 1f)] public float moveFromRotLeft = 0;



    /// <summary>
    /// In Start, turning allowEffects off forces every matched effect flag off, but only when a
    /// game manager exists.
    /// </summary>
    [Space]
    [Header("Collected effects")]
    public bool allowEffects = true;
    /// <summary>
    /// IsUsingAnyEffect reads activeInHierarchy on each of these and its Mafurako counterpart
    /// except the Temari pair, so those references need to be assigned.
    /// </summary>
    public GameObject FluteObject, TemariObject, LanternObject, UmbrellaObject, KnifeObject, HamsaObject, KobitoObject, MaskOfFearObject;

    public GameObject MafurakoFluteObject, MafurakoTemariObject, MafurakoLanternObject, MafurakoUmbrellaObject, MafurakoKnifeObject, MafurakoHamsaObject, MafurakoKobitoObject, MafurakoMaskOfFearObject;
    /// <summary>
    /// Set in Start from the collected item list, and checked by the Lantern, Knife and Umbrella
    /// handlers before they react to input.
    /// </summary>
    public bool FluteOn, TemariOn, LanternOn, UmbrellaOn, KnifeOn, KobitoOn, HamsaOn;
    [HideInInspector]
    public Animator anim;
    /// <summary>
    /// Second animator kept in step with anim; Update uses it for the pinch and Lantern records
    /// from it when MafuraIsOn is true.
    /// </summary>
    public Animator MafurakoAnimator;

    /// <summary>
    /// Filled in Awake from the same GameObject.
    /// </summary>
    [HideInInspector]
    public Mafurakontroller MafurakoController;

    public AudioEvents MyAudioEvents;


    public AudioEvents MafurakoAudioEvents;
    /// <summary>
    /// Last lantern state read from the animator of the current form, written only by Lantern.
    /// </summary>
    bool lastLantern = false;

    [HideInInspector]
    public bool IsRaining = false;







    /// <summary>
    /// Looked up by GameObject name through GetEffect and IsUsingOtherEffect.
    /// </summary>
    [Space]
    [Header("Effect object references")]
    public List<GameObject> Effects = new List<GameObject>();

    /// <summary>
    /// Searches the list in order and returns the first object whose name matches exactly, or null
    /// when none does. It logs once per entry checked.
    /// </summary>
    public GameObject GetEffect(string effect)
    {
        for (int i = 0; i < this.Effects.Count; i++)
        {
            Debug.Log("Effect list #" + i + " looking for: " + effect);
            if (Effects[i].name == effect)
            {
                return Effects[i];
            }
        }
        return null;
    }



    #region globals
    /// <summary>
    /// Reports true if any list entry with a different name is itself set active. Every entry
    /// sharing the given name is skipped, and activeSelf ignores whether a parent is inactive.
    /// </summary>
    public bool IsUsingOtherEffect(string effect)
    {
        for (int i = 0; i < Effects.Count; i++)
        {
            if (Effects[i].name == effect)
            {
                continue;
            }
            else
            {
                if (Effects[i].activeSelf)
                {
                    return true;
                }
            }
        }
        return false;
    }
    #endregion
}
