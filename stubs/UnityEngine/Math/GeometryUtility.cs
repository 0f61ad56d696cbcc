// Stand-in for the Unity engine's GeometryUtility (UnityEngine): camera frustum planes and the plane/box test; written from the callers in src/.
using System;

namespace UnityEngine
{
    public static class GeometryUtility
    {
        // Planes in the engine's order (left, right, bottom, top, near, far), normals pointing into the frustum,
        // from the camera's transform, fieldOfView (vertical), aspect, clip planes and orthographic settings.
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            Plane[] planes = new Plane[6];
            CalculateFrustumPlanes(camera, planes);
            return planes;
        }

        public static void CalculateFrustumPlanes(Camera camera, Plane[] planes)
        {
            if (camera == null)
            {
                throw new NullReferenceException("The camera is null.");
            }
            if (planes == null || planes.Length != 6)
            {
                throw new ArgumentException("Planes array must be of length 6.", "planes");
            }
            Transform t = camera.transform;
            Vector3 p = t.position;
            Quaternion q = t.rotation;
            Vector3 f = q * Vector3.forward;
            Vector3 u = q * Vector3.up;
            Vector3 r = q * Vector3.right;
            float near = camera.nearClipPlane;
            float far = camera.farClipPlane;
            float aspect = camera.aspect;

            if (camera.orthographic)
            {
                float hh = camera.orthographicSize;
                float hw = hh * aspect;
                planes[0] = new Plane(r, p - r * hw);
                planes[1] = new Plane(-r, p + r * hw);
                planes[2] = new Plane(u, p - u * hh);
                planes[3] = new Plane(-u, p + u * hh);
            }
            else
            {
                float halfV = camera.fieldOfView * 0.5f * Mathf.Deg2Rad;
                float halfH = (float)Math.Atan(Math.Tan(halfV) * aspect);
                float cosH = (float)Math.Cos(halfH), sinH = (float)Math.Sin(halfH);
                float cosV = (float)Math.Cos(halfV), sinV = (float)Math.Sin(halfV);
                planes[0] = new Plane(r * cosH + f * sinH, p);
                planes[1] = new Plane(-r * cosH + f * sinH, p);
                planes[2] = new Plane(u * cosV + f * sinV, p);
                planes[3] = new Plane(-u * cosV + f * sinV, p);
            }
            planes[4] = new Plane(f, p + f * near);
            planes[5] = new Plane(-f, p + f * far);
        }

        // True when the box is inside or crosses every plane (on the positive side of each).
        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            Vector3 c = bounds.center;
            Vector3 e = bounds.extents;
            for (int i = 0; i < planes.Length; i++)
            {
                Vector3 n = planes[i].normal;
                float r = e.x * Math.Abs(n.x) + e.y * Math.Abs(n.y) + e.z * Math.Abs(n.z);
                float s = Vector3.Dot(n, c) + planes[i].distance;
                if (s + r < 0f)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
