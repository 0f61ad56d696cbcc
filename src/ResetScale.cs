/*
 * Remembers the local scale from Start and restores it on ResetScaleMethod.
 */
using UnityEngine;

public class ResetScale : MonoBehaviour {

    Vector3 m_Scale;
	// Use this for initialization
	void Start () {

        m_Scale = transform.localScale;
	}

    public void ResetScaleMethod()
    {
        transform.localScale = m_Scale;
    }
}
