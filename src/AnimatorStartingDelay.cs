/*
 * Keeps the referenced Animator switched off for Delay seconds after the object starts, then
 * switches it back on, so its animations begin late.
 */
using UnityEngine;
using System.Collections;
// Desactiva las animaciones por un determinado tiempo
public class AnimatorStartingDelay : MonoBehaviour
{
    public Animator MyAnimator;
    private WaitForSeconds m_WaitForSeconds;
    public float Delay = 1;
    
    /// <summary>
    /// Unity runs Start as a coroutine here, so the Animator is re-enabled on a later frame.
    /// </summary>
    private IEnumerator Start ()
    {
        MyAnimator.enabled = false;

        m_WaitForSeconds = new WaitForSeconds(Delay);
        yield return m_WaitForSeconds;

        MyAnimator.enabled = true;
    }
}
