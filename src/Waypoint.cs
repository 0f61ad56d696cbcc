/*
 * Builds a route of Transforms through a graph of PathNode objects, respecting the travel
 * direction of two escalators, and hands it out one point at a time. StartWaypoint fills the
 * pointsLeft queue. If the node nearest the given position has outgoing connections, it walks them
 * forward; otherwise it sets reversed mode and walks backward from a dead end on the given floor,
 * using FindReversedConnection. GetNextPosition drains the queue, in stored order when reversed
 * and nearest-first otherwise, and sets Finished once it is empty. IsWaypointPossible repeats the
 * walks as a dry run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Yumenikki;

public class Waypoint : MonoBehaviour
{
	public PathNode start, end;
	public Path path = new Path();
	public Escelator escalatorLeft, escalatorRight;
	/// <summary>
	/// The GameObject's instance ID, unique per object within the running session.
	/// </summary>
	public int ID
	{
		get { return gameObject.GetInstanceID(); }
	}

	public Transform finalPoint;
	public Transform reversedFinalPosition;

	public Vector3 Start
	{
		get { return start.transform.position; }
	}

	/// <summary>
	/// Set once, by the first forward-mode GetNextPosition call; nothing in this class resets it.
	/// </summary>
	private Transform startPosition;

	private int lastPathIndex = -1;
	/// <summary>
	/// Starts true so an idle waypoint reports Finished; StartWaypoint clears it, and
	/// GetNextPosition sets it again when the queue empties.
	/// </summary>
	private bool finished = true;

	private List<Transform> pointsLeft = new List<Transform>();
	private Transform lastReturnedPosition;

	public bool Finished
	{
		get { return finished; }
	}

	/// <summary>
	/// Chooses how GetNextPosition reads pointsLeft: set by the backward walk, cleared when the
	/// queue empties.
	/// </summary>
	private bool reversed;

	/// <summary>
	/// Appends to pointsLeft without clearing it first. The start and end queued here are kept in
	/// forward mode but dropped by the per-end Clear in the backward branch.
	/// </summary>
	public bool StartWaypoint(Vector3 tokutoPosition, Floor tokutoFloor)
	{
		Debug.Log("Start waypoint " + name);
		finished = false;

		if (start != null)
		{
			pointsLeft.Add(start.transform);
		}

		if (end != null)
		{
			pointsLeft.Add(end.transform);
		}

		PathNode closest = GetClosestStart(tokutoPosition);
		bool horizontalConnectionLeftBlocked = false;
		bool horizontalConnectionRightBlocked = false;
		bool onEscalator = false;

		// Forward walk: each accepted connection is queued and becomes the current node, and i =
		// -1 restarts the scan at index 0 of its connections after i++. The walk stops at a node
		// with no connections, or one whose connections are all rejected, and keeps the first
		// accepted branch without backtracking.
		if (closest.connectedNodes.Count > 0)
		{
			for (int i = 0; i < closest.connectedNodes.Count; i++)
			{
				if (closest.connectedNodes[i].escalatorSide == EscalatorHorizontalDirection.Invalid)
				{
					pointsLeft.Add(closest.connectedNodes[i].transform);

					closest = closest.connectedNodes[i];
					i = -1;
				}

				else
				{
					if (closest.connectedNodes[i].escalatorSide == EscalatorHorizontalDirection.Left)
					{
						// An escalator node passes when its direction and that escalator's are
						// both Invalid or both Down. Once any escalator node is taken, onEscalator
						// lets every later one through. Example: a node marked Down beside an
						// Invalid escalatorLeft is rejected and marks the left side blocked.
						if (closest.connectedNodes[i].escalatorDirection == EscalatorVerticalDirection.Invalid
							&& escalatorLeft.directionVertical == EscalatorVerticalDirection.Invalid || onEscalator)
						{
							pointsLeft.Add(closest.connectedNodes[i].transform);

							closest = closest.connectedNodes[i];

							i = -1;
							onEscalator = true;
						}
						else if (closest.connectedNodes[i].escalatorDirection == EscalatorVerticalDirection.Down
							&& escalatorLeft.directionVertical == EscalatorVerticalDirection.Down || onEscalator)
						{
							pointsLeft.Add(closest.connectedNodes[i].transform);

							closest = closest.connectedNodes[i];

							i = -1;
							onEscalator = true;
						}
						else
						{
							// A blocked side fails the call only once the other side is blocked
							// too; otherwise the scan moves on to the next connection.
							horizontalConnectionLeftBlocked = true;
							if (horizontalConnectionLeftBlocked && horizontalConnectionRightBlocked)
							{
								return false;
							}
						}
					}
					
					else if (closest.connectedNodes[i].escalatorSide == EscalatorHorizontalDirection.Right)
					{
						if (closest.connectedNodes[i].escalatorDirection == EscalatorVerticalDirection.Invalid
							&& escalatorRight.directionVertical == EscalatorVerticalDirection.Invalid || onEscalator)
						{
							pointsLeft.Add(closest.connectedNodes[i].transform);

							closest = closest.connectedNodes[i];

							i = -1;
							onEscalator = true;
						}
						else if ( closest.connectedNodes[i].escalatorDirection == EscalatorVerticalDirection.Down
							&& escalatorRight.directionVertical == EscalatorVerticalDirection.Down || onEscalator)
						{
							pointsLeft.Add(closest.connectedNodes[i].transform);

							closest = closest.connectedNodes[i];

							i = -1;
							onEscalator = true;
						}
						else
						{
							horizontalConnectionRightBlocked = true;
							if (horizontalConnectionLeftBlocked && horizontalConnectionRightBlocked)
							{
								return false;
							}
						}
					}
				}
			}

			// Queued after the walk, but forward mode picks points by distance, so it is not
			// necessarily handed out last.
			if (finalPoint != null)
			{
				pointsLeft.Add(finalPoint);
			}
		}
		else
		{
			reversed = true;
			List<PathNode> ends = GetWaypointEnds();
			PathNode reversedClosest = null;

			// Ends are tried from last to first in GetWaypointEnds order, so end comes first and
			// start last. Only ends whose floor equals tokutoFloor are walked, and the first to
			// finish without a rejection is kept.
			for (int j = ends.Count-1; j > -1; j--)
			{
				pointsLeft.Clear();

				if (ends[j].floor != tokutoFloor)
					continue; //next

				// Each node is queued before its parent is looked up, so pointsLeft runs from the
				// end back toward the start, the order reversed mode hands out.
				bool validation = true;
				reversedClosest = ends[j];
				do
				{
					if (reversedClosest != null)
					{
						if (reversedClosest.escalatorSide == EscalatorHorizontalDirection.Invalid)
						{
							pointsLeft.Add(reversedClosest.transform);

							closest = reversedClosest;

							reversedClosest = FindReversedConnection(closest);
						}

						else
						{

							if (reversedClosest.escalatorSide == EscalatorHorizontalDirection.Left)
							{
								if (reversedClosest.escalatorDirection == EscalatorVerticalDirection.Invalid 
									&& escalatorLeft.directionVertical == EscalatorVerticalDirection.Invalid
									|| reversedClosest.escalatorDirection == EscalatorVerticalDirection.Down 
									&& escalatorLeft.directionVertical == EscalatorVerticalDirection.Down || onEscalator)
								{
									pointsLeft.Add(reversedClosest.transform);

									closest = reversedClosest;

									onEscalator = true;

									reversedClosest = FindReversedConnection(closest);
								}
								else
								{
									// A rejected escalator node discards this end's partial route
									// and moves on to the next end.
									pointsLeft.Clear();
									validation = false;
									break;
								}
							}

							else if (reversedClosest.escalatorSide == EscalatorHorizontalDirection.Right)
							{
								if (reversedClosest.escalatorDirection == EscalatorVerticalDirection.Invalid
									&& escalatorRight.directionVertical == EscalatorVerticalDirection.Invalid
									|| reversedClosest.escalatorDirection == EscalatorVerticalDirection.Down
									&& escalatorRight.directionVertical == EscalatorVerticalDirection.Down || onEscalator)
								{
									pointsLeft.Add(reversedClosest.transform);

									closest = reversedClosest;

									onEscalator = true;

									reversedClosest = FindReversedConnection(closest);
								}
								else
								{
									pointsLeft.Clear();
									validation = false;
									break;
								}
							}
						}
					}
				} while (reversedClosest != null);

				if (validation)
				{
					break;
				}
				else if (j == 0 && !validation)
				{
					pointsLeft.Clear();
					return false;
				}
			}

			if (reversedFinalPosition != null)
			{
				pointsLeft.Add(reversedFinalPosition);
			}
		}
		
		return true;
	}

	/// <summary>
	/// Finds a parent: start if its connections include the node, else the first path node that
	/// lists it. end is never checked, and the null returned when nothing lists the node ends the
	/// backward walks.
	/// </summary>
	private PathNode FindReversedConnection(PathNode node)
	{
		if (start != null && start.connectedNodes.Contains(node))
		{
			return start;
		}

		for (int i = 0; i < path.pathNodes.Count; i++)
		{
			if (path.pathNodes[i].connectedNodes.Count > 0 && path.pathNodes[i].connectedNodes.Contains(node))
			{
				return path.pathNodes[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Dry run of StartWaypoint's walks. It empties pointsLeft before returning true, so calling it
	/// while a route is being followed drops the remaining points.
	/// </summary>
	public bool IsWaypointPossible(Vector3 tokutoPosition)
	{
		PathNode closest = GetClosestStart(tokutoPosition);
		bool horizontalConnectionLeftBlocked = false;
		bool horizontalConnectionRightBlocked = false;
		bool onEscalator = false;

		if (closest.connectedNodes.Count > 0)
		{
			for (int i = 0; i < closest.connectedNodes.Count; i++)
			{
				if (closest.connectedNodes[i].escalatorSide == EscalatorHorizontalDirection.Invalid)
				{
					closest = closest.connectedNodes[i];
					i = -1;
				}

				else
				{
					if (closest.connectedNodes[i].escalatorSide == EscalatorHorizontalDirection.Left)
					{
						if (closest.connectedNodes[i].escalatorDirection == EscalatorVerticalDirection.Invalid
							&& escalatorLeft.directionVertical == EscalatorVerticalDirection.Invalid || onEscalator)
						{
							closest = closest.connectedNodes[i];
							i = -1;
							onEscalator = true;
						}
						else if (closest.connectedNodes[i].escalatorDirection == EscalatorVerticalDirection.Down
							&& escalatorLeft.directionVertical == EscalatorVerticalDirection.Down || onEscalator)
						{
							closest = closest.connectedNodes[i];
							i = -1;
							onEscalator = true;
						}
						else
						{
							horizontalConnectionLeftBlocked = true;
							if (horizontalConnectionLeftBlocked && horizontalConnectionRightBlocked)
							{
								return false;
							}
						}
					}

					else if (closest.connectedNodes[i].escalatorSide == EscalatorHorizontalDirection.Right)
					{
						if (closest.connectedNodes[i].escalatorDirection == EscalatorVerticalDirection.Invalid
							&& escalatorRight.directionVertical == EscalatorVerticalDirection.Invalid || onEscalator)
						{
							closest = closest.connectedNodes[i];
							i = -1;
							onEscalator = true;
						}
						else if (closest.connectedNodes[i].escalatorDirection == EscalatorVerticalDirection.Down
							&& escalatorRight.directionVertical == EscalatorVerticalDirection.Down || onEscalator)
						{
							closest = closest.connectedNodes[i];
							i = -1;
							onEscalator = true;
						}
						else
						{
							horizontalConnectionRightBlocked = true;
							if (horizontalConnectionLeftBlocked && horizontalConnectionRightBlocked)
							{
								return false;
							}
						}
					}
				}
			}
		}

		else
		{
			System.Collections.Generic.List<PathNode> ends = GetWaypointEnds();
			PathNode reversedClosest = null;

			for (int j = 0; j < ends.Count; j++)
			{
				// Ends are matched by height rather than floor. Example: at y = 3.2, an end at 3.6
				// passes (3.6 ≤ 3.7 and ≥ 2.7) and one at 3.8 does not.
				if (ends[j].transform.position.y <= (tokutoPosition.y + 0.5f) && ends[j].transform.position.y >= (tokutoPosition.y - 0.5f))
				{
					closest = ends[j];
					bool validation = true;
					do
					{
						// Unlike StartWaypoint, the walk begins at the end's parent, so the end
						// node itself is never tested.
						reversedClosest = FindReversedConnection(closest);

						if (reversedClosest != null)
						{
							if (reversedClosest.escalatorSide == EscalatorHorizontalDirection.Invalid)
							{
								pointsLeft.Add(reversedClosest.transform);

								closest = reversedClosest;
							}

							else
							{

								if (reversedClosest.escalatorSide == EscalatorHorizontalDirection.Left)
								{
									if (reversedClosest.escalatorDirection == EscalatorVerticalDirection.Invalid
										&& escalatorLeft.directionVertical == EscalatorVerticalDirection.Invalid
										|| reversedClosest.escalatorDirection == EscalatorVerticalDirection.Down
										&& escalatorLeft.directionVertical == EscalatorVerticalDirection.Down || onEscalator)
									{
										pointsLeft.Add(reversedClosest.transform);

										closest = reversedClosest;

										onEscalator = true;
									}
									else
									{
										pointsLeft.Clear();
										if (start != null)
										{
											pointsLeft.Add(start.transform);
										}
										if (end != null)
										{
											pointsLeft.Add(end.transform);
										}
										validation = false;
										break;
									}
								}

								else if (reversedClosest.escalatorSide == EscalatorHorizontalDirection.Right)
								{
									if (reversedClosest.escalatorDirection == EscalatorVerticalDirection.Invalid
										&& escalatorRight.directionVertical == EscalatorVerticalDirection.Invalid
										|| reversedClosest.escalatorDirection == EscalatorVerticalDirection.Down
										&& escalatorRight.directionVertical == EscalatorVerticalDirection.Down || onEscalator)
									{
										pointsLeft.Add(reversedClosest.transform);

										closest = reversedClosest;

										onEscalator = true;
									}
									else
									{
										pointsLeft.Clear();
										if (start != null)
										{
											pointsLeft.Add(start.transform);
										}
										if (end != null)
										{
											pointsLeft.Add(end.transform);
										}
										validation = false;
										break;
									}
								}
							}
						}
					} while (reversedClosest != null);

					if (validation)
					{
						break;
					}
					else if (j == ends.Count - 1 && !validation)
					{
						pointsLeft.Clear();
						return false;
					}
				}
				else if (j == ends.Count - 1)
				{
					pointsLeft.Clear();
					return false;
				}
			}
		}

		pointsLeft.Clear();
		return true;
		
	}

	/// <summary>
	/// A missing start or end gets 10,000,000, so it loses to any real one. Strict &lt; both ways
	/// leaves startNode null on a tie, and the ends loop, which lists start and end again, settles
	/// it, with the earlier entry winning. Example: start and end both 5 away and a dead end 3 away
	/// gives start at 5, then the dead end at 3.
	/// </summary>
	public PathNode GetClosestStart(Vector3 tokutoPos)
	{
		PathNode startNode = null;
		float shortestDistance = 1000000000;

		float startDistance = 10000000;
		float endDistance = 10000000;

		List<float> reversedDistances = new List<float>();

		if (start != null)
		{
			startDistance = Vector3.Distance(tokutoPos, start.transform.position);
		}

		if (end != null)
		{
			endDistance = Vector3.Distance(tokutoPos, end.transform.position);
		}

		List<PathNode> ends = GetWaypointEnds();

		for (int i = 0; i < ends.Count; i++)
		{
			reversedDistances.Add(Vector3.Distance(tokutoPos, ends[i].transform.position));
		}

		if (startDistance < endDistance)
		{
			startNode = start;
			shortestDistance = startDistance;
		}

		if (endDistance < startDistance)
		{
			startNode = end;
			shortestDistance = endDistance;
		}

		for (int i = 0; i < reversedDistances.Count; i++)
		{
			if (shortestDistance > reversedDistances[i])
			{
				startNode = ends[i];
				shortestDistance = reversedDistances[i];
			}
		}

		return startNode;
	}

	/// <summary>
	/// Mirror of GetClosestStart, picking the farthest of start, end and the dead-end nodes; ties
	/// again go to the earliest entry in GetWaypointEnds order.
	/// </summary>
	public PathNode GetMostDistantNode(Vector3 tokutoPos)
	{
		PathNode endNode = null;
		// Starts below any real distance, so a missing start or end never wins and any real
		// distance beats it.
		float longestDistance = -1f;

		float startDistance = -1f;
		float endDistance = -1f;

		List<float> reversedDistances = new List<float>();

		if (start != null)
		{
			startDistance = Vector3.Distance(tokutoPos, start.transform.position);
		}

		if (end != null)
		{
			endDistance = Vector3.Distance(tokutoPos, end.transform.position);
		}

		List<PathNode> ends = GetWaypointEnds();

		for (int i = 0; i < ends.Count; i++)
		{
			reversedDistances.Add(Vector3.Distance(tokutoPos, ends[i].transform.position));
		}

		if (startDistance > endDistance)
		{
			endNode = start;
			longestDistance = startDistance;
		}

		if (endDistance > startDistance)
		{
			endNode = end;
			longestDistance = endDistance;
		}

		for (int i = 0; i < reversedDistances.Count; i++)
		{
			if (longestDistance < reversedDistances[i])
			{
				endNode = ends[i];
				longestDistance = reversedDistances[i];
			}
		}

		return endNode;
	}

	/// <summary>
	/// Order is start, then each path node that has no connections and is not flagged connectToEnd,
	/// in path order, then end; a missing start or end is left out.
	/// </summary>
	public List<PathNode> GetWaypointEnds()
	{
		List<PathNode> ends = new List<PathNode>();
		if (start != null)
			ends.Add(start);

		for (int i = 0; i < path.pathNodes.Count; i++)
		{
			if (path.pathNodes[i].connectedNodes.Count == 0 && !path.pathNodes[i].connectToEnd)
			{
				ends.Add(path.pathNodes[i]);
			}
		}

		if (end != null)
			ends.Add(end);

		return ends;
	}

	public Transform GetNextPosition(Vector3 origin)
	{
		Transform next = null;
		// Reversed mode pops pointsLeft[0] and ignores origin, keeping the walk's order.
		if (reversed)
		{
			if (pointsLeft.Count > 0)
			{
				next = pointsLeft[0];
			}
		}
		else
		{
			float distance = 100000000;
			// Forward mode returns the queued point nearest origin; strict > keeps the earlier
			// point on ties. Example: distances 4, 2, 2 return the second.
			for (int i = 0; i < pointsLeft.Count; i++)
			{
				float tempDistance = Vector3.Distance(pointsLeft[i].position, origin);
				if (next == null)
				{
					distance = tempDistance;
					next = pointsLeft[i]; //Once is null, allways has the first item
				}
				else if (distance > tempDistance)
				{
					distance = tempDistance;
					next = pointsLeft[i];
				}
			}

			if (startPosition == null)
			{
				startPosition = next;
			}
		}
		// Removing null from an empty list changes nothing, so a call with nothing queued returns
		// null and marks the waypoint finished.
		pointsLeft.Remove(next);
		if (pointsLeft.Count == 0)
		{
			reversed = false;
			finished = true;
		}

		return next;
	}

	void OnDrawGizmos()
	{
		if(start == null || (end == null && path.pathNodes.Count == 0))
		{
			return;
		}

		// Removes unassigned entries from the path list itself; walking backward keeps RemoveAt
		// from skipping the next item.
		for (int i = path.pathNodes.Count - 1; i > -1; i--)
		{
			if(path.pathNodes[i] == null)
			{
				path.pathNodes.RemoveAt(i);
			}
		}

		if(start != null)
		{
			if (path.pathNodes.Count > 0 || end != null)
			{
				// Start links to the first path node, or straight to end when the path is empty.
				Gizmos.DrawLine(start.transform.position, path.pathNodes.Count > 0 ? path.pathNodes[0].transform.position : end.transform.position);
			}
		}
		
		for (int i = 0; i < path.pathNodes.Count; i++)
		{
			if (path.pathNodes[i].connectedNodes == null)
				continue;

			if (path.pathNodes[i].connectedNodes.Count > 0)
			{
				for (int j = 0; j < path.pathNodes[i].connectedNodes.Count; j++)
				{
					if (path.pathNodes[i].connectedNodes[j] == null)
						continue;
					// A failed draw is logged with this waypoint's name, and the loop goes on to
					// the next connection.
					try
					{
						Gizmos.DrawLine(path.pathNodes[i].transform.position, path.pathNodes[i].connectedNodes[j].transform.position);
					}
					catch(Exception e)
					{
						Debug.Log("Error on waypoint (" + name + "): " + e.Message);
					}
				}
			}

			else
			{
				// A node with no connections but connectToEnd set is drawn linked to end, which is
				// also why GetWaypointEnds excludes it.
				if (path.pathNodes[i].connectToEnd && end != null)
				{
					Gizmos.DrawLine(path.pathNodes[i].transform.position, end.transform.position);
				}
			}
		}
	}
}
