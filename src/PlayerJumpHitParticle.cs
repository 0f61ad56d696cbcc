/*
 * On any trigger entry while the player's controller reports no contact below, spawns a copy of
 * HitParticle at the player's position, parented here, with Scale and a world-space Offset
 * applied.
 */
using UnityEngine;

public class PlayerJumpHitParticle : MonoBehaviour
{
    public GameObject HitParticle;

    public Vector3 Scale = new Vector3(1,1,1);

    public Vector3 Offset = new Vector3(0, 0, 0);

    private void OnTriggerEnter(Collider other)
    {
        if(!PlayerBehaviour.PlayerBehaviourInstance.MyController.collisions.below)
        {
            GameObject HP = Instantiate(HitParticle, PlayerBehaviour.PlayerBehaviourInstance.transform.position, Quaternion.identity, this.transform);
            HP.transform.localScale = Scale;
            HP.transform.position += Offset;
            HP.SetActive(true);
        }
    }
}
