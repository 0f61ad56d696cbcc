// Stand-in for the scene effects SphericalFog and VHSPostEffect (global namespace): components keeping the values the game sets; nothing is rendered.
using UnityEngine;

public class SphericalFog : MonoBehaviour
{
    public float scaleFactor = 1f;
}

public class VHSPostEffect : MonoBehaviour
{
}
