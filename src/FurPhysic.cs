/*
 * Drives a global force vector on the fur material every physics step. The force eases 10% toward
 * the object's backward axis, then is pushed sideways by a looping wind curve and vertically by an
 * animator parameter when an animator is set.
 */
using UnityEngine;

public class FurPhysic : MonoBehaviour
{
    public Material FurMat;
    public float WindIntensity = 1.0f;
    public Vector4 Base;
    public AnimationCurve Wind;
    public Animator MyAnimator;
    public float AnimationYIntensity = 1.0f;

    private Vector3 m_Direction;
    private Vector3 m_StartingPosition;
    private Vector3 m_CurrentPosition;
    private Vector3 m_LastPosition;
    private float m_ProgressTime;


    private void Start()
    {
        m_StartingPosition = gameObject.transform.position;
        m_LastPosition = m_StartingPosition;
        m_CurrentPosition = m_StartingPosition;
    }

    void FixedUpdate()
    {
        m_CurrentPosition = gameObject.transform.position;
        // Displacement since the previous fixed step, with the last position saved at the end of
        // each step.
        m_Direction = m_LastPosition - m_CurrentPosition;
        Vector4 t_Gravity = -m_Direction;
        t_Gravity += Base;

        // Reading the material's own value and lerping by 0.1 smooths the force; from (0,0,0,0)
        // toward (0,0,-1,0) the first step gives (0,0,-0.1,0), and the gap shrinks by 0.9 each
        // step.
        Vector4 t_NewForce = Vector4.Lerp(FurMat.GetVector("_ForceGlobal"), -gameObject.transform.forward, 0.1f);
        t_NewForce -= (Vector4)gameObject.transform.right * (Wind.Evaluate(m_ProgressTime) * WindIntensity);

        if (MyAnimator != null)
        {
            t_NewForce -= (Vector4)gameObject.transform.up * (MyAnimator.GetFloat("Hair_Y_Motion") * AnimationYIntensity);
        }

        FurMat.SetVector("_ForceGlobal", t_NewForce);
        m_LastPosition = m_CurrentPosition;
        // m_ProgressTime loops the wind curve over about 0 to 1: once it passes 1.0 the next step
        // resets it to 0 instead of adding.
        if(m_ProgressTime > 1.0f)
        {
            m_ProgressTime = 0;
        }else
        {
            m_ProgressTime += Time.deltaTime;
        }
    }
}
