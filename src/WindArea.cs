/*
 * Pushes the player upward while a Player-tagged collider is inside this trigger and switches to
 * this area's camera. Each physics step sets the Fall flag and applies a vertical velocity:
 * UmbrellaSpeed when the umbrella is active, otherwise Speed plus the curve value scaled by
 * CurveIntensity. Exit arms a reset that Update completes once the player is grounded,
 * ledge-climbing or within 1 unit of the ground.
 */
using UnityEngine;

public class WindArea : MonoBehaviour
{
    [Range(0f, 100f)]
    public float Speed = 1f;
    [Range(0f, 100f)]
    public float UmbrellaSpeed = 1f;
    public AnimationCurve SpeedOverTime;
    public float CurveIntensity;
    public GameObject MyCam;

    private GameObject m_Cam;
    private float m_CurevTime;
    private bool m_ResetCamera;

    private void Start()
    {
        m_Cam = transform.GetChild(0).gameObject;
    }
    private void Update()
    {
        if(m_ResetCamera == true)
        {
            if(PlayerBehaviour.PlayerBehaviourInstance.MyController.collisions.below == true || PlayerBehaviour.PlayerBehaviourInstance.MyledgeClimb.UseIK == true ||
               PlayerBehaviour.PlayerBehaviourInstance.MyController.GroundDistance() <= 1f)
            {
                MyCam.transform.position = m_Cam.transform.position;
                m_Cam.SetActive(false);
                m_ResetCamera = false;
            }
        }
    }
    private void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Player")
        {
            PlayerBehaviour.PlayerBehaviourInstance.EnableTurnWhileJumping = true;
            m_Cam.SetActive(true);
            m_CurevTime = 0f;
            // Re-entering before the reset finishes cancels it, so the area camera stays on.
            m_ResetCamera = false;
        }
    }
    private void OnTriggerStay(Collider other)
    {
        if (other.tag == "Player")
        {
            PlayerBehaviour.PlayerBehaviourInstance.Anim.SetBool("Fall", true);
            if (PlayerBehaviour.PlayerBehaviourInstance.UmbrellaItem.activeSelf == true)
            {
                PlayerBehaviour.PlayerBehaviourInstance.VerticalVelocity(UmbrellaSpeed);
            }
            else
            {
                // In the physics loop, Time.deltaTime is the fixed step; at 0.02 seconds the curve
                // time wraps every 50 steps.
                m_CurevTime += Time.deltaTime;
                if (m_CurevTime >= 1f)
                {
                    m_CurevTime = 0f;
                }
                // Speed 1, a curve value of 0.5 and intensity 2 give 2.
                PlayerBehaviour.PlayerBehaviourInstance.VerticalVelocity(Speed + (SpeedOverTime.Evaluate(m_CurevTime) * CurveIntensity));
            }
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            PlayerBehaviour.PlayerBehaviourInstance.EnableTurnWhileJumping = false;
            m_ResetCamera = true;
        }
    }

}
