/*
 * Pauses the editor's play mode whenever this component is enabled.
 */
using UnityEngine;

public class OnEnablePauseEditor : MonoBehaviour
{
    void OnEnable()
    {
        Debug.Break();
    }
}
