// Helper for the stand-in physics (not a Unity type): ray/box, sphere/box and box/box tests on world bounds.
namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's physics, which tests each collider's own shape, these helpers work only on
    /// axis-aligned world boxes: a ray, a sphere or another box against a Bounds. RayBox narrows a
    /// [tmin, tmax] interval axis by axis and reports the face the ray enters through. Penetration
    /// pushes along the axis of least overlap, signed by which centre is larger: overlaps of 0.2, 1
    /// and 3 on x, y and z give a push of 0.2 along x.
    /// </summary>
    internal static class PhysicsMath
    {
        static float Axis(Vector3 v, int i)
        {
            return i == 0 ? v.x : (i == 1 ? v.y : v.z);
        }

        static Vector3 AxisVector(int i, float sign)
        {
            return i == 0 ? new Vector3(sign, 0f, 0f) : (i == 1 ? new Vector3(0f, sign, 0f) : new Vector3(0f, 0f, sign));
        }

        // Slab test of a ray (normalized direction) against a box. A ray starting inside the box does not hit it,
        // as the engine documents for Physics.Raycast.
        internal static bool RayBox(Bounds box, Vector3 origin, Vector3 dir, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            Vector3 min = box.min;
            Vector3 max = box.max;
            float tmin = float.NegativeInfinity;
            float tmax = float.PositiveInfinity;
            int enterAxis = -1;
            float enterSign = 0f;
            for (int i = 0; i < 3; i++)
            {
                float o = Axis(origin, i);
                float d = Axis(dir, i);
                float lo = Axis(min, i);
                float hi = Axis(max, i);
                if (Mathf.Abs(d) < 1e-8f)
                {
                    if (o < lo || o > hi)
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (lo - o) / d;
                float t2 = (hi - o) / d;
                float near = Mathf.Min(t1, t2);
                float far = Mathf.Max(t1, t2);
                if (near > tmin)
                {
                    tmin = near;
                    enterAxis = i;
                    enterSign = d > 0f ? -1f : 1f;
                }
                if (far < tmax)
                {
                    tmax = far;
                }
                if (tmin > tmax)
                {
                    return false;
                }
            }
            if (enterAxis < 0 || tmin < 0f || tmax < 0f)
            {
                return false;
            }
            distance = tmin;
            normal = AxisVector(enterAxis, enterSign);
            return true;
        }

        internal static Vector3 ClosestPointOnBox(Bounds box, Vector3 p)
        {
            Vector3 min = box.min;
            Vector3 max = box.max;
            return new Vector3(
                Mathf.Clamp(p.x, min.x, max.x),
                Mathf.Clamp(p.y, min.y, max.y),
                Mathf.Clamp(p.z, min.z, max.z));
        }

        internal static bool SphereBox(Vector3 center, float radius, Bounds box)
        {
            Vector3 c = ClosestPointOnBox(box, center);
            return (c - center).sqrMagnitude <= radius * radius;
        }

        // Overlap of two boxes, counting boxes that touch within `slop` as overlapping.
        internal static bool BoxBox(Bounds a, Bounds b, float slop, bool ignoreZ)
        {
            Vector3 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
            if (amin.x > bmax.x + slop || bmin.x > amax.x + slop)
            {
                return false;
            }
            if (amin.y > bmax.y + slop || bmin.y > amax.y + slop)
            {
                return false;
            }
            if (!ignoreZ && (amin.z > bmax.z + slop || bmin.z > amax.z + slop))
            {
                return false;
            }
            return true;
        }

        // Smallest push that moves box a out of box b (zero when they do not overlap), and the contact normal
        // pointing from b towards a.
        internal static bool Penetration(Bounds a, Bounds b, out Vector3 push, out Vector3 normal)
        {
            push = Vector3.zero;
            normal = Vector3.up;
            Vector3 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
            float best = float.PositiveInfinity;
            int bestAxis = -1;
            float bestSign = 1f;
            for (int i = 0; i < 3; i++)
            {
                float overlap = Mathf.Min(Axis(amax, i), Axis(bmax, i)) - Mathf.Max(Axis(amin, i), Axis(bmin, i));
                if (overlap <= 0f)
                {
                    return false;
                }
                float sign = Axis(a.center, i) >= Axis(b.center, i) ? 1f : -1f;
                if (overlap < best)
                {
                    best = overlap;
                    bestAxis = i;
                    bestSign = sign;
                }
            }
            normal = AxisVector(bestAxis, bestSign);
            push = normal * best;
            return true;
        }

        // Contact normal (from b towards a) for boxes that overlap or touch.
        internal static Vector3 ContactNormal(Bounds a, Bounds b)
        {
            Vector3 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
            float best = float.PositiveInfinity;
            int bestAxis = 1;
            float bestSign = 1f;
            for (int i = 0; i < 3; i++)
            {
                float overlap = Mathf.Min(Axis(amax, i), Axis(bmax, i)) - Mathf.Max(Axis(amin, i), Axis(bmin, i));
                float sign = Axis(a.center, i) >= Axis(b.center, i) ? 1f : -1f;
                if (overlap < best)
                {
                    best = overlap;
                    bestAxis = i;
                    bestSign = sign;
                }
            }
            return AxisVector(bestAxis, bestSign);
        }

        // Centre of the region shared by two boxes (clamped when they only touch).
        internal static Vector3 ContactPoint(Bounds a, Bounds b)
        {
            Vector3 lo = Vector3.Max(a.min, b.min);
            Vector3 hi = Vector3.Min(a.max, b.max);
            return (Vector3.Min(lo, hi) + Vector3.Max(lo, hi)) * 0.5f;
        }
    }
}
