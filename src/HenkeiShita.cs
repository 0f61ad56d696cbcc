/*
 * Each frame compares the distance to Target with MaxDistance. Crossing inward plays the audio
 * once and sets the Reach bool, and crossing outward clears it.
 */
using UnityEngine;

public class HenkeiShita : MonoBehaviour
{
    public Transform Target;
    public AudioSource MyAudioSurce;

    public float OffSet = -2f;
    public float MaxDistance = 10f;

    /// <summary>
    /// Holds the previous frame's in-range result, so the sound and Reach change only on crossings.
    /// </summary>
    bool LookTarget=false;

    Animator m_Animator;
    float m_Distance;
    void Start()
    {
        m_Animator = GetComponent<Animator>();
    }

    void Update()
    {
        m_Distance = Vector3.Distance(transform.position, Target.position);
        if(m_Distance <= MaxDistance)
        {
            if (!LookTarget)
            {
                MyAudioSurce.Play();
                m_Animator.SetBool("Reach", true);
            }
            LookTarget = true;
            // Fed every in-range frame as distance plus OffSet, e.g. 6 units with the default -2
            // gives 4.
            m_Animator.SetFloat("ReachRotation", m_Distance + OffSet);
        }
        else
        {
            if (LookTarget)
            {
                m_Animator.SetBool("Reach", false);
            }
            LookTarget = false;
            
        }
    }
}
