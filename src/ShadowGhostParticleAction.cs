/*
 * Spawns a particle object relative to the main camera and steers it each frame toward a point
 * offset from the controller until it arrives. The first call instantiates Particle at the camera
 * position plus StartPosition with StartRotation, and publishes it through the controller's
 * OptionalRef. Later calls rotate and move that same instance. Once it is within MinDistToOrign of
 * the end point, the reference is cleared both here and on the controller, so the next call spawns
 * a new one.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Actions/ShadowGhost/ShadowGhostParticle")]
public class ShadowGhostParticleAction : AIAction
{
    public GameObject Particle;
    public Vector3 StartRotation;
    public Vector3 StartPosition;
    public Vector3 EndPosition;

    public float MovementSpeed;
    public float RoationSpeed;
    public float MinDistToOrign = 1f;

    /// <summary>
    /// Held on the asset, so one in-flight particle is shared by every controller using this
    /// action.
    /// </summary>
    private GameObject m_GameObject;

    public override void Act(StateController m_Controller)
    {
        ParticleAction(m_Controller);
    }



    public void ParticleAction(StateController m_Controller)
    {
        if(m_GameObject == null)
        {
            m_GameObject = Instantiate(Particle, Camera.main.transform.position + StartPosition, Quaternion.Euler(StartRotation));
            m_Controller.OptionalRef = m_GameObject;
        }

        if (Vector3.Distance(m_GameObject.transform.position,m_Controller.transform.position + EndPosition)>= MinDistToOrign)
        {

            Vector3 targetDir = m_GameObject.transform.position- (m_Controller.transform.position + EndPosition); 

            float roatationSpeed = RoationSpeed * Time.deltaTime;

            Vector3 newDir = Vector3.RotateTowards(m_GameObject.transform.forward, targetDir, roatationSpeed, 0.0f);

            Debug.DrawRay(m_GameObject.transform.position, newDir, Color.red);

            m_GameObject.transform.rotation = Quaternion.LookRotation(newDir);


            // The move step reads MovementSpeed and is multiplied by 10. For
            // example, 2 times 0.016 times 10 gives about 0.32 units per frame.
            float movementSpeed = MovementSpeed * Time.deltaTime;
            m_GameObject.transform.position = Vector3.MoveTowards(m_GameObject.transform.position, m_Controller.transform.position + EndPosition, movementSpeed * 10);
        }
        else
        {
            m_Controller.OptionalRef = m_GameObject = null;
        }
    }
}
