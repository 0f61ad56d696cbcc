/*
 * Each frame, sets LanternLightObj active only while the player's lantern item, fetched once in
 * Start, is active itself.
 */
using UnityEngine;

public class LanternLight : MonoBehaviour
{
    public GameObject LanternLightObj;
    GameObject m_Lantern;

    void Start()
    {
        m_Lantern = PlayerBehaviour.PlayerBehaviourInstance.LanternItem;
    }

    void Update()
    {
        if (m_Lantern.activeSelf)
        {
            LanternLightObj.SetActive(true);
        }
        else
        {
            LanternLightObj.SetActive(false);
        }
    }
}
