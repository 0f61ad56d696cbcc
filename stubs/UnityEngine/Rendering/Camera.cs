// Stand-in for UnityEngine.Camera: keeps the lens settings and does the real viewport/screen/world projection maths from its transform.
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        private float m_FieldOfView = 60f;
        private bool m_Orthographic;
        private float m_OrthographicSize = 5f;
        private float m_NearClipPlane = 0.3f;
        private float m_FarClipPlane = 1000f;
        private float m_Aspect = -1f;
        private int m_CullingMask = -1;
        private CameraClearFlags m_ClearFlags = CameraClearFlags.Skybox;
        private Color m_BackgroundColor = new Color(49f / 255f, 77f / 255f, 121f / 255f, 0f);
        private float m_Depth;
        private RenderTexture m_TargetTexture;
        private Rect m_Rect = new Rect(0f, 0f, 1f, 1f);

        public const float DefaultAspect = 16f / 9f;

        public float fieldOfView
        {
            get { return m_FieldOfView; }
            set { m_FieldOfView = Mathf.Clamp(value, 0.00001f, 179f); }
        }

        public bool orthographic
        {
            get { return m_Orthographic; }
            set { m_Orthographic = value; }
        }

        public float orthographicSize
        {
            get { return m_OrthographicSize; }
            set { m_OrthographicSize = value; }
        }

        public float nearClipPlane
        {
            get { return m_NearClipPlane; }
            set { m_NearClipPlane = value; }
        }

        public float farClipPlane
        {
            get { return m_FarClipPlane; }
            set { m_FarClipPlane = value; }
        }

        // Width over height of what the camera draws into; set explicitly it stays until ResetAspect.
        public float aspect
        {
            get
            {
                if (m_Aspect > 0f)
                {
                    return m_Aspect;
                }
                int w = pixelWidth;
                int h = pixelHeight;
                return w > 0 && h > 0 ? (float)w / h : DefaultAspect;
            }
            set { m_Aspect = value; }
        }

        public void ResetAspect()
        {
            m_Aspect = -1f;
        }

        public int cullingMask
        {
            get { return m_CullingMask; }
            set { m_CullingMask = value; }
        }

        public CameraClearFlags clearFlags
        {
            get { return m_ClearFlags; }
            set { m_ClearFlags = value; }
        }

        public Color backgroundColor
        {
            get { return m_BackgroundColor; }
            set { m_BackgroundColor = value; }
        }

        public float depth
        {
            get { return m_Depth; }
            set { m_Depth = value; }
        }

        public RenderTexture targetTexture
        {
            get { return m_TargetTexture; }
            set { m_TargetTexture = value; }
        }

        public Rect rect
        {
            get { return m_Rect; }
            set { m_Rect = value; }
        }

        public Rect pixelRect
        {
            get
            {
                float w = TargetWidth;
                float h = TargetHeight;
                return new Rect(m_Rect.x * w, m_Rect.y * h, m_Rect.width * w, m_Rect.height * h);
            }
            set
            {
                float w = TargetWidth;
                float h = TargetHeight;
                if (w > 0 && h > 0)
                {
                    m_Rect = new Rect(value.x / w, value.y / h, value.width / w, value.height / h);
                }
            }
        }

        public int pixelWidth
        {
            get { return Mathf.RoundToInt(m_Rect.width * TargetWidth); }
        }

        public int pixelHeight
        {
            get { return Mathf.RoundToInt(m_Rect.height * TargetHeight); }
        }

        public int scaledPixelWidth
        {
            get { return pixelWidth; }
        }

        public int scaledPixelHeight
        {
            get { return pixelHeight; }
        }

        private float TargetWidth
        {
            get { return m_TargetTexture != null ? m_TargetTexture.width : Screen.width; }
        }

        private float TargetHeight
        {
            get { return m_TargetTexture != null ? m_TargetTexture.height : Screen.height; }
        }

        public bool allowHDR { get; set; } = true;

        public bool allowMSAA { get; set; } = true;

        public bool useOcclusionCulling { get; set; } = true;

        public DepthTextureMode depthTextureMode { get; set; }

        public RenderingPath renderingPath { get; set; } = RenderingPath.UsePlayerSettings;

        public int eventMask { get; set; } = -1;

        public float[] layerCullDistances { get; set; } = new float[32];

        public bool layerCullSpherical { get; set; }

        // World to camera space (right-handed, looking down -Z), built from the transform's position and rotation.
        public Matrix4x4 worldToCameraMatrix
        {
            get
            {
                Quaternion inv = Quaternion.Inverse(transform.rotation);
                Vector3 r = inv * Vector3.right;
                Vector3 u = inv * Vector3.up;
                Vector3 f = inv * Vector3.forward;
                Vector3 t = -(inv * transform.position);
                Matrix4x4 m = new Matrix4x4();
                m.m00 = r.x; m.m01 = u.x; m.m02 = f.x; m.m03 = t.x;
                m.m10 = r.y; m.m11 = u.y; m.m12 = f.y; m.m13 = t.y;
                m.m20 = -r.z; m.m21 = -u.z; m.m22 = -f.z; m.m23 = -t.z;
                m.m33 = 1f;
                return m;
            }
        }

        // OpenGL-style projection, as Unity answers from Camera.projectionMatrix.
        public Matrix4x4 projectionMatrix
        {
            get
            {
                Matrix4x4 m = new Matrix4x4();
                float n = m_NearClipPlane;
                float f = m_FarClipPlane;
                if (m_Orthographic)
                {
                    float h = m_OrthographicSize;
                    float w = h * aspect;
                    m.m00 = 1f / w;
                    m.m11 = 1f / h;
                    m.m22 = -2f / (f - n);
                    m.m23 = -(f + n) / (f - n);
                    m.m33 = 1f;
                }
                else
                {
                    float cot = 1f / Mathf.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);
                    m.m00 = cot / aspect;
                    m.m11 = cot;
                    m.m22 = -(f + n) / (f - n);
                    m.m23 = -2f * f * n / (f - n);
                    m.m32 = -1f;
                }
                return m;
            }
        }

        public Vector3 velocity
        {
            get { return Vector3.zero; }
        }

        // The first enabled camera on an active object tagged "MainCamera" (Unity's Camera.main).
        public static Camera main
        {
            get
            {
                foreach (Camera cam in EngineHost.ActiveComponents<Camera>())
                {
                    if (cam.enabled && cam.gameObject.CompareTag("MainCamera"))
                    {
                        return cam;
                    }
                }
                return null;
            }
        }

        public static Camera current
        {
            get { return null; }
        }

        public static Camera[] allCameras
        {
            get
            {
                List<Camera> list = new List<Camera>();
                foreach (Camera cam in EngineHost.ActiveComponents<Camera>())
                {
                    if (cam.enabled)
                    {
                        list.Add(cam);
                    }
                }
                return list.ToArray();
            }
        }

        public static int allCamerasCount
        {
            get { return allCameras.Length; }
        }

        public static int GetAllCameras(Camera[] cameras)
        {
            Camera[] all = allCameras;
            int n = System.Math.Min(all.Length, cameras.Length);
            System.Array.Copy(all, cameras, n);
            return n;
        }

        // Camera-local point: x right, y up, z = distance in front of the camera.
        private Vector3 ToLocal(Vector3 world)
        {
            return Quaternion.Inverse(transform.rotation) * (world - transform.position);
        }

        private Vector3 FromLocal(Vector3 local)
        {
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = ToLocal(position);
            float x;
            float y;
            if (m_Orthographic)
            {
                x = local.x / (m_OrthographicSize * aspect);
                y = local.y / m_OrthographicSize;
            }
            else
            {
                float tanHalf = Mathf.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);
                float z = local.z;
                if (Mathf.Approximately(z, 0f))
                {
                    z = z < 0f ? -1e-6f : 1e-6f;
                }
                x = local.x / (z * tanHalf * aspect);
                y = local.y / (z * tanHalf);
            }
            return new Vector3(x * 0.5f + 0.5f, y * 0.5f + 0.5f, local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float nx = (position.x - 0.5f) * 2f;
            float ny = (position.y - 0.5f) * 2f;
            Vector3 local;
            if (m_Orthographic)
            {
                local = new Vector3(nx * m_OrthographicSize * aspect, ny * m_OrthographicSize, position.z);
            }
            else
            {
                float tanHalf = Mathf.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);
                local = new Vector3(nx * position.z * tanHalf * aspect, ny * position.z * tanHalf, position.z);
            }
            return FromLocal(local);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect r = pixelRect;
            float w = r.width > 0 ? r.width : 1f;
            float h = r.height > 0 ? r.height : 1f;
            return new Vector3((position.x - r.x) / w, (position.y - r.y) / h, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return ViewportToScreenPoint(WorldToViewportPoint(position));
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(ScreenToViewportPoint(position));
        }

        // Rays start on the near plane; perspective rays point away from the camera position, orthographic ones forward.
        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, m_NearClipPlane));
            Vector3 direction = m_Orthographic ? transform.rotation * Vector3.forward : (origin - transform.position).normalized;
            return new Ray(origin, direction);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return ViewportPointToRay(ScreenToViewportPoint(position));
        }

        public void Render()
        {
        }

        public void ResetProjectionMatrix()
        {
        }

        public void ResetWorldToCameraMatrix()
        {
        }

        public void CopyFrom(Camera other)
        {
            if (other == null)
            {
                return;
            }
            m_FieldOfView = other.m_FieldOfView;
            m_Orthographic = other.m_Orthographic;
            m_OrthographicSize = other.m_OrthographicSize;
            m_NearClipPlane = other.m_NearClipPlane;
            m_FarClipPlane = other.m_FarClipPlane;
            m_Aspect = other.m_Aspect;
            m_CullingMask = other.m_CullingMask;
            m_ClearFlags = other.m_ClearFlags;
            m_BackgroundColor = other.m_BackgroundColor;
            m_Depth = other.m_Depth;
            m_TargetTexture = other.m_TargetTexture;
            m_Rect = other.m_Rect;
            transform.position = other.transform.position;
            transform.rotation = other.transform.rotation;
        }
    }
}
