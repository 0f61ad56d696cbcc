// Stand-in for the Unity engine's Collider2D and BoxCollider2D (UnityEngine): keeps what the game sets; the stand-in physics uses its x/y bounds.
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }

        public Vector2 offset { get; set; }

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                if ((object)m_GameObject == null)
                {
                    return null;
                }
                return GetComponentInParent<Rigidbody2D>();
            }
        }

        internal virtual Bounds EngineWorldBounds()
        {
            return new Bounds(transform.TransformPoint(new Vector3(offset.x, offset.y, 0f)), Vector3.zero);
        }

        internal bool EngineTakesPart
        {
            get { return isActiveAndEnabled; }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        public float edgeRadius { get; set; }

        internal override Bounds EngineWorldBounds()
        {
            Transform t = transform;
            Vector2 e = size * 0.5f;
            Vector2 o = offset;
            Bounds b = new Bounds(t.TransformPoint(new Vector3(o.x, o.y, 0f)), Vector3.zero);
            for (int i = 0; i < 4; i++)
            {
                Vector3 corner = new Vector3(o.x + ((i & 1) != 0 ? e.x : -e.x), o.y + ((i & 2) != 0 ? e.y : -e.y), 0f);
                b.Encapsulate(t.TransformPoint(corner));
            }
            return b;
        }
    }
}
