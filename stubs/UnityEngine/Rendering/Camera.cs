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

        public int cullingMask
        {
            get { return m_CullingMask; }
            set { m_CullingMask = value; }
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

        /// <summary>
        /// m_TargetTexture has no property here, so it stays null and sizes always come from
        /// Screen. In Unity, a camera given a targetTexture takes that texture's size instead.
        /// </summary>
        private float TargetWidth
        {
            get { return m_TargetTexture != null ? m_TargetTexture.width : Screen.width; }
        }

        private float TargetHeight
        {
            get { return m_TargetTexture != null ? m_TargetTexture.height : Screen.height; }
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

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect r = pixelRect;
            float w = r.width > 0 ? r.width : 1f;
            float h = r.height > 0 ? r.height : 1f;
            return new Vector3((position.x - r.x) / w, (position.y - r.y) / h, position.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(ScreenToViewportPoint(position));
        }
    }
}
