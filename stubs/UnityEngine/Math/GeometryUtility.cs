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

        // From a world-to-clip matrix (OpenGL clip space, z in -w..w), Gribb-Hartmann extraction.
        public static Plane[] CalculateFrustumPlanes(Matrix4x4 worldToProjectionMatrix)
        {
            Plane[] planes = new Plane[6];
            CalculateFrustumPlanes(worldToProjectionMatrix, planes);
            return planes;
        }

        public static void CalculateFrustumPlanes(Matrix4x4 worldToProjectionMatrix, Plane[] planes)
        {
            if (planes == null || planes.Length != 6)
            {
                throw new ArgumentException("Planes array must be of length 6.", "planes");
            }
            Vector4 r0 = worldToProjectionMatrix.GetRow(0);
            Vector4 r1 = worldToProjectionMatrix.GetRow(1);
            Vector4 r2 = worldToProjectionMatrix.GetRow(2);
            Vector4 r3 = worldToProjectionMatrix.GetRow(3);
            planes[0] = FromVector(r3 + r0);
            planes[1] = FromVector(r3 - r0);
            planes[2] = FromVector(r3 + r1);
            planes[3] = FromVector(r3 - r1);
            planes[4] = FromVector(r3 + r2);
            planes[5] = FromVector(r3 - r2);
        }

        private static Plane FromVector(Vector4 v)
        {
            Vector3 n = new Vector3(v.x, v.y, v.z);
            float mag = n.magnitude;
            if (mag < 1e-12f)
            {
                return new Plane(Vector3.zero, 0f);
            }
            Plane plane = new Plane();
            plane.normal = n / mag;
            plane.distance = v.w / mag;
            return plane;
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

        public static bool TryCreatePlaneFromPolygon(Vector3[] vertices, out Plane plane)
        {
            plane = new Plane();
            if (vertices == null || vertices.Length < 3)
            {
                return false;
            }
            // Newell's method.
            Vector3 normal = Vector3.zero;
            Vector3 centroid = Vector3.zero;
            for (int i = 0; i < vertices.Length; i++)
            {
                Vector3 a = vertices[i];
                Vector3 b = vertices[(i + 1) % vertices.Length];
                normal.x += (a.y - b.y) * (a.z + b.z);
                normal.y += (a.z - b.z) * (a.x + b.x);
                normal.z += (a.x - b.x) * (a.y + b.y);
                centroid += a;
            }
            if (normal.sqrMagnitude < 1e-12f)
            {
                return false;
            }
            plane = new Plane(normal, centroid / vertices.Length);
            return true;
        }

        public static Bounds CalculateBounds(Vector3[] positions, Matrix4x4 transform)
        {
            if (positions == null || positions.Length == 0)
            {
                return new Bounds(transform.MultiplyPoint3x4(Vector3.zero), Vector3.zero);
            }
            Vector3 first = transform.MultiplyPoint3x4(positions[0]);
            Bounds b = new Bounds(first, Vector3.zero);
            for (int i = 1; i < positions.Length; i++)
            {
                b.Encapsulate(transform.MultiplyPoint3x4(positions[i]));
            }
            return b;
        }
    }
}
