/*
 * Moves the object each frame to its start position plus a per-axis offset, Speed times that
 * axis's curve, sampled at a timer that runs from 0 to 1 and then repeats.
 */
using UnityEngine;

/// <summary>
/// Enables animation with curves on x, y, z axis
/// </summary>
public class AnimationWithCurvesScript : MonoBehaviour
{
    public AnimationCurve XAnimation;
    public AnimationCurve YAnimation;
    public AnimationCurve ZAnimation;

    public float Speed = 0.1f;

    private float timer;
    private Vector3 m_NewPosition;
    private Vector3 m_StartPosition;

    void Start()
    {
        m_StartPosition = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime;
        if(timer >= 1)
        {
            timer = 1;
        }

        // Rebuilt from the start position so offsets never add up across frames.
        m_NewPosition = m_StartPosition;

        m_NewPosition.x += Speed * XAnimation.Evaluate(timer);
        m_NewPosition.y += Speed * YAnimation.Evaluate(timer);
        m_NewPosition.z += Speed * ZAnimation.Evaluate(timer);

        //reset
        if(timer >= 1)
        {
            // Reset only after sampling, so the curve's end value at 1 is shown once before the
            // loop restarts.
            timer = 0;
        }

        transform.position = m_NewPosition;
    }
}
