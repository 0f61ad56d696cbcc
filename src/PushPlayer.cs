using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Moves objects on passengerMask that this object pushes or carries, by this object's own
/// displacement each frame, through their Controller2D.
/// </summary>
public class PushPlayer : PlatformController {
    
    public LayerMask passengerMask;

    Vector3 m_Velo;
    Vector3 m_LastPosition;
    List<PassengerMovement> passengerMovement;
    Dictionary<Transform,Controller2D> passengerDictionary = new Dictionary<Transform,Controller2D> ();

    public override void Start()
    {
        base.Start();
        m_LastPosition = transform.position;
    }

    /// <summary>
    /// Order matters. The ray origins and the displacement must be current before passengers are
    /// found, and the list must be built before either move pass.
    /// </summary>
    void Update()
    {
        // Update the raycasts for the pushing detection
        UpdateRaycastOrigins();

        // Calculate the velocity of the platform
        Vector3 velocity = CalculateMovement();
        // Copy to a local variable
        m_Velo = velocity;

        // Create a list of all the people standing on top of the object/being pushed
        CalculatePassengerMovement(velocity);

        // Move all passengers BEFORE the main platform 
        MovePassengers(true);

        // Move all passengers AFTER the main platform 
        MovePassengers(false);

        // Save the object current position
        m_LastPosition = transform.position;
    }


    void MovePassengers(bool beforeMovePlatform){
        // For each new passenger, add He/She to the main dictionary
        foreach (PassengerMovement passenger in passengerMovement) {
            // Caches the Controller2D lookup so GetComponent runs once per passenger transform.
            if (!passengerDictionary.ContainsKey (passenger.transform)) {
                passengerDictionary.Add (passenger.transform, passenger.transform.GetComponent<Controller2D> ());
            }

            // Move it using the controller2d, give him the velocity, check if THIS is the parent and if he is standing on the platform/on top of it.
            // The bool beforeMovePlatform makes the passenger move before or after the main platform!
            if (passenger.moveBeforePlatform == beforeMovePlatform) {    
                // The velocity passed here is a per-frame displacement, not a per-second speed.
                passengerDictionary [passenger.transform].Move (passenger.velocity, passenger.standingOnPlatform);
            }
        }
    }

    /// <summary>
    /// Displacement since the previous Update, not a speed. Nothing in this class moves the object
    /// itself.
    /// </summary>
    Vector3 CalculateMovement()
    {
        // TRANSFORM BASED KINEMATIC RIGIDBODY
        return transform.position - m_LastPosition;
    }

    /// <summary>
    /// Passes run vertical, then horizontal, then riders. The HashSet keeps each transform to its
    /// first pass, so it is pushed once per frame.
    /// </summary>
    void CalculatePassengerMovement(Vector3 velocity)
    {
        // OUR HASHSET IS A UNIQUE LIST WITHOUT ANY REPEATING OBJECTS
        HashSet<Transform> movedPassengers = new HashSet<Transform> ();
        // Create new list
        passengerMovement = new List<PassengerMovement> ();

        // Get the direction we need to raycast from
        float directionX = Mathf.Sign (velocity.x);
        // Mathf.Sign returns 1 for 0, so a direction is -1 only when that axis moves negatively.
        float directionY = Mathf.Sign (velocity.y);

        // First of all we check if we are rising in direction of y or using a different approach we check vertically
        if (velocity.y != 0) 
        {
            // Get the length of the ray
            float rayLength = Mathf.Abs (velocity.y) + skinWidth;

            // The target moves by what is left after the gap closes. Example: rising 0.5 with a
            // hit at 0.2 and skinWidth 0.015 gives pushY = 0.5 - 0.185 = 0.315. Only targets
            // pushed upward also get x and count as standing.
            for (int i = 0; i < verticalRayCount; i ++) 
            {
                // Determine if our raycast has to hit something when we are looking up or down
                Vector3 rayOrigin = (directionY == -1) ? raycastOrigins.bottomLeft : raycastOrigins.topLeft;

                // Translate the created raycast to the new position
                rayOrigin += Vector3.right * (verticalRaySpacing * i);

                // Create a new hitInfo for our new raycast
                RaycastHit hit;

                // Cast a new ray in the direction of up or down
                if (Physics.Raycast (rayOrigin, Vector3.up * directionY, out hit, rayLength, passengerMask)) {
                    // We don't want to have any duplicated objects with people riding on top of it
                    if (hit.distance != 0 && !movedPassengers.Contains (hit.transform)) {
                        // Add our object to the list
                        movedPassengers.Add (hit.transform);
                        // Create our velocity variables
                        // If we are going down we don't want to move in the X either
                        float pushX = (directionY == 1) ? velocity.x : 0;
                        // Otherwise we just move the whole way
                        float pushY = velocity.y - (hit.distance - skinWidth) * directionY;

                        // Add for this object a new vertical push
                        passengerMovement.Add (new PassengerMovement (hit.transform, new Vector3 (pushX, pushY), directionY == 1, true));
                    }
                }
            }
        }
            
        // Next thing we do is that we check if we are pushing horizontally or moving our platform horizontally
        if (velocity.x != 0) 
        {
            // Get the length of the ray
            float rayLength = Mathf.Abs (velocity.x) + skinWidth;

            // Example: moving 0.3 with a hit at 0.1 and skinWidth 0.015 gives pushX = 0.215. pushY
            // is a small fixed downward step of 0.015.
            for (int i = 0; i < horizontalRayCount; i ++) {
                // Again we check if we are looking to the right or left
                Vector3 rayOrigin = (directionX == -1) ? raycastOrigins.bottomLeft : raycastOrigins.bottomRight;
                // Translate their position to the new spot
                rayOrigin += Vector3.up * (horizontalRaySpacing * i);

                // Create our hitInfo variable
                RaycastHit hit;

                // Cast a new ray depending on our checked direction
                if (Physics.Raycast (rayOrigin, Vector3.right * directionX, out hit, rayLength, passengerMask)) {
                    // Make sure that the passenger is not already in our list
                    if (hit.distance != 0 && !movedPassengers.Contains (hit.transform)) {
                        // Add our object to the list
                        movedPassengers.Add (hit.transform);
                        // Create our velocity variables depending on the hit distance
                        float pushX = velocity.x - (hit.distance - skinWidth) * directionX;
                        // Keep the vertical position
                        float pushY = -0.015f;

                        // Add for this object a new horizontal push
                        passengerMovement.Add (new PassengerMovement (hit.transform, new Vector3 (pushX, pushY), false, true));
                    }
                } 
            }
        }

        // Our last check is if the platform moves downwards OR sideways (fake fall condition).
        // The sideways condtion needs to be addressed beause if the object doesnt move downwards we do not go inside the previous condition.
        // If it is not standing on the other object the player will stay floating in the air
        if (directionY == -1 || velocity.y == 0 && velocity.x != 0) 
        {
            // Create our variable for the length of the ray
            float rayLength = 0.03f;

            // Runs when moving down, or when y is exactly 0 and x is not, since && binds before
            // ||. Rays reach 0.03 up from the top edge to catch riders, and those move in the
            // second pass.
            for (int i = 0; i < verticalRayCount; i ++) 
            {
                // Set the raycast position on the top of the object
                Vector3 rayOrigin = raycastOrigins.topLeft + Vector3.right * (verticalRaySpacing * i);
                // Create our hitInfo variable
                RaycastHit hit;

                // Cast the ray upwards to detect if our player is standing on the object
                if (Physics.Raycast (rayOrigin, Vector3.up, out hit, rayLength, passengerMask)) {
                    // Again, make sure there are no duplicates
                    if (hit.distance != 0 && !movedPassengers.Contains (hit.transform)) {
                        // Add our object to the list
                        movedPassengers.Add (hit.transform);
                        // Put the velocity to the same as the moving object so it does not fall behind or remain stationary
                        float pushX = velocity.x;
                        // Riders take the full displacement so they keep pace with the object.
                        float pushY = velocity.y;

                        // Add for this object a new standing on floor push
                        passengerMovement.Add (new PassengerMovement (hit.transform, new Vector3 (pushX, pushY), true, false));
                    }
                }
            }
        }
    }
        


    /// <summary>
    /// One queued move. moveBeforePlatform picks which MovePassengers pass applies it.
    /// </summary>
    struct PassengerMovement{

        public Transform transform;
        public Vector3 velocity;
        public bool standingOnPlatform;
        public bool moveBeforePlatform;

        public PassengerMovement(Transform _transform, Vector3 _velocity, bool _standingOnPlatform, bool _moveBeforePlatform) {
            transform = _transform;
            velocity = _velocity;
            standingOnPlatform = _standingOnPlatform;
            moveBeforePlatform = _moveBeforePlatform;
        }
    }
}
