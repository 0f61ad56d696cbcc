/*
 * When set to run On_Enable, copies Enable into the player's ThreeDimensions flag.
 */
using UnityEngine;

public class Disable3D : MonoBehaviour {
	public bool Enable;
	public Execution Execute = Execution.On_Enable;

	void OnEnable()
	{
		if(Execute == Execution.On_Enable)
		{
			PlayerBehaviour.PlayerBehaviourInstance.ThreeDimensions = Enable;
		}
	}

}
