/*
 * Each frame, sets the skybox's _SkyHorizon value from the player's height above MiddlePosition.
 * For example, 50 units above with Speed 2 gives (50 / 100) * 2 = 1.
 */
using UnityEngine;

public class SkyBoxFieldsStairs : MonoBehaviour
{
    public Material SkyBoxMat;
    public Transform MiddlePosition;
    public Transform Player;
    public float Speed;

    private int SkyBoxPropertyID;

    void Start()
    {
        SkyBoxPropertyID = Shader.PropertyToID("_SkyHorizon");
    }

    void Update()
    {
        SkyBoxMat.SetFloat(SkyBoxPropertyID, ((Player.position.y - MiddlePosition.position.y) / 100)*Speed);
    }
}
