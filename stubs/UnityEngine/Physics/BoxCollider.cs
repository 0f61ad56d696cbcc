// Stand-in for the Unity engine's BoxCollider, SphereCollider and CapsuleCollider (UnityEngine): shape values the game sets, turned into world bounds.
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }

        public Vector3 size { get; set; } = Vector3.one;

        internal override Bounds EngineWorldBounds()
        {
            Transform t = transform;
            Vector3 e = size * 0.5f;
            Vector3 c = center;
            Vector3 first = t.TransformPoint(c);
            Bounds b = new Bounds(first, Vector3.zero);
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = new Vector3(
                    c.x + ((i & 1) != 0 ? e.x : -e.x),
                    c.y + ((i & 2) != 0 ? e.y : -e.y),
                    c.z + ((i & 4) != 0 ? e.z : -e.z));
                b.Encapsulate(t.TransformPoint(corner));
            }
            return b;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }

        public float radius { get; set; } = 0.5f;

        internal Vector3 EngineWorldCenter
        {
            get { return transform.TransformPoint(center); }
        }

        internal float EngineWorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return Mathf.Abs(radius) * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            }
        }

        internal override Bounds EngineWorldBounds()
        {
            float r = EngineWorldRadius;
            return new Bounds(EngineWorldCenter, new Vector3(r * 2f, r * 2f, r * 2f));
        }

        public override Vector3 ClosestPoint(Vector3 position)
        {
            Vector3 c = EngineWorldCenter;
            float r = EngineWorldRadius;
            Vector3 d = position - c;
            if (d.magnitude <= r)
            {
                return position;
            }
            return c + d.normalized * r;
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }

        public float radius { get; set; } = 0.5f;

        public float height { get; set; } = 2f;

        // 0 = X axis, 1 = Y axis, 2 = Z axis (local).
        public int direction { get; set; } = 1;

        internal override Bounds EngineWorldBounds()
        {
            Transform t = transform;
            Vector3 s = t.lossyScale;
            float ax = Mathf.Abs(s.x), ay = Mathf.Abs(s.y), az = Mathf.Abs(s.z);
            Vector3 axis;
            float axisScale;
            float radiusScale;
            if (direction == 0)
            {
                axis = Vector3.right;
                axisScale = ax;
                radiusScale = Mathf.Max(ay, az);
            }
            else if (direction == 2)
            {
                axis = Vector3.forward;
                axisScale = az;
                radiusScale = Mathf.Max(ax, ay);
            }
            else
            {
                axis = Vector3.up;
                axisScale = ay;
                radiusScale = Mathf.Max(ax, az);
            }
            float r = Mathf.Abs(radius) * radiusScale;
            float half = Mathf.Max(Mathf.Abs(height) * axisScale * 0.5f, r);
            Vector3 worldCenter = t.TransformPoint(center);
            Vector3 worldAxis = (t.rotation * axis).normalized;
            Vector3 p0 = worldCenter + worldAxis * (half - r);
            Vector3 p1 = worldCenter - worldAxis * (half - r);
            Vector3 rr = new Vector3(r, r, r);
            Bounds b = new Bounds();
            b.SetMinMax(Vector3.Min(p0, p1) - rr, Vector3.Max(p0, p1) + rr);
            return b;
        }
    }
}
