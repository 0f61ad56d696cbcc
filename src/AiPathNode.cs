/*
 * Serializable wrapper for one waypoint Transform, used as an entry of the AiPath node array.
 */
using UnityEngine;

[System.Serializable]
public class AiPathNode
{

	public Transform Node;

}
