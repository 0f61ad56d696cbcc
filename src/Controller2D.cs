using UnityEngine;

/// <summary>
/// Moves its object by a requested amount, cut short where rays cast from its box against
/// collisionMask hit something; climbs and descends slopes up to maxSlopeAngle and slides down
/// steeper ones. With thirdDimension set, movement along z is checked the same way as along x.
/// </summary>
public class Controller2D : RaycastController
{
    public float maxSlopeAngle = 80;

    public CollisionInfo collisions;
    /// <summary>
    /// While set, Move leaves the object where it is.
    /// </summary>
    [HideInInspector]
    public bool DisableMovements;

    public override void Start()
    {
        base.Start();
        collisions.faceDir = 1;
    }

    public void Move(Vector3 moveAmount, bool standingOnPlatform)
    {
        Move(moveAmount, Vector3.zero, standingOnPlatform);
    }

    /// <summary>
    /// The order matters: descending a slope changes x and y before the walls are checked, and
    /// the vertical rays start where the horizontal move ends.
    /// </summary>
    public void Move(Vector3 moveAmount, Vector3 input, bool standingOnPlatform = false)
    {
        if (DisableMovements)
        {
            return;
        }
        UpdateRaycastOrigins();

        collisions.Reset();
        collisions.moveAmountOld = moveAmount;

        if (moveAmount.y < 0)
        {
            DescendSlope(ref moveAmount);
        }
        if (moveAmount.x != 0)
        {
            collisions.faceDir = (int)Mathf.Sign(moveAmount.x);
        }

        // Walls are checked even when standing still, so left and right stay reported.
        SideCollisions(ref moveAmount, Vector3.right, collisions.faceDir, raycastOrigins.bottomLeft, raycastOrigins.bottomRight);
        if (thirdDimension && moveAmount.z != 0)
        {
            SideCollisions(ref moveAmount, Vector3.forward, Mathf.Sign(moveAmount.z), raycastOrigins.bottomFront, raycastOrigins.bottomBack);
        }
        if (moveAmount.y != 0)
        {
            VerticalCollisions(ref moveAmount, input);
        }

        transform.Translate(moveAmount, Space.World);

        if (standingOnPlatform)
        {
            collisions.below = true;
        }
    }

    /// <summary>
    /// Rays along axis (x or z) from the low face edge up; the lowest ray decides whether the
    /// surface ahead is a slope to climb.
    /// </summary>
    void SideCollisions(ref Vector3 moveAmount, Vector3 axis, float direction, Vector3 originNegative, Vector3 originPositive)
    {
        float amount = Vector3.Dot(moveAmount, axis);
        float rayLength = Mathf.Abs(amount) < skinWidth ? 2 * skinWidth : Mathf.Abs(amount) + skinWidth;

        for (int i = 0; i < horizontalRayCount; i++)
        {
            Vector3 rayOrigin = (direction == -1 ? originNegative : originPositive) + Vector3.up * (horizontalRaySpacing * i);
            RaycastHit hit;
            if (!Physics.Raycast(rayOrigin, axis * direction, out hit, rayLength, collisionMask) || hit.distance == 0)
            {
                continue;
            }
            float slopeAngle = Vector3.Angle(hit.normal, Vector3.up);

            if (i == 0 && slopeAngle <= maxSlopeAngle)
            {
                if (collisions.descendingSlope)
                {
                    collisions.descendingSlope = false;
                    moveAmount = collisions.moveAmountOld;
                }
                // Climbing starts at the foot of the slope, so the gap before it is walked flat.
                float distanceToSlopeStart = 0;
                if (slopeAngle != collisions.slopeAngleOld)
                {
                    distanceToSlopeStart = hit.distance - skinWidth;
                    moveAmount -= axis * (distanceToSlopeStart * direction);
                }
                ClimbSlope(ref moveAmount, axis, slopeAngle, hit.normal);
                moveAmount += axis * (distanceToSlopeStart * direction);
            }

            if (!collisions.climbingSlope || slopeAngle > maxSlopeAngle)
            {
                amount = Vector3.Dot(moveAmount, axis);
                moveAmount += axis * ((hit.distance - skinWidth) * direction - amount);
                rayLength = hit.distance;

                if (collisions.climbingSlope)
                {
                    moveAmount.y = Mathf.Tan(collisions.slopeAngle * Mathf.Deg2Rad) * Mathf.Abs(hit.distance - skinWidth);
                }
                if (axis == Vector3.right)
                {
                    collisions.left = direction == -1;
                    collisions.right = direction == 1;
                }
            }
        }
    }

    void VerticalCollisions(ref Vector3 moveAmount, Vector3 input)
    {
        float directionY = Mathf.Sign(moveAmount.y);
        float rayLength = Mathf.Abs(moveAmount.y) + skinWidth;

        for (int i = 0; i < verticalRayCount; i++)
        {
            // The rays start where the sideways move ends.
            Vector3 rayOrigin = (directionY == -1) ? raycastOrigins.bottomLeft : raycastOrigins.topLeft;
            rayOrigin += Vector3.right * (verticalRaySpacing * i + moveAmount.x) + Vector3.forward * (thirdDimension ? moveAmount.z : 0);
            RaycastHit hit;
            if (!Physics.Raycast(rayOrigin, Vector3.up * directionY, out hit, rayLength, collisionMask))
            {
                continue;
            }
            // Colliders tagged "Through" are one-way: passed from below, and dropped through
            // while the input points down.
            if (hit.collider.tag == "Through")
            {
                if (directionY == 1 || hit.distance == 0 || collisions.fallingThroughPlatform)
                {
                    continue;
                }
                if (input.y == -1)
                {
                    collisions.fallingThroughPlatform = true;
                    Invoke("ResetFallingThroughPlatform", 0.5f);
                    continue;
                }
            }

            moveAmount.y = (hit.distance - skinWidth) * directionY;
            rayLength = hit.distance;

            if (collisions.climbingSlope)
            {
                moveAmount.x = moveAmount.y / Mathf.Tan(collisions.slopeAngle * Mathf.Deg2Rad) * Mathf.Sign(moveAmount.x);
            }
            collisions.below = directionY == -1;
            collisions.above = directionY == 1;
        }

        // A new slope starting within this step cuts the climb short at its foot.
        if (collisions.climbingSlope)
        {
            float directionX = Mathf.Sign(moveAmount.x);
            rayLength = Mathf.Abs(moveAmount.x) + skinWidth;
            Vector3 rayOrigin = ((directionX == -1) ? raycastOrigins.bottomLeft : raycastOrigins.bottomRight) + Vector3.up * moveAmount.y;
            RaycastHit hit;
            if (Physics.Raycast(rayOrigin, Vector3.right * directionX, out hit, rayLength, collisionMask))
            {
                float slopeAngle = Vector3.Angle(hit.normal, Vector3.up);
                if (slopeAngle != collisions.slopeAngle)
                {
                    moveAmount.x = (hit.distance - skinWidth) * directionX;
                    collisions.slopeAngle = slopeAngle;
                    collisions.slopeNormal = hit.normal;
                }
            }
        }
    }

    /// <summary>
    /// Turns the move along axis into a move up the slope of the same length, unless the object
    /// is already rising faster (a jump).
    /// </summary>
    void ClimbSlope(ref Vector3 moveAmount, Vector3 axis, float slopeAngle, Vector3 slopeNormal)
    {
        float amount = Vector3.Dot(moveAmount, axis);
        float moveDistance = Mathf.Abs(amount);
        float climbAmountY = Mathf.Sin(slopeAngle * Mathf.Deg2Rad) * moveDistance;

        if (moveAmount.y <= climbAmountY)
        {
            moveAmount.y = climbAmountY;
            moveAmount += axis * (Mathf.Cos(slopeAngle * Mathf.Deg2Rad) * moveDistance * Mathf.Sign(amount) - amount);
            collisions.below = true;
            collisions.climbingSlope = true;
            collisions.slopeAngle = slopeAngle;
            collisions.slopeNormal = slopeNormal;
        }
    }

    /// <summary>
    /// With exactly one lower corner over a too-steep slope the object slides; otherwise, walking
    /// down a walkable slope keeps it on the surface instead of stepping off into the air.
    /// </summary>
    void DescendSlope(ref Vector3 moveAmount)
    {
        float rayLength = Mathf.Abs(moveAmount.y) + skinWidth;
        RaycastHit hitLeft;
        RaycastHit hitRight;
        bool leftHit = Physics.Raycast(raycastOrigins.bottomLeft, Vector3.down, out hitLeft, rayLength, collisionMask);
        bool rightHit = Physics.Raycast(raycastOrigins.bottomRight, Vector3.down, out hitRight, rayLength, collisionMask);
        if (leftHit && !rightHit)
        {
            SlideDownMaxSlope(hitLeft, ref moveAmount);
        }
        else if (rightHit && !leftHit)
        {
            SlideDownMaxSlope(hitRight, ref moveAmount);
        }

        if (collisions.slidingDownMaxSlope)
        {
            return;
        }
        float directionX = Mathf.Sign(moveAmount.x);
        Vector3 rayOrigin = (directionX == -1) ? raycastOrigins.bottomRight : raycastOrigins.bottomLeft;
        RaycastHit hit;
        if (Physics.Raycast(rayOrigin, Vector3.down, out hit, Mathf.Infinity, collisionMask))
        {
            float slopeAngle = Vector3.Angle(hit.normal, Vector3.up);
            if (slopeAngle != 0 && slopeAngle <= maxSlopeAngle && Mathf.Sign(hit.normal.x) == directionX
                && hit.distance - skinWidth <= Mathf.Tan(slopeAngle * Mathf.Deg2Rad) * Mathf.Abs(moveAmount.x))
            {
                float moveDistance = Mathf.Abs(moveAmount.x);
                moveAmount.x = Mathf.Cos(slopeAngle * Mathf.Deg2Rad) * moveDistance * directionX;
                moveAmount.y -= Mathf.Sin(slopeAngle * Mathf.Deg2Rad) * moveDistance;
                collisions.slopeAngle = slopeAngle;
                collisions.descendingSlope = true;
                collisions.below = true;
                collisions.slopeNormal = hit.normal;
            }
        }
    }

    void SlideDownMaxSlope(RaycastHit hit, ref Vector3 moveAmount)
    {
        float slopeAngle = Vector3.Angle(hit.normal, Vector3.up);
        if (slopeAngle > maxSlopeAngle)
        {
            moveAmount.x = Mathf.Sign(hit.normal.x) * (Mathf.Abs(moveAmount.y) - hit.distance) / Mathf.Tan(slopeAngle * Mathf.Deg2Rad);
            collisions.slopeAngle = slopeAngle;
            collisions.slidingDownMaxSlope = true;
            collisions.slopeNormal = hit.normal;
        }
    }

    void ResetFallingThroughPlatform()
    {
        collisions.fallingThroughPlatform = false;
    }

    public struct CollisionInfo
    {
        public bool above, below;
        public bool left, right;

        public bool climbingSlope;
        public bool descendingSlope;
        public bool slidingDownMaxSlope;

        public float slopeAngle, slopeAngleOld;
        public Vector3 slopeNormal;
        public Vector3 moveAmountOld;
        public int faceDir;
        public bool fallingThroughPlatform;

        /// <summary>
        /// Clears the per-move flags; faceDir and fallingThroughPlatform carry over.
        /// </summary>
        public void Reset()
        {
            above = below = false;
            left = right = false;
            climbingSlope = false;
            descendingSlope = false;
            slidingDownMaxSlope = false;
            slopeNormal = Vector3.zero;

            slopeAngleOld = slopeAngle;
            slopeAngle = 0;
        }
    }
}
