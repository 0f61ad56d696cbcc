/*
 * Stores two escape directions for a spawn point, and GetTheBestWay always returns DirectionA.
 */
#region NameSpace

using UnityEngine;

#endregion

public class SpawnPosition : MonoBehaviour
{
	#region Properties

	public Vector3 DirectionA;
	public Vector3 DirectionB;

	#endregion

	#region Methods

	public Vector3 GetTheBestWay()
    {
		return DirectionA;
    }

    #endregion
}
