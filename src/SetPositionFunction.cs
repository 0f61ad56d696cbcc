/*
 * Moves this object to MyTransformPosition's world position when SetPosition is called.
 */
using UnityEngine;
using UnityEngine.Events;

public class SetPositionFunction : MonoBehaviour {

    public Transform MyTransformPosition;

	public void SetPosition()
    {
        transform.position = MyTransformPosition.position;
    }
}
