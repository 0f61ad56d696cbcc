/*
 * Links a Player-tagged object to an escalator while it stands in this trigger volume, and undoes
 * the link and the rigidbody pinning when it leaves.
 */
using UnityEngine;

public class EscalatorTrigger : MonoBehaviour
{
    #pragma warning disable 0649
    public Escelator escalator;
    #pragma warning restore 0649

    /// <summary>
    /// Runs on every physics step while the collider stays inside, so the escalator reference and
    /// the kinematic flag are reapplied continuously.
    /// </summary>
    private void OnTriggerStay(Collider other)
    {
        if(other.tag == "Player")
        {
            CharacterController3D character = other.GetComponent<CharacterController3D>();
            if(character != null)
            {
                other.gameObject.GetComponent<CharacterController3D>().escalatorInfo = escalator;
            }
            escalator.ObjectEnteredTrigger(other.gameObject);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if(other.tag == "Player")
        {
            CharacterController3D character = other.GetComponent<CharacterController3D>();
            if(character != null)
            {
                other.gameObject.GetComponent<CharacterController3D>().escalatorInfo = null;
            }
            // Restores the physics that the escalator's ObjectEnteredTrigger turned off.
            Rigidbody rig = other.gameObject.GetComponent<Rigidbody>();
            if (rig != null)
            {
                rig.isKinematic = false;
            }
        }
    }
}
