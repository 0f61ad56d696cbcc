// Stand-in for UnityEngine.RenderSettings (scene lighting settings), Graphics, Gizmos and DynamicGI: keep what is set, draw nothing.
using UnityEngine.Rendering;

namespace UnityEngine
{
    public sealed class RenderSettings : Object
    {
        private static readonly Color DefaultAmbient = new Color(0.212f, 0.227f, 0.259f, 1f);

        static RenderSettings()
        {
            EngineHost.Resetting += ResetToDefaults;
            ResetToDefaults();
        }

        private RenderSettings()
        {
        }

        private static void ResetToDefaults()
        {
            ambientMode = AmbientMode.Skybox;
            ambientIntensity = 1f;
            ambientLight = DefaultAmbient;
            ambientSkyColor = DefaultAmbient;
            ambientEquatorColor = new Color(0.114f, 0.125f, 0.133f, 1f);
            ambientGroundColor = new Color(0.047f, 0.043f, 0.035f, 1f);
            reflectionIntensity = 1f;
            reflectionBounces = 1;
            defaultReflectionMode = DefaultReflectionMode.Skybox;
            defaultReflectionResolution = 128;
            customReflection = null;
            fog = false;
            fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
            fogMode = FogMode.ExponentialSquared;
            fogDensity = 0.01f;
            fogStartDistance = 0f;
            fogEndDistance = 300f;
            skybox = null;
            sun = null;
            haloStrength = 0.5f;
            flareStrength = 1f;
            flareFadeSpeed = 3f;
            subtractiveShadowColor = new Color(0.42f, 0.478f, 0.627f, 1f);
        }

        public static AmbientMode ambientMode { get; set; }

        public static float ambientIntensity { get; set; }

        // ambientLight is the flat ambient colour, the same setting as ambientSkyColor in Unity.
        public static Color ambientLight
        {
            get { return ambientSkyColor; }
            set { ambientSkyColor = value; }
        }

        public static Color ambientSkyColor { get; set; }

        public static Color ambientEquatorColor { get; set; }

        public static Color ambientGroundColor { get; set; }

        public static float reflectionIntensity { get; set; }

        public static int reflectionBounces { get; set; }

        public static DefaultReflectionMode defaultReflectionMode { get; set; }

        public static int defaultReflectionResolution { get; set; }

        public static Cubemap customReflection { get; set; }

        public static bool fog { get; set; }

        public static Color fogColor { get; set; }

        public static FogMode fogMode { get; set; }

        public static float fogDensity { get; set; }

        public static float fogStartDistance { get; set; }

        public static float fogEndDistance { get; set; }

        public static Material skybox { get; set; }

        public static Light sun { get; set; }

        public static float haloStrength { get; set; }

        public static float flareStrength { get; set; }

        public static float flareFadeSpeed { get; set; }

        public static Color subtractiveShadowColor { get; set; }
    }

    public class Graphics
    {
        /// <summary>
        /// Blit does nothing here, so dest keeps its old contents, whereas Unity copies source into
        /// dest through the material's shader.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
        }
    }

    public class Gizmos
    {
        private static Color s_Color = Color.white;
        private static Matrix4x4 s_Matrix = Matrix4x4.identity;

        static Gizmos()
        {
            EngineHost.Resetting += () =>
            {
                s_Color = Color.white;
                s_Matrix = Matrix4x4.identity;
            };
        }

        public static Color color
        {
            get { return s_Color; }
            set { s_Color = value; }
        }

        /// <summary>
        /// None of the Gizmos draw calls draw anything here, whereas Unity draws the shapes in the
        /// Scene view.
        /// </summary>
        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }

        public static void DrawRay(Ray r)
        {
        }

        public static void DrawRay(Vector3 from, Vector3 direction)
        {
        }

        public static void DrawSphere(Vector3 center, float radius)
        {
        }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }

        public static void DrawCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawIcon(Vector3 center, string name)
        {
        }
    }

    public sealed class DynamicGI
    {
        /// <summary>
        /// The call is ignored here, whereas Unity sets the renderer's emissive colour for realtime
        /// global illumination.
        /// </summary>
        public static void SetEmissive(Renderer renderer, Color color)
        {
        }
    }
}
