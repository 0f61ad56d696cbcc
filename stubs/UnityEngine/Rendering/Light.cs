// Stand-in for UnityEngine.Light: keeps type, colour, intensity, range, spot angle and shadow settings.
using UnityEngine.Rendering;

namespace UnityEngine
{
    public sealed class Light : Behaviour
    {
        private LightType m_Type = LightType.Point;
        private Color m_Color = Color.white;
        private float m_Intensity = 1f;
        private float m_Range = 10f;
        private float m_SpotAngle = 30f;

        public LightType type
        {
            get { return m_Type; }
            set { m_Type = value; }
        }

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public float intensity
        {
            get { return m_Intensity; }
            set { m_Intensity = Mathf.Max(0f, value); }
        }

        public float range
        {
            get { return m_Range; }
            set { m_Range = value; }
        }

        public float spotAngle
        {
            get { return m_SpotAngle; }
            set { m_SpotAngle = value; }
        }

        public float colorTemperature { get; set; } = 6570f;

        public float bounceIntensity { get; set; } = 1f;

        public LightShadows shadows { get; set; } = LightShadows.None;

        public float shadowStrength { get; set; } = 1f;

        public float shadowBias { get; set; } = 0.05f;

        public float shadowNormalBias { get; set; } = 0.4f;

        public float shadowNearPlane { get; set; } = 0.2f;

        public LightRenderMode renderMode { get; set; } = LightRenderMode.Auto;

        public int cullingMask { get; set; } = -1;

        public Texture cookie { get; set; }

        public float cookieSize { get; set; } = 10f;

        public Flare flare { get; set; }
    }

    // Stand-in for UnityEngine.Flare (a lens flare asset).
    public sealed class Flare : Object
    {
    }

    // Stand-in for UnityEngine.LensFlare: keeps brightness, colour and fade speed.
    public sealed class LensFlare : Behaviour
    {
        public Flare flare { get; set; }

        public float brightness { get; set; } = 1f;

        public Color color { get; set; } = Color.white;

        public float fadeSpeed { get; set; } = 3f;
    }
}
