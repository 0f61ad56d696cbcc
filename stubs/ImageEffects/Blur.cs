// Stand-in for the Standard Assets image effect Blur (UnityStandardAssets.ImageEffects): keeps its settings; nothing is rendered.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class Blur : MonoBehaviour
    {
        /// <summary>Blur iterations; larger is blurrier and slower (0..10).</summary>
        [Range(0, 10)]
        public int iterations = 3;

        /// <summary>Blur spread per iteration (0..1).</summary>
        [Range(0.0f, 1.0f)]
        public float blurSpread = 0.6f;
    }
}
