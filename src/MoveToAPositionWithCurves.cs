/*
 * Each frame, moves the target between StartPosition and EndPosition by an Animator float; Lerp
 * clamps that float to the 0 to 1 range, so 0.5 gives the midpoint.
 */
using UnityEngine;

public class MoveToAPositionWithCurves : MonoBehaviour 
{
	public Animator MyAnimator;
	public Transform GameObjectToMove;
	public string AnimationCurveName;

	public Vector3 StartPosition, EndPosition;

	float m_LerpValue;

	// Update is called once per frame
	void Update () 
	{
		m_LerpValue = MyAnimator.GetFloat(AnimationCurveName);
		GameObjectToMove.localPosition = Vector3.Lerp(StartPosition, EndPosition, m_LerpValue);
	}


}
