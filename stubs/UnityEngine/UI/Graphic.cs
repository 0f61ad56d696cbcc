// Stand-in for UnityEngine.UI.Graphic / MaskableGraphic and UnityEngine.CanvasRenderer: keep colour, material and cross-fades (advanced each frame).
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    // Holds the colour the canvas multiplies a graphic by (what Graphic.CrossFadeColor/CrossFadeAlpha change).
    public sealed class CanvasRenderer : Component
    {
        private Color m_Color = Color.white;

        public void SetColor(Color color)
        {
            m_Color = color;
        }
    }
}

namespace UnityEngine.UI
{
    [DisallowMultipleComponent]
    [RequireComponent(typeof(CanvasRenderer))]
    [RequireComponent(typeof(RectTransform))]
    [ExecuteInEditMode]
    public abstract class Graphic : UIBehaviour
    {
        private static Material s_DefaultUI;
        private static Texture2D s_WhiteTexture;

        // Cross-fades in progress, advanced by the frame tick.
        private static readonly List<Graphic> s_Fading = new List<Graphic>();

        [SerializeField]
        protected Material m_Material;

        [SerializeField]
        private Color m_Color = Color.white;

        private CanvasRenderer m_CanvasRenderer;

        private bool m_Fading;
        private Color m_FadeFrom;
        private Color m_FadeTo;
        private float m_FadeDuration;
        private float m_FadeElapsed;
        private bool m_FadeIgnoreTimeScale;
        private bool m_FadeRGB;
        private bool m_FadeAlpha;

        static Graphic()
        {
            EngineHost.FrameTick += TickFades;
            EngineHost.Resetting += () => s_Fading.Clear();
        }

        public static Material defaultGraphicMaterial
        {
            get
            {
                if (s_DefaultUI == null)
                {
                    s_DefaultUI = new Material(Shader.Find("UI/Default"));
                    s_DefaultUI.name = "Default UI Material";
                }
                return s_DefaultUI;
            }
        }

        protected static Texture2D s_WhiteTexture2D
        {
            get
            {
                if (s_WhiteTexture == null)
                {
                    s_WhiteTexture = Texture2D.whiteTexture;
                }
                return s_WhiteTexture;
            }
        }

        public virtual Color color
        {
            get { return m_Color; }
            set
            {
                if (!m_Color.Equals(value))
                {
                    m_Color = value;
                    SetVerticesDirty();
                }
            }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        public CanvasRenderer canvasRenderer
        {
            get
            {
                if (m_CanvasRenderer == null)
                {
                    m_CanvasRenderer = GetComponent<CanvasRenderer>();
                    if (m_CanvasRenderer == null)
                    {
                        m_CanvasRenderer = gameObject.AddComponent<CanvasRenderer>();
                    }
                }
                return m_CanvasRenderer;
            }
        }

        public virtual Material defaultMaterial
        {
            get { return defaultGraphicMaterial; }
        }

        public virtual Material material
        {
            get { return m_Material != null ? m_Material : defaultMaterial; }
            set
            {
                if (m_Material == value)
                {
                    return;
                }
                m_Material = value;
                SetMaterialDirty();
            }
        }

        public virtual Texture mainTexture
        {
            get { return s_WhiteTexture2D; }
        }

        public virtual void SetAllDirty()
        {
            SetLayoutDirty();
            SetVerticesDirty();
            SetMaterialDirty();
        }

        /// <summary>
        /// The three dirty calls do nothing here, so nothing is rebuilt, whereas Unity's Graphic
        /// queues itself with the canvas update registry for a layout, mesh or material rebuild.
        /// </summary>
        public virtual void SetLayoutDirty()
        {
        }

        public virtual void SetVerticesDirty()
        {
        }

        public virtual void SetMaterialDirty()
        {
        }

        public virtual void SetNativeSize()
        {
        }

        private void ApplyFade(float t)
        {
            Color lerped = Color.Lerp(m_FadeFrom, m_FadeTo, t);
            Color result = m_FadeFrom;
            if (m_FadeRGB)
            {
                result.r = lerped.r;
                result.g = lerped.g;
                result.b = lerped.b;
            }
            if (m_FadeAlpha)
            {
                result.a = lerped.a;
            }
            canvasRenderer.SetColor(result);
        }

        private static void TickFades(float deltaTime)
        {
            foreach (Graphic g in s_Fading.ToArray())
            {
                if (g == null || !g.m_Fading)
                {
                    s_Fading.Remove(g);
                    continue;
                }
                if (!g.gameObject.activeInHierarchy)
                {
                    continue;
                }
                g.m_FadeElapsed += g.m_FadeIgnoreTimeScale ? Time.unscaledDeltaTime : deltaTime;
                float t = Mathf.Clamp01(g.m_FadeElapsed / g.m_FadeDuration);
                g.ApplyFade(t);
                if (t >= 1f)
                {
                    g.m_Fading = false;
                    s_Fading.Remove(g);
                }
            }
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }
}
