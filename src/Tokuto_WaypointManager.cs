/*
 * Picks the waypoint Tokuto should head for next from a given origin, then starts it.
 * GetNextWaypoint filters the waypoints by floor, range, escalator direction and where the player
 * stands, keeping a running choice in closestWaypoint and closestDistance. For each waypoint that
 * reaches the choice step, a counter pass over every other waypoint can replace that choice.
 * HasNodeValidEscapeEscalator serves both passes by checking whether a node belongs to an
 * escalator on a waypoint with an upward escalator. The winner has StartWaypoint called on it
 * before it is returned, and null comes back if nothing is chosen.
 */
using System.Collections.Generic;
using UnityEngine;
using Yumenikki;
using System.Linq;

/// <summary>
/// Holds the candidate waypoints and a reference to the player, and picks among them on request; it
/// keeps no selection state between calls.
/// </summary>
public class Tokuto_WaypointManager : MonoBehaviour
{
    /// <summary>
    /// Gates nearly all of the Debug.Log tracing below, so turning it off silences the per-waypoint
    /// reasoning but not the selection itself.
    /// </summary>
    public bool debug;

    /// <summary>
    /// Read for its position, Floor and escalatorInfo on every call, so it must be assigned before
    /// GetNextWaypoint runs.
    /// </summary>
    public CharacterController3D player;
    /// <summary>
    /// Both loops in GetNextWaypoint walk this list in order, and HasNodeValidEscapeEscalator
    /// searches it too. An empty list makes GetNextWaypoint return null without starting anything.
    /// </summary>
    public List<Waypoint> waypoints = new List<Waypoint>();

    /// <summary>
    /// Upper bound on the straight-line distance from the origin to a waypoint's closest start
    /// node; a distance exactly equal to it still passes. With the default 3, a node 3.2 units away
    /// is skipped.
    /// </summary>
    public float maxWaypointDistance = 3f;

    /// <summary>
    /// Returns the chosen waypoint after starting it from origin on tokutoFloor, or null. currentWp
    /// is only used to make the waypoint Tokuto is already on harder to pick again. enteredDoor
    /// relaxes the checks that avoid walking toward the player.
    /// </summary>
    public Waypoint GetNextWaypoint(Vector3 origin, Waypoint currentWp, Floor tokutoFloor, bool enteredDoor)
    {
        if (debug)
        {
            Debug.Log("Get next waypoint for Tokuto");
        }

        // Starts far above any reachable distance so the first accepted waypoint always sets the
        // real value; the null check on closestWaypoint below drives that first pick.
        float closestDistance = 100000000f;
        Waypoint closestWaypoint = null;

        List<Waypoint> pickedWaypoints = new List<Waypoint>(waypoints);

        // Compares only x. A player exactly level with the origin in x counts as West.
        Direction playerDirection = player.transform.position.x - origin.x > 0f ? Direction.East : Direction.West;

        // Iterate all waypoints
        for (int i = 0; i < waypoints.Count; i++)
        {
            if (debug)
            {
                Debug.Log("Check waypoint " + waypoints[i].name);
            }

            // Get the closest node of the waypoint we're checking
            Yumenikki.PathNode closestNode = waypoints[i].GetClosestStart(origin);

            if (debug)
            {
                Debug.Log("Waypoint " + waypoints[i] + "'s closest node: " + closestNode.name);
            }

            // Waypoints whose nearest start node lies on another floor are dropped before any
            // other test.
            if (closestNode.floor != tokutoFloor)
            {
                if (debug)
                {
                    Debug.Log("Skip wp, closest node is on different floor " + waypoints[i].name);
                }

                continue;
            }

            // Direction Tokuto would walk, along x, to reach this waypoint's nearest node.
            Direction gotoWaypointDirection = closestNode.transform.position.x - origin.x > 0f ? Direction.East : Direction.West;

            // The current waypoint, or one whose IsWaypointPossible check fails, is not dropped
            // outright. It is only skipped when reaching it means walking the same way the player
            // is. If the player is east and the node west, it stays a candidate.
            if (waypoints[i] == currentWp || !waypoints[i].IsWaypointPossible(origin))
            {
                if (playerDirection == gotoWaypointDirection)
                {
                    if (debug)
                    {
                        Debug.Log("Skip wp, closest node is in player direction: " + waypoints[i].name + " direction: " + gotoWaypointDirection);
                    }

                    continue;
                }
            }

            // Offset from Tokuto to the player. Only its x sign is used below, to tell on which
            // side the player stands.
            Vector3 playerDistance = player.transform.position - origin;

            // This distance is what the candidates are ranked by in both the choice step and the
            // counter pass.
            float distance = Vector3.Distance(closestNode.transform.position, origin);

            // Skipping here also skips the choice step and the counter pass for this waypoint.
            if (distance > maxWaypointDistance)
            {
                if (debug)
                {
                    Debug.Log("Skip wp, distance to big: " + waypoints[i].name + " distance: " + distance);
                }

                continue;
            }

            // A node on an escalator's left side is rejected when its escalatorDirection is the
            // opposite of the waypoint's left escalator. For example, node Up with escalator Down
            // is skipped. The waypoint's escalatorLeft is read without a null check here, so a
            // node marked Left needs one assigned.
            if (closestNode.escalatorSide == EscalatorHorizontalDirection.Left)
            {
                if( closestNode.escalatorDirection == EscalatorVerticalDirection.Up && waypoints[i].escalatorLeft.directionVertical == EscalatorVerticalDirection.Down || closestNode.escalatorDirection == EscalatorVerticalDirection.Down && waypoints[i].escalatorLeft.directionVertical == EscalatorVerticalDirection.Up)
                {
                    if (debug)
                    {
                        Debug.Log("Skip wp, escalator is going in wrong direction: " + waypoints[i].name);
                    }

                    continue;
                }
            }

            // Mirror of the left-side test, using the waypoint's right escalator.
            if (closestNode.escalatorSide == EscalatorHorizontalDirection.Right)
            {
                if (closestNode.escalatorDirection == EscalatorVerticalDirection.Up && waypoints[i].escalatorRight.directionVertical == EscalatorVerticalDirection.Down || closestNode.escalatorDirection == EscalatorVerticalDirection.Down && waypoints[i].escalatorRight.directionVertical == EscalatorVerticalDirection.Up)
                {
                    if (debug)
                    {
                        Debug.Log("Skip wp, escalator is going in wrong direction: " + waypoints[i].name);
                    }

                    continue;
                }
            }

            // The extra avoidance rules apply only when the player shares Tokuto's floor. On the
            // third floor that holds only before a door was entered, and on the ground floor it
            // holds always.
            if (player.Floor == tokutoFloor && (player.Floor == Floor.Third_Floor && !enteredDoor || player.Floor == Floor.Ground_Floor))
            {
                // Only the z gap between Tokuto and the player, since x and y are copied from
                // origin. Origin z 1 and player z 4 give 3.
                float zDistance = Vector3.Distance(origin, new Vector3(origin.x, origin.y, player.transform.position.z));

                Debug.Log("Z offset when approaching: " + zDistance);

                // Player is west of Tokuto. On the ground floor the rules only kick in when the z
                // gap exceeds 2.5, so a player 2 units off in z is ignored there.
                if (playerDistance.x < 0f)
                {
                    if (player.Floor != Floor.Ground_Floor || player.Floor == Floor.Ground_Floor && zDistance > 2.5f)
                    {
                        if (debug)
                        {
                            Debug.Log("Closest node direction: " + (closestNode.transform.position - origin));
                        }

                        // Nodedirection is east, so tokuto is west
                        if (closestNode.transform.position.x - origin.x > 0f)
                        {
                            if (closestNode.escalatorSide == EscalatorHorizontalDirection.Left)
                            {
                                if (closestNode.escalatorDirection == EscalatorVerticalDirection.Up && waypoints[i].escalatorLeft.directionVertical == EscalatorVerticalDirection.Down || closestNode.escalatorDirection == EscalatorVerticalDirection.Down && waypoints[i].escalatorLeft.directionVertical == EscalatorVerticalDirection.Up)
                                {
                                    if (debug)
                                    {
                                        Debug.Log("Skip wp, player is on same floor and comes from same left direction: " + waypoints[i].name + " and no elevator in proper vertical direction on the left");
                                    }

                                    continue;
                                }
                            }

                            if (closestNode.escalatorSide == EscalatorHorizontalDirection.Right)
                            {
                                if (closestNode.escalatorDirection == EscalatorVerticalDirection.Up && waypoints[i].escalatorRight.directionVertical == EscalatorVerticalDirection.Down || closestNode.escalatorDirection == EscalatorVerticalDirection.Down && waypoints[i].escalatorRight.directionVertical == EscalatorVerticalDirection.Up)
                                {
                                    if (debug)
                                    {
                                        Debug.Log("Skip wp, player is on same floor and comes from same left direction: " + waypoints[i].name + " and no elevator in proper vertical direction on the right");
                                    }

                                    continue;
                                }
                            }
                        }
                        else if (closestNode.transform.position.x - origin.x < 0f)
                        {
                            // When the waypoint lies toward the player, it is only kept if it has
                            // both a left and a right escalator.
                            if (waypoints[i].escalatorLeft == null || waypoints[i].escalatorRight == null)
                            {
                                if (debug)
                                {
                                    Debug.Log("Skip wp " + waypoints[i].name + ", player is comming from left direction on the same floor.");
                                }

                                continue;
                            }
                        }
                    }
                }

                // Player is east of Tokuto: the same rules as above with the sides swapped,
                // null-guarding the escalator reads this time.
                if (playerDistance.x > 0f)
                {
                    if (player.Floor != Floor.Ground_Floor || player.Floor == Floor.Ground_Floor && zDistance > 2.5f)
                    {
                        if (debug)
                        {
                            Debug.Log("Closest node direction: " + (closestNode.transform.position - origin));
                        }

                        if (closestNode.transform.position.x - origin.x < 0f)
                        {
                            if (closestNode.escalatorSide == EscalatorHorizontalDirection.Left)
                            {
                                if (closestNode.escalatorDirection == EscalatorVerticalDirection.Up && waypoints[i].escalatorLeft != null && waypoints[i].escalatorLeft.directionVertical == EscalatorVerticalDirection.Down || closestNode.escalatorDirection == EscalatorVerticalDirection.Down && waypoints[i].escalatorLeft != null && waypoints[i].escalatorLeft.directionVertical == EscalatorVerticalDirection.Up)
                                {
                                    if (debug)
                                    {
                                        Debug.Log("Skip wp, player is on same floor and comes from same left direction: " + waypoints[i].name + " and no elevator in proper vertical direction on the left");
                                    }

                                    continue;
                                }
                            }

                            if (closestNode.escalatorSide == EscalatorHorizontalDirection.Right)
                            {
                                if (closestNode.escalatorDirection == EscalatorVerticalDirection.Up && waypoints[i].escalatorRight != null && waypoints[i].escalatorRight.directionVertical == EscalatorVerticalDirection.Down || closestNode.escalatorDirection == EscalatorVerticalDirection.Down && waypoints[i].escalatorRight != null && waypoints[i].escalatorRight.directionVertical == EscalatorVerticalDirection.Up)
                                {
                                    if (debug)
                                    {
                                        Debug.Log("Skip wp, player is on same floor and comes from same right direction: " + waypoints[i].name + " and no elevator in proper vertical direction on the right");
                                    }

                                    continue;
                                }
                            }
                        }
                        else if (closestNode.transform.position.x - origin.x > 0f)
                        {
                            // Waypoint lies toward the player, in the east. As on the west side,
                            // it is only kept when it has both escalators.
                            if (waypoints[i].escalatorLeft == null || waypoints[i].escalatorRight == null)
                            {
                                if (debug)
                                {
                                    Debug.Log("Skip wp " + waypoints[i].name + ", player is comming from right direction on the same floor.");
                                }

                                continue;
                            }
                        }
                    }
                }
            }

            // Skips a waypoint whose node is on the player's side in x and whose z falls between
            // Tokuto's and the player's z, as MathExtension.IsInBetween judges it. For example,
            // origin z 0, player z 5 and node z 2 on the player's side is skipped. After a door
            // was entered this rule is waived.
            if (closestNode.transform.position.x - origin.x > 0f && playerDistance.x > 0f && MathExtension.IsInBetween(Mathf.Min(origin.z, player.transform.position.z), Mathf.Max(origin.z, player.transform.position.z), closestNode.transform.position.z) || closestNode.transform.position.x - origin.x < 0f && playerDistance.x < 0f && MathExtension.IsInBetween(Mathf.Min(origin.z, player.transform.position.z), Mathf.Max(origin.z, player.transform.position.z), closestNode.transform.position.z))
            {
                // Skip if he's inbetween player and the waypoint or if the player is between him and the waypoint
                if (!enteredDoor)
                {
                    if (debug)
                    {
                        Debug.Log("Skip " + waypoints[i].name + " because players comes from this direction");
                    }

                    continue;
                }
            }

            // The first waypoint to reach this step is taken unconditionally, whatever its
            // escalators.
            if (closestWaypoint == null)
            {
                if (debug)
                {
                    Debug.Log("Set Closest waypoint, was null so set the first one: " + waypoints[i].name);
                }

                closestDistance = distance;
                closestWaypoint = waypoints[i];
            }
            else
            {
                // A strictly closer waypoint replaces the choice only under two conditions. Either
                // the current choice has no escalators or the new one has at least one (the nested
                // or reduces to that). In addition, its farthest node must pass
                // HasNodeValidEscapeEscalator.
                if (closestDistance > distance)
                {
                    if ((closestWaypoint.escalatorLeft == null && closestWaypoint.escalatorRight == null) || ((closestWaypoint.escalatorLeft != null && (waypoints[i].escalatorLeft != null || waypoints[i].escalatorRight != null)) || (closestWaypoint.escalatorRight != null && (waypoints[i].escalatorRight != null || waypoints[i].escalatorLeft != null))))
                    {
                        bool isSaveEscalator = false;

                        Yumenikki.PathNode farthestNode = waypoints[i].GetMostDistantNode(origin);

                        if (HasNodeValidEscapeEscalator(farthestNode))
                        {
                            isSaveEscalator = true;
                        }

                        if (isSaveEscalator)
                        {
                            if (debug)
                            {
                                Debug.Log("Set Closest WP due to distance: " + waypoints[i].name);
                            }

                            closestDistance = distance;
                            closestWaypoint = waypoints[i];
                        }
                    }
                }
                else
                {
                    // Not closer, or exactly as close: the choice is only reconsidered when it has
                    // no escalators at all, so a farther waypoint can then win.
                    if (closestWaypoint.escalatorLeft == null && closestWaypoint.escalatorRight == null)
                    {
                        bool closestFound = false;

                        // On the ground floor, the farther waypoint does not replace the choice if
                        // any waypoint has an up escalator starting on the ground floor other than
                        // the one in the player's escalatorInfo. On other floors closestFound
                        // stays false, so the replacement always happens.
                        if (tokutoFloor == Floor.Ground_Floor)
                        {
                            for (int j = 0; j < waypoints.Count; j++)
                            {
                                if ((waypoints[j].escalatorLeft != null && waypoints[j].escalatorLeft.floorBottom == Floor.Ground_Floor && waypoints[j].escalatorLeft.directionVertical == EscalatorVerticalDirection.Up && (waypoints[j].escalatorLeft != player.escalatorInfo)) || (waypoints[j].escalatorRight != null && waypoints[j].escalatorRight.floorBottom == Floor.Ground_Floor && waypoints[j].escalatorRight.directionVertical == EscalatorVerticalDirection.Up && (waypoints[j].escalatorRight != player.escalatorInfo)))
                                {
                                    closestFound = true;
                                }
                            }
                        }

                        if (!closestFound)
                        {
                            if (debug)
                            {
                                Debug.Log("Set closest WP cause the previouse one didn't have escalators: " + waypoints[i].name);
                            }

                            closestDistance = distance;
                            closestWaypoint = waypoints[i];
                        }
                    }
                }
            }

            // Closest Check here
            if (debug)
            {
                Debug.Log("Start counter check");
            }

            // Counter pass: every other waypoint j is compared against the current choice, and j
            // can take over. It runs once per outer waypoint that got this far, so the work grows
            // with the square of the list length.
            for (int j = 0; j < waypoints.Count; j++)
            {
                if (debug)
                {
                    Debug.Log("Next Countcheck vs " + waypoints[j].name);
                }

                if (waypoints[i] == waypoints[j])
                {
                    if (debug)
                    {
                        Debug.Log("(Countercheck WP " + waypoints[i].name + " vs WP " + waypoints[j].name + ")" + "Skip " + waypoints[j].name + ". It's the same");
                    }

                    // Continue because it's the same waypoint
                    continue;
                }

                // Unlike the outer loop, a j that is not possible is skipped outright, with no
                // exception for direction.
                if (!waypoints[j].IsWaypointPossible(origin))
                {
                    if (debug)
                    {
                        Debug.Log("(Countercheck WP " + waypoints[i].name + " vs WP " + waypoints[j].name + ")" + "Skip " + waypoints[j].name + ". WP is not possible.");
                    }

                    continue;
                }

                // Reuses closestNode for j's nearest node. The outer loop recomputes it for the
                // next waypoint, so the overwrite does not leak.
                closestNode = waypoints[j].GetClosestStart(origin);

                if (debug)
                {
                    Debug.Log("(Countercheck) " + waypoints[j].name + "'s closest node: " + closestNode.name);
                }

                if (closestNode.floor != tokutoFloor)
                {
                    if (debug)
                    {
                        Debug.Log("(Countercheck WP " + waypoints[i].name + " vs WP " + waypoints[j].name + ")" + "Waypoint connects other floors: " + waypoints[j].name);
                    }

                    continue;
                }

                // tempDistance only gates the range check below. The comparisons further down use
                // the outer waypoint's distance.
                float tempDistance = Vector3.Distance(closestNode.transform.position, origin);

                if (tempDistance > maxWaypointDistance)
                {
                    if (debug)
                    {
                        Debug.Log("(Countercheck WP " + waypoints[i].name + " vs WP " + waypoints[j].name + ")" + "Distance > maxWpDistance");
                    }

                    continue;
                }

                // The same wrong-direction escalator test as in the outer pass, applied to j's
                // node and j's escalators.
                if (closestNode.escalatorSide == EscalatorHorizontalDirection.Left)
                {
                    if (closestNode.escalatorDirection == EscalatorVerticalDirection.Up && waypoints[j].escalatorLeft.directionVertical == EscalatorVerticalDirection.Down || closestNode.escalatorDirection == EscalatorVerticalDirection.Down && waypoints[j].escalatorLeft.directionVertical == EscalatorVerticalDirection.Up)
                    {
                        if (debug)
                        {
                            Debug.Log("(Countercheck WP " + waypoints[i].name + " vs WP " + waypoints[j].name + ")" + "Escalator goes in wrong direction");
                        }

                        continue;
                    }
                }

                if (closestNode.escalatorSide == EscalatorHorizontalDirection.Right)
                {
                    if (closestNode.escalatorDirection == EscalatorVerticalDirection.Up && waypoints[j].escalatorRight.directionVertical == EscalatorVerticalDirection.Down || closestNode.escalatorDirection == EscalatorVerticalDirection.Down && waypoints[j].escalatorRight.directionVertical == EscalatorVerticalDirection.Up)
                    {
                        if (debug)
                        {
                            Debug.Log("(Countercheck WP " + waypoints[i].name + " vs WP " + waypoints[j].name + ")" + "Escalator goes in wrong direction");
                        }

                        continue;
                    }
                }

                // Same-floor rules, pairing j's node position with the outer waypoint's
                // escalators. Only the player-west branch can skip j; the player-east branch just
                // logs.
                if (player.Floor == tokutoFloor && (player.Floor == Floor.Third_Floor && !enteredDoor || player.Floor == Floor.Ground_Floor))
                {
                    float zDistance = Vector3.Distance(origin, new Vector3(origin.x, origin.y, player.transform.position.z));

                    if (playerDistance.x < 0f)
                    {
                        if (player.Floor != Floor.Ground_Floor || player.Floor == Floor.Ground_Floor && zDistance > 2.5f)
                        {
                            if (debug)
                            {
                                Debug.Log("(Countercheck WP " + waypoints[i].name + " vs WP " + waypoints[j].name + ")" + "Closest node direction: " + (closestNode.transform.position - origin));
                            }

                            // Nodedirection is east, so tokuto is west
                            if (closestNode.transform.position.x - origin.x > 0f)
                            {
                                if (closestNode.escalatorSide == EscalatorHorizontalDirection.Left)
                                {
                                    if (closestNode.escalatorDirection == EscalatorVerticalDirection.Up && waypoints[i].escalatorLeft != null && waypoints[i].escalatorLeft.directionVertical == EscalatorVerticalDirection.Down || closestNode.escalatorDirection == EscalatorVerticalDirection.Down && waypoints[i].escalatorLeft != null && waypoints[i].escalatorLeft.directionVertical == EscalatorVerticalDirection.Up)
                                    {
                                        if (debug)
                                        {
                                            Debug.Log("(Countercheck WP " + waypoints[i].name + " vs WP " + waypoints[j].name + ")" + "Skip wp, player is on same floor and comes from same left direction: " + waypoints[i].name + " and no elevator in proper vertical direction on the left");
                                        }

                                        continue;
                                    }
                                }

                                if (closestNode.escalatorSide == EscalatorHorizontalDirection.Right)
                                {
                                    if (closestNode.escalatorDirection == EscalatorVerticalDirection.Up && waypoints[i].escalatorRight != null && waypoints[i].escalatorRight.directionVertical == EscalatorVerticalDirection.Down || closestNode.escalatorDirection == EscalatorVerticalDirection.Down && waypoints[i].escalatorRight != null && waypoints[i].escalatorRight.directionVertical == EscalatorVerticalDirection.Up)
                                    {
                                        if (debug)
                                        {
                                            Debug.Log("(Countercheck WP " + waypoints[i].name + " vs WP " + waypoints[j].name + ")" + "Skip wp, player is on same floor and comes from same left direction: " + waypoints[i].name + " and no elevator in proper vertical direction on the right");
                                        }

                                        continue;
                                    }
                                }
                            }
                        }
                    }

                    if (playerDistance.x > 0f)
                    {
                        if (player.Floor != Floor.Ground_Floor || player.Floor == Floor.Ground_Floor && zDistance > 2.5f)
                        {
                            if (debug)
                            {
                                Debug.Log("(Countercheck WP " + waypoints[i].name + " vs WP " + waypoints[j].name + ")" + "Closest node direction: " + (closestNode.transform.position - origin));
                            }
                        }
                    }
                }

                if (debug)
                {
                    Debug.Log("(Countercheck) Start comparison. Smallest distance: " + closestDistance + " " + waypoints[i].name + "'s distance: " + distance + " Closest WP == NULL: " + (closestWaypoint == null));
                }

                if (closestWaypoint == null)
                {
                    closestDistance = distance;
                    closestWaypoint = waypoints[j];

                    if (debug)
                    {
                        Debug.Log("(Countercheck WP " + waypoints[i].name + " vs WP " + waypoints[j].name + ")" + "Set wp " + waypoints[j].name + " cause was still null");
                    }
                }
                else
                {
                    // Here distance is the outer waypoint's, so this re-tests whether that
                    // waypoint should take the choice. It uses the same escalator and
                    // escape-escalator conditions as the choice step.
                    if (closestDistance > distance)
                    {
                        if (((closestWaypoint.escalatorLeft == null && closestWaypoint.escalatorRight == null) || ((closestWaypoint.escalatorLeft != null && (waypoints[i].escalatorLeft != null || waypoints[i].escalatorRight != null)) || (closestWaypoint.escalatorRight != null && (waypoints[i].escalatorRight != null || waypoints[i].escalatorLeft != null)))) && HasNodeValidEscapeEscalator(waypoints[i].GetMostDistantNode(origin)))
                        {
                            if (debug)
                            {
                                Debug.Log("(Countercheck WP " + waypoints[i].name + " vs WP " + waypoints[j].name + ") Both waypoints have no escalator: " + (closestWaypoint.escalatorLeft == null && closestWaypoint.escalatorRight == null));
                                Debug.Log("(Countercheck WP " + waypoints[i].name + " vs WP " + waypoints[j].name + ") Both have an escalator on either the left or right side: " + ((closestWaypoint.escalatorLeft != null && (waypoints[j].escalatorLeft != null || waypoints[j].escalatorRight != null)) || (closestWaypoint.escalatorRight != null && (waypoints[j].escalatorRight != null || waypoints[j].escalatorLeft != null))));
                            }

                            closestDistance = distance;
                            closestWaypoint = waypoints[i];

                        }
                    }
                    else
                    {
                        // When the choice has no escalators, j can take it over under the same
                        // ground-floor up-escalator scan as the choice step. j is skipped when it
                        // lies on the player's side in x and no door was entered. It is stored
                        // with the outer waypoint's distance.
                        if (closestWaypoint.escalatorLeft == null && closestWaypoint.escalatorRight == null)
                        {
                            bool closestFound = false;

                            if (tokutoFloor == Floor.Ground_Floor)
                            {
                                for (int j1 = 0; j1 < waypoints.Count; j1++)
                                {
                                    if ((waypoints[j1].escalatorLeft != null && waypoints[j1].escalatorLeft.floorBottom == Floor.Ground_Floor && waypoints[j1].escalatorLeft.directionVertical == EscalatorVerticalDirection.Up && (waypoints[j1].escalatorLeft != player.escalatorInfo)) || (waypoints[j1].escalatorRight != null && waypoints[j1].escalatorRight.floorBottom == Floor.Ground_Floor && waypoints[j1].escalatorRight.directionVertical == EscalatorVerticalDirection.Up && (waypoints[j1].escalatorRight != player.escalatorInfo)))
                                    {
                                        closestFound = true;
                                    }
                                }
                            }

                            if (!closestFound)
                            {
                                // Same side test as the between-check above but without the z
                                // range: any j node on the player's side in x is skipped unless a
                                // door was entered.
                                if (closestNode.transform.position.x - origin.x > 0f && playerDistance.x > 0f || closestNode.transform.position.x - origin.x < 0f && playerDistance.x < 0f)
                                {
                                    if (!enteredDoor)
                                    {
                                        if (debug)
                                        {
                                            Debug.Log("(Countercheck WP " + waypoints[i].name + " vs WP " + waypoints[j].name + ")" + "Skip " + waypoints[i].name + " because players comes from this direction");
                                        }

                                        // Skip if he's inbetween player and the waypoint or if the player is between him and the waypoint
                                        continue;
                                    }
                                }
                                if (debug)
                                {
                                    Debug.Log("(Countercheck WP " + waypoints[i].name + " vs WP " + waypoints[j].name + ")" + "Set closest WP cause the previouse one didn't have escalators: " + waypoints[j].name);
                                }

                                closestDistance = distance;
                                closestWaypoint = waypoints[j];
                            }
                            else
                            {
                                if (debug)
                                {
                                    Debug.Log("(Countercheck WP " + waypoints[i].name + " vs WP " + waypoints[j].name + ")" + "Found possible escalator... somewhere");
                                }
                            }
                        }
                    }
                }
            }
        }

        // Starting happens here, so callers get a waypoint that is already running from origin.
        // Nothing is started when no waypoint was chosen.
        if (closestWaypoint != null)
        {
            if (debug)
            {
                Debug.Log("Start path " + closestWaypoint.name);
            }

            closestWaypoint.StartWaypoint(origin, tokutoFloor);
        }
        else if (debug)
        {
            Debug.Log("Closest wp == null");
        }

        // May be null, both when the list is empty and when every waypoint was filtered out.
        return closestWaypoint;
    }


    /// <summary>
    /// True when some waypoint has an escalator whose connectedPathnodes contains node, and that
    /// same waypoint has an escalator going Up. Used to accept a closer waypoint only if its far
    /// end links to a way up.
    /// </summary>
    private bool HasNodeValidEscapeEscalator(Yumenikki.PathNode node)
    {
        for (int i = 0; i < waypoints.Count; i++)
        {
            // Only waypoints owning an escalator that lists this node count. The first match that
            // also passes the up test below ends the search.
            if (waypoints[i].escalatorLeft != null && waypoints[i].escalatorLeft.connectedPathnodes.Contains(node) || waypoints[i].escalatorRight != null && waypoints[i].escalatorRight.connectedPathnodes.Contains(node))
            {
                // The up test looks at both escalators of the waypoint, not just the one holding
                // the node. A left escalator that holds the node and goes Down, paired with a
                // right escalator going Up, still returns true.
                if ((waypoints[i].escalatorLeft != null && waypoints[i].escalatorLeft.directionVertical == EscalatorVerticalDirection.Up) || (waypoints[i].escalatorRight != null && waypoints[i].escalatorRight.directionVertical == EscalatorVerticalDirection.Up))
                {
                    return true;
                }
            }
        }

        // Reached when no escalator lists the node, when none of the owning waypoints has an
        // upward escalator, or when the list is empty.
        return false;
    }
}
