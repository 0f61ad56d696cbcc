// Stand-in for the post-processing stack v1 (UnityEngine.PostProcessing): behaviour, profile and the effect models with their settings; values are kept, nothing is rendered.
using System;
using UnityEngine;

namespace UnityEngine.PostProcessing
{
    /// <summary>
    /// Unlike the stack's PostProcessingBehaviour, which requires a Camera on the same object and
    /// applies the profile's enabled effects to it, this component has no RequireComponent and
    /// reads nothing from the profile, so it can sit on any object.
    /// </summary>
    public class PostProcessingBehaviour : MonoBehaviour
    {
        public PostProcessingProfile profile;
    }

    /// <summary>Holds one model per effect; the models are serializable classes so Instantiate copies them deeply.</summary>
    public class PostProcessingProfile : ScriptableObject
    {
        /// <summary>
        /// Only five effect models are kept; the stack's profile also holds others, such as
        /// antialiasing, ambient occlusion, motion blur, eye adaptation and grain, and those have
        /// no field here.
        /// </summary>
        public ColorGradingModel colorGrading = new ColorGradingModel();
        public DepthOfFieldModel depthOfField = new DepthOfFieldModel();
        public VignetteModel vignette = new VignetteModel();
        public ChromaticAberrationModel chromaticAberration = new ChromaticAberrationModel();
        public BloomModel bloom = new BloomModel();
    }

    [Serializable]
    public abstract class PostProcessingModel
    {
        public bool m_Enabled;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public abstract void Reset();
    }

    [Serializable]
    public class ColorGradingModel : PostProcessingModel
    {
        public enum ColorWheelMode
        {
            Linear,
            Log
        }

        public enum Tonemapper
        {
            None,
            ACES,
            Neutral
        }

        [Serializable]
        public struct TonemappingSettings
        {
            public Tonemapper tonemapper;
            public float neutralBlackIn;
            public float neutralWhiteIn;
            public float neutralBlackOut;
            public float neutralWhiteOut;
            public float neutralWhiteLevel;
            public float neutralWhiteClip;

            public static TonemappingSettings defaultSettings
            {
                get
                {
                    return new TonemappingSettings
                    {
                        tonemapper = Tonemapper.Neutral,
                        neutralBlackIn = 0.02f,
                        neutralWhiteIn = 10f,
                        neutralBlackOut = 0f,
                        neutralWhiteOut = 10f,
                        neutralWhiteLevel = 5.3f,
                        neutralWhiteClip = 10f
                    };
                }
            }
        }

        [Serializable]
        public struct BasicSettings
        {
            public float postExposure;
            public float temperature;
            public float tint;
            public float hueShift;
            public float saturation;
            public float contrast;

            public static BasicSettings defaultSettings
            {
                get
                {
                    return new BasicSettings
                    {
                        postExposure = 0f,
                        temperature = 0f,
                        tint = 0f,
                        hueShift = 0f,
                        saturation = 1f,
                        contrast = 1f
                    };
                }
            }
        }

        [Serializable]
        public struct LogWheelsSettings
        {
            public Color slope;
            public Color power;
            public Color offset;

            public static LogWheelsSettings defaultSettings
            {
                get { return new LogWheelsSettings { slope = Color.clear, power = Color.clear, offset = Color.clear }; }
            }
        }

        [Serializable]
        public struct LinearWheelsSettings
        {
            public Color lift;
            public Color gamma;
            public Color gain;

            public static LinearWheelsSettings defaultSettings
            {
                get { return new LinearWheelsSettings { lift = Color.clear, gamma = Color.clear, gain = Color.clear }; }
            }
        }

        [Serializable]
        public struct ColorWheelsSettings
        {
            public ColorWheelMode mode;
            public LogWheelsSettings log;
            public LinearWheelsSettings linear;

            public static ColorWheelsSettings defaultSettings
            {
                get
                {
                    return new ColorWheelsSettings
                    {
                        mode = ColorWheelMode.Log,
                        log = LogWheelsSettings.defaultSettings,
                        linear = LinearWheelsSettings.defaultSettings
                    };
                }
            }
        }

        /// <summary>
        /// The stack's colour grading settings also have channel mixer and curves sections; this
        /// struct has only tonemapping, basic and colour wheels.
        /// </summary>
        [Serializable]
        public struct Settings
        {
            public TonemappingSettings tonemapping;
            public BasicSettings basic;
            public ColorWheelsSettings colorWheels;

            public static Settings defaultSettings
            {
                get
                {
                    return new Settings
                    {
                        tonemapping = TonemappingSettings.defaultSettings,
                        basic = BasicSettings.defaultSettings,
                        colorWheels = ColorWheelsSettings.defaultSettings
                    };
                }
            }
        }

        public Settings m_Settings = Settings.defaultSettings;

        public Settings settings
        {
            get { return m_Settings; }
            set { m_Settings = value; }
        }

        public override void Reset()
        {
            m_Settings = Settings.defaultSettings;
        }
    }

    [Serializable]
    public class DepthOfFieldModel : PostProcessingModel
    {
        public enum KernelSize
        {
            Small,
            Medium,
            Large,
            VeryLarge
        }

        [Serializable]
        public struct Settings
        {
            public float focusDistance;
            public float aperture;
            public float focalLength;
            public bool useCameraFov;
            public KernelSize kernelSize;

            public static Settings defaultSettings
            {
                get
                {
                    return new Settings
                    {
                        focusDistance = 10f,
                        aperture = 5.6f,
                        focalLength = 50f,
                        useCameraFov = false,
                        kernelSize = KernelSize.Medium
                    };
                }
            }
        }

        public Settings m_Settings = Settings.defaultSettings;

        public Settings settings
        {
            get { return m_Settings; }
            set { m_Settings = value; }
        }

        public override void Reset()
        {
            m_Settings = Settings.defaultSettings;
        }
    }

    [Serializable]
    public class VignetteModel : PostProcessingModel
    {
        public enum Mode
        {
            Classic,
            Masked
        }

        [Serializable]
        public struct Settings
        {
            public Mode mode;
            public Color color;
            public Vector2 center;
            public float intensity;
            public float smoothness;
            public float roundness;
            public Texture mask;
            public float opacity;
            public bool rounded;

            public static Settings defaultSettings
            {
                get
                {
                    return new Settings
                    {
                        mode = Mode.Classic,
                        color = new Color(0f, 0f, 0f, 1f),
                        center = new Vector2(0.5f, 0.5f),
                        intensity = 0.45f,
                        smoothness = 0.2f,
                        roundness = 1f,
                        mask = null,
                        opacity = 1f,
                        rounded = false
                    };
                }
            }
        }

        public Settings m_Settings = Settings.defaultSettings;

        public Settings settings
        {
            get { return m_Settings; }
            set { m_Settings = value; }
        }

        public override void Reset()
        {
            m_Settings = Settings.defaultSettings;
        }
    }

    [Serializable]
    public class ChromaticAberrationModel : PostProcessingModel
    {
        [Serializable]
        public struct Settings
        {
            public Texture2D spectralTexture;
            public float intensity;

            public static Settings defaultSettings
            {
                get { return new Settings { spectralTexture = null, intensity = 0.1f }; }
            }
        }

        public Settings m_Settings = Settings.defaultSettings;

        public Settings settings
        {
            get { return m_Settings; }
            set { m_Settings = value; }
        }

        public override void Reset()
        {
            m_Settings = Settings.defaultSettings;
        }
    }

    [Serializable]
    public class BloomModel : PostProcessingModel
    {
        [Serializable]
        public struct BloomSettings
        {
            public float intensity;
            public float threshold;
            public float softKnee;
            public float radius;
            public bool antiFlicker;

            public static BloomSettings defaultSettings
            {
                get
                {
                    return new BloomSettings
                    {
                        intensity = 0.5f,
                        threshold = 1.1f,
                        softKnee = 0.5f,
                        radius = 4f,
                        antiFlicker = false
                    };
                }
            }
        }

        [Serializable]
        public struct LensDirtSettings
        {
            public Texture texture;
            public float intensity;

            public static LensDirtSettings defaultSettings
            {
                get { return new LensDirtSettings { texture = null, intensity = 3f }; }
            }
        }

        [Serializable]
        public struct Settings
        {
            public BloomSettings bloom;
            public LensDirtSettings lensDirt;

            public static Settings defaultSettings
            {
                get { return new Settings { bloom = BloomSettings.defaultSettings, lensDirt = LensDirtSettings.defaultSettings }; }
            }
        }

        /// <summary>
        /// Unlike the stack's BloomModel and the other models in this file, this model has no
        /// settings property, so code here can reach the values only through m_Settings.
        /// </summary>
        public Settings m_Settings = Settings.defaultSettings;

        public override void Reset()
        {
            m_Settings = Settings.defaultSettings;
        }
    }
}
