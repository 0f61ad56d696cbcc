/*
 * Holds the direction, power and speed of one jump.
 */
using UnityEngine;

public class JumpNode : MonoBehaviour
{
	public Direction jumpDirection;
	public float jumpPower;
	public float jumpSpeed;
}
