/*
 * Serializable data holder pairing a waypoint container object with its array of path nodes.
 */
using UnityEngine;

[System.Serializable]
public class AiPath
{

	public GameObject WaypointContainer;


	public AiPathNode[] WaypointNodes;

}
