/*
 * Records the world position in Start and restores it on demand, or automatically on disable when
 * ResetOnDisable is set, then fires OnResetEvent.
 */
using UnityEngine;
using UnityEngine.Events;

public class PositionReset : MonoBehaviour
{
    public UnityEvent OnResetEvent;
    Vector3 m_StartPosition;

    public bool ResetOnDisable = true;

    void Start()
    {
        m_StartPosition = transform.position;
    }

    void OnDisable()
    {
        if (ResetOnDisable)
        {
            ResetPosition();
        }
    }

    public void ResetPosition()
    {
        transform.position = m_StartPosition;

        OnResetEvent.Invoke();
    }
}
