/*
 * Lays level doors out on a circle around this object and turns the whole ring under stick input,
 * rather than moving the player. Start asks GameManagerScript which doors are unlocked, hides the
 * rest, spaces the shown ones evenly, and places the player and camera at the first one. Update
 * reads the left stick, turns the player toward the move direction, sets the animator Speed, and
 * rotates this transform about its up axis. LevelDoor calls back through SetCurrentDoor and
 * ZoomIn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RondellHandler : MonoBehaviour
{

    /// <summary>
    /// Authored door list; Start overwrites each entry's active flag.
    /// </summary>
    public List<Door> doorOrder = new List<Door>();

    /// <summary>
    /// Degrees between neighbouring shown doors, set in Start.
    /// </summary>
    float angleBetweenDoors;
    /// <summary>
    /// Keeps locked doors on the ring as well.
    /// </summary>
    public bool forceShowAll;

    public float speed = 0.3f;
    public float walkRotationSpeed = 1.2f;

    public GameObject playerObject;
    public Animator playerAnimator;

    public float baseRadius = 2;
    public float radiusPerDoor = 1;
    bool rotating;
    /// <summary>
    /// Used for placement and also as a factor in Update's turning rate, so larger rings turn more
    /// degrees per second.
    /// </summary>
    float fullRadius;
    int activeDoorCount, currentDoorIndex;

    /// <summary>
    /// Negative, so Vector3.back times this moves the player one unit forward.
    /// </summary>
    float playerDoorOffsetMultiplier = -1;
    float cameraPlayerOffsetMultiplier = -5;

    public Animator cameraAnimator;

    bool zoomed;

    LevelDoor currentDoor;

    // Start is called before the first frame update
    void Start()
    {
        if (GameManagerScript.Instant != null)
        {
            // Once all five levels are completed and the locked heart entry is unlocked, that
            // entry is swapped for the playable heart level.
            if (GameManagerScript.Instant.HasCompletedLevel(DreamUnlockables.DreamLevel.SCHOOL_LEVEL_UNLOCKS) &&
             GameManagerScript.Instant.HasCompletedLevel(DreamUnlockables.DreamLevel.MALL_LEVEL_UNLOCKS) &&
             GameManagerScript.Instant.HasCompletedLevel(DreamUnlockables.DreamLevel.SHOTENGAI_LEVEL_UNLOCKS) &&
             GameManagerScript.Instant.HasCompletedLevel(DreamUnlockables.DreamLevel.WILDERNESS_LEVEL_UNLOCKS) &&
             GameManagerScript.Instant.HasCompletedLevel(DreamUnlockables.DreamLevel.DOCKS_LEVEL_UNLOCKS))
            {
                if (GameManagerScript.Instant.HasUnlockedLevel(DreamUnlockables.DreamLevel.HEART_LOCKED_UNLOCKS))
                {
                    GameManagerScript.Instant.LockLevel(DreamUnlockables.DreamLevel.HEART_LOCKED_UNLOCKS, true);
                    GameManagerScript.Instant.UnlockLevel(DreamUnlockables.DreamLevel.HEART_LEVEL_UNLOCKS, true);
                }
            }
        }


        cameraAnimator = Camera.main.GetComponent<Animator>();

        for (int i = 0; i < doorOrder.Count; i++)
        {
            // Without a GameManagerScript every door counts as unlocked.
            if (GameManagerScript.Instant != null)
            {
                Debug.Log(doorOrder[i].targetLevel + " unlocked: " + GameManagerScript.Instant.HasUnlockedLevel(doorOrder[i].targetLevel));
                doorOrder[i].active = GameManagerScript.Instant.HasUnlockedLevel(doorOrder[i].targetLevel) ? true : false;
            }
            else
            {
                doorOrder[i].active = true;
            }
        }

        List<Door> addedDoors = new List<Door>();

        for (int i = 0; i < doorOrder.Count; i++)
        {
            if (doorOrder[i].active || forceShowAll)
            {
                addedDoors.Add(doorOrder[i]);
            }
            else
            {
                // Locked doors are hidden and left out of the layout.
                doorOrder[i].doorInstance.gameObject.SetActive(false);
            }
        }

        activeDoorCount = addedDoors.Count;

        float angle = -90f;
        // E.g. base 2, per door 1 and 4 shown doors give radius 6 and a 90° gap, with doors at
        // -90, 0, 90 and 180 degrees; at least one shown door is needed, since 360 / 0 in integers
        // throws.
        fullRadius = baseRadius + radiusPerDoor * addedDoors.Count;
        angleBetweenDoors = 360 / addedDoors.Count;

        for (int i = 0; i < addedDoors.Count; i++)
        {
            Vector2 newPos = MathExtension.GetPointOnCircle(angle + angleBetweenDoors * i, fullRadius, transform.position);
            Vector3 doorPos = new Vector3(newPos.x, 0, newPos.y);

            addedDoors[i].doorInstance.transform.position = doorPos;

            // Faces the centre, then keeps only the yaw so each door stands upright.
            addedDoors[i].doorInstance.transform.LookAt(transform.position);
            addedDoors[i].doorInstance.transform.localEulerAngles = new Vector3(0, addedDoors[i].doorInstance.transform.localEulerAngles.y, 0);

            // The player and camera are placed only at the first shown door, and only when a
            // player is assigned.
            if (i == 0)
            {
                if (playerObject != null)
                {
                    currentDoorIndex = i;

                    playerObject.transform.rotation = addedDoors[i].doorInstance.transform.rotation;
                    Camera.main.transform.rotation = addedDoors[i].doorInstance.transform.rotation;

                    playerObject.transform.position = addedDoors[i].doorInstance.transform.position;
                    Camera.main.transform.position = addedDoors[i].doorInstance.transform.position;

                    // The door faces the centre, so this puts the player one unit in front of it,
                    // toward the centre.
                    playerObject.transform.Translate(Vector3.back * playerDoorOffsetMultiplier);

                    // The camera ends at world origin, turned 180° from the door, raised 7 units
                    // and pitched 50° down.
                    Camera.main.transform.position = Vector3.zero;
                    Camera.main.transform.Rotate(new Vector3(0, 180, 0));

                    Camera.main.transform.Translate(Vector3.up * 7f);
                    Camera.main.transform.Rotate(new Vector3(50, 0, 0));
                }
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if(playerObject == null)
        {
            return;
        }

        float x = InputManager.LeftX;

        // Snaps the stick to three levels: beyond 0.9 becomes ±1, 0.3 to 0.9 becomes ±0.3, and
        // below 0.3 becomes 0; e.g. -0.5 becomes -0.3.
        if (Mathf.Abs(InputManager.LeftX) > 0.9f)
        {
            x = Mathf.Sign(InputManager.LeftX);
        }
        else if (Mathf.Abs(InputManager.LeftX) >= 0.3f)
        {
            x = Mathf.Sign(InputManager.LeftX) * 0.3f;
        }
        else
        {
            x = 0;
        }

        if (InputManager.DisableMovements == false)
        {
            if (InputManager.PinchDown)
            {
                GameManagerScript.Instant.StartPinchCircleMask(playerAnimator);
            }
        }

        Vector3 right = Camera.main.transform.right;
        Vector3 fwd = Camera.main.transform.forward;
        // Flattened camera axes; only the right axis drives movement.
        fwd.y = right.y = 0f;
        fwd.Normalize();
        right.Normalize();

        Vector3 dir = (right * x);
        // Turns the player toward dir by at most 15 radians per second.
        if (Vector3.Dot(dir.normalized, playerObject.transform.forward.normalized) != 1)
        {
            Vector3 typFwd = Vector3.RotateTowards(playerObject.transform.forward, dir, 15 * Time.deltaTime, 0);
            playerObject.transform.rotation = Quaternion.LookRotation(typFwd);
        }

        playerAnimator.SetFloat("Speed", Mathf.Abs(x));

        // The exact comparisons work because x was snapped above. With radius 6, running at speed
        // 0.3 turns 1.8° per second and walking at 1.2 turns 1.2·0.3·6 = 2.16° per second;
        // positive x turns the ring the negative way.
        if (Mathf.Abs(x) == 1)
        {
            transform.Rotate(Vector3.up, speed * x * fullRadius * Time.deltaTime * -1);
        }
        else if (Mathf.Abs(x) == 0.3f)
        {
            transform.Rotate(Vector3.up, walkRotationSpeed * x * fullRadius * Time.deltaTime * -1);
        }
    }

    /// <summary>
    /// Turns the ring by exactly one door gap over several frames, negating the gap for Left. The
    /// player is turned 90° sideways at the start and back at the end. The animator Speed rises 5
    /// per second up to 2, then falls 4 per second within the last 20°. Each frame's step is
    /// rotateBy·speed·deltaTime, e.g. a 90° gap at speed 0.3 gives 27° per second. It clears
    /// rotating when done.
    /// </summary>
    IEnumerator Rotate(Direction direction)
    {
        float rotated = 0;
        float rotateBy = angleBetweenDoors;

        if (direction == Direction.Left)
        {
            rotateBy *= -1;
        }

        playerObject.transform.Rotate(new Vector3(0, direction == Direction.Left ? -90 : 90, 0));

        float applyRotation = 0;
        float angleLeft = Mathf.Abs(rotateBy) - Mathf.Abs(rotated);
        float animSpeed = 0;
        while (Mathf.Abs(rotated) < Mathf.Abs(rotateBy))
        {
            playerAnimator.SetFloat("Speed", animSpeed);

            applyRotation = rotateBy * speed * Time.deltaTime;
            angleLeft = Mathf.Abs(rotateBy) - Mathf.Abs(rotated);
            if (angleLeft < 20)
            {
                animSpeed -= Time.deltaTime * 4;
            }else if(animSpeed < 2)
            {
                animSpeed += Time.deltaTime * 5;
            }
            else
            {
                animSpeed = 2;
            }      
            // Trims the final step so the total is exactly rotateBy; e.g. 85 turned of 90 with a
            // step of 7 becomes 5.
            if (Mathf.Abs(rotated) + Mathf.Abs(applyRotation) > Mathf.Abs(rotateBy))
            {
                applyRotation = rotateBy - rotated;
            }

            transform.Rotate(Vector3.up, applyRotation);

            rotated += applyRotation;

            yield return null;
        }

        playerAnimator.SetFloat("Speed", 0);

        playerObject.transform.Rotate(new Vector3(0, direction == Direction.Left ? 90 : -90, 0));

        rotating = false;
    }

    /// <summary>
    /// Receives the door whose zone the player is in, or null on leaving it.
    /// </summary>
    public void SetCurrentDoor(LevelDoor currentDoor)
    {
        this.currentDoor = currentDoor;
    }

    /// <summary>
    /// zoomed keeps repeated calls from setting the bool again; without the camera Animator found
    /// in Start nothing happens.
    /// </summary>
    public void ZoomIn()
    {
        if (cameraAnimator != null)
        {
            if (zoomed == false)
            {
                zoomed = true;
                cameraAnimator.SetBool("ZoomIn", true);
            }
        }
    }

    public void ZoomOut()
    {
        if (cameraAnimator != null)
        {
            if (zoomed == true)
            {
                zoomed = false;
                cameraAnimator.SetBool("ZoomIn", false);
            }
        }
    }

    public void WalkIntoDoor()
    {
    }

    IEnumerator WalkRoutine()
    {
        yield return null;
    }
}
