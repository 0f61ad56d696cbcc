// Stand-in for UnityEngine renderers (Renderer, MeshRenderer, SkinnedMeshRenderer, SpriteRenderer, LineRenderer, TrailRenderer) and Projector: keep materials (instanced on first .material access), sorting, bounds.
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private bool m_Enabled = true;
        private Material[] m_Materials = new Material[0];

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                EngineRefreshLive();
            }
        }

        internal override bool EngineSelfEnabled
        {
            get { return m_Enabled; }
        }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set
            {
                Material[] copy = m_Materials.Length > 0 ? (Material[])m_Materials.Clone() : new Material[1];
                copy[0] = value;
                m_Materials = copy;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set { m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; }
        }

        public Material material
        {
            get
            {
                if (m_Materials.Length == 0)
                {
                    return null;
                }
                return InstanceSlot(0);
            }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < m_Materials.Length; i++)
                {
                    InstanceSlot(i);
                }
                return (Material[])m_Materials.Clone();
            }
            set { sharedMaterials = value; }
        }

        private Material InstanceSlot(int index)
        {
            Material shared = m_Materials[index];
            if (shared == null)
            {
                return null;
            }
            // A copy is made once per slot: a material this renderer made for itself is used as it is.
            if (shared.m_InstanceOwner == this)
            {
                return shared;
            }
            Material instance = new Material(shared);
            instance.name = shared.name + " (Instance)";
            instance.m_InstanceOwner = this;
            Material[] copy = (Material[])m_Materials.Clone();
            copy[index] = instance;
            m_Materials = copy;
            return instance;
        }

        public bool isVisible
        {
            get
            {
                if (!m_Enabled || !gameObject.activeInHierarchy)
                {
                    return false;
                }
                Bounds b = bounds;
                foreach (Camera cam in Camera.allCameras)
                {
                    if ((cam.cullingMask & (1 << gameObject.layer)) != 0 && SeenBy(cam, b))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        // Inside the view volume if the centre or any corner of the box projects into it.
        private static bool SeenBy(Camera cam, Bounds b)
        {
            Vector3 c = b.center;
            Vector3 e = b.extents;
            for (int i = 0; i < 9; i++)
            {
                Vector3 p = i == 8 ? c : new Vector3(
                    c.x + ((i & 1) == 0 ? -e.x : e.x),
                    c.y + ((i & 2) == 0 ? -e.y : e.y),
                    c.z + ((i & 4) == 0 ? -e.z : e.z));
                Vector3 v = cam.WorldToViewportPoint(p);
                if (v.z >= cam.nearClipPlane && v.z <= cam.farClipPlane && v.x >= 0f && v.x <= 1f && v.y >= 0f && v.y <= 1f)
                {
                    return true;
                }
            }
            return false;
        }

        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }

        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;

        public bool receiveShadows { get; set; } = true;

        public LightProbeUsage lightProbeUsage { get; set; } = LightProbeUsage.BlendProbes;

        public ReflectionProbeUsage reflectionProbeUsage { get; set; } = ReflectionProbeUsage.BlendProbes;

        public Transform probeAnchor { get; set; }

        public int lightmapIndex { get; set; } = -1;

        public Vector4 lightmapScaleOffset { get; set; } = new Vector4(1f, 1f, 0f, 0f);

        public int sortingLayerID { get; set; }

        public string sortingLayerName
        {
            get { return m_SortingLayerName; }
            set { m_SortingLayerName = value ?? "Default"; }
        }

        private string m_SortingLayerName = "Default";

        public int sortingOrder { get; set; }

        public void UpdateGIMaterials()
        {
        }

        public bool HasPropertyBlock()
        {
            return false;
        }
    }

    public class MeshRenderer : Renderer
    {
        public Mesh additionalVertexStreams { get; set; }

        public override Bounds bounds
        {
            get
            {
                MeshFilter filter = GetComponent<MeshFilter>();
                if (filter != null && filter.sharedMesh != null)
                {
                    return Mesh.TransformBounds(filter.sharedMesh.bounds, transform);
                }
                return base.bounds;
            }
        }
    }

    public enum SkinQuality
    {
        Auto = 0,
        Bone1 = 1,
        Bone2 = 2,
        Bone4 = 4
    }

    public class SkinnedMeshRenderer : Renderer
    {
        private readonly Dictionary<int, float> m_BlendShapeWeights = new Dictionary<int, float>();
        private Transform[] m_Bones = new Transform[0];
        private Bounds m_LocalBounds;
        private bool m_LocalBoundsSet;

        public Transform[] bones
        {
            get { return (Transform[])m_Bones.Clone(); }
            set { m_Bones = value != null ? (Transform[])value.Clone() : new Transform[0]; }
        }

        public Transform rootBone { get; set; }

        public Mesh sharedMesh { get; set; }

        public SkinQuality quality { get; set; } = SkinQuality.Auto;

        public bool updateWhenOffscreen { get; set; }

        public bool skinnedMotionVectors { get; set; } = true;

        public Bounds localBounds
        {
            get
            {
                if (m_LocalBoundsSet)
                {
                    return m_LocalBounds;
                }
                return sharedMesh != null ? sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.zero);
            }
            set
            {
                m_LocalBounds = value;
                m_LocalBoundsSet = true;
            }
        }

        public override Bounds bounds
        {
            get { return Mesh.TransformBounds(localBounds, rootBone != null ? rootBone : transform); }
        }

        public void SetBlendShapeWeight(int index, float value)
        {
            m_BlendShapeWeights[index] = value;
        }

        public float GetBlendShapeWeight(int index)
        {
            float w;
            return m_BlendShapeWeights.TryGetValue(index, out w) ? w : 0f;
        }

        public void BakeMesh(Mesh mesh)
        {
            if (mesh == null || sharedMesh == null)
            {
                return;
            }
            mesh.Clear();
            mesh.vertices = sharedMesh.vertices;
            mesh.normals = sharedMesh.normals;
            mesh.uv = sharedMesh.uv;
            mesh.subMeshCount = sharedMesh.subMeshCount;
            for (int i = 0; i < sharedMesh.subMeshCount; i++)
            {
                mesh.SetTriangles(sharedMesh.GetTriangles(i), i);
            }
        }
    }

    public enum SpriteDrawMode
    {
        Simple = 0,
        Sliced = 1,
        Tiled = 2
    }

    public enum SpriteMaskInteraction
    {
        None = 0,
        VisibleInsideMask = 1,
        VisibleOutsideMask = 2
    }

    public enum SpriteSortPoint
    {
        Center = 0,
        Pivot = 1
    }

    public sealed class SpriteRenderer : Renderer
    {
        private Sprite m_Sprite;
        private Vector2 m_Size;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set
            {
                m_Sprite = value;
                if (value != null && m_DrawMode == SpriteDrawMode.Simple)
                {
                    m_Size = new Vector2(value.bounds.size.x, value.bounds.size.y);
                }
            }
        }

        public Color color { get; set; } = Color.white;

        public bool flipX { get; set; }

        public bool flipY { get; set; }

        private SpriteDrawMode m_DrawMode = SpriteDrawMode.Simple;

        public SpriteDrawMode drawMode
        {
            get { return m_DrawMode; }
            set { m_DrawMode = value; }
        }

        public Vector2 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        public SpriteMaskInteraction maskInteraction { get; set; }

        public SpriteSortPoint spriteSortPoint { get; set; }

        public override Bounds bounds
        {
            get
            {
                if (m_Sprite == null)
                {
                    return base.bounds;
                }
                return Mesh.TransformBounds(m_Sprite.bounds, transform);
            }
        }
    }

    public enum LineAlignment
    {
        View = 0,
        Local = 1,
        TransformZ = 1
    }

    public enum LineTextureMode
    {
        Stretch = 0,
        Tile = 1,
        DistributePerSegment = 2,
        RepeatPerSegment = 3
    }

    public sealed class LineRenderer : Renderer
    {
        // A new LineRenderer has two points, (0,0,0) and (0,0,1), as in Unity.
        private Vector3[] m_Positions = new Vector3[] { Vector3.zero, new Vector3(0f, 0f, 1f) };

        public int positionCount
        {
            get { return m_Positions.Length; }
            set
            {
                if (value < 0)
                {
                    value = 0;
                }
                Array.Resize(ref m_Positions, value);
            }
        }

        [Obsolete("Use positionCount instead.")]
        public int numPositions
        {
            get { return positionCount; }
            set { positionCount = value; }
        }

        public void SetVertexCount(int count)
        {
            positionCount = count;
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_Positions.Length)
            {
                Debug.LogError("LineRenderer.SetPosition index out of bounds!");
                return;
            }
            m_Positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            if (index < 0 || index >= m_Positions.Length)
            {
                Debug.LogError("LineRenderer.GetPosition index out of bounds!");
                return Vector3.zero;
            }
            return m_Positions[index];
        }

        // Writes as many points as fit in positionCount (Unity does not grow the line).
        public void SetPositions(Vector3[] positions)
        {
            if (positions == null)
            {
                return;
            }
            int n = Math.Min(positions.Length, m_Positions.Length);
            Array.Copy(positions, m_Positions, n);
        }

        public int GetPositions(Vector3[] positions)
        {
            if (positions == null)
            {
                return 0;
            }
            int n = Math.Min(positions.Length, m_Positions.Length);
            Array.Copy(m_Positions, positions, n);
            return n;
        }

        public float startWidth { get; set; } = 1f;

        public float endWidth { get; set; } = 1f;

        public float widthMultiplier { get; set; } = 1f;

        public void SetWidth(float start, float end)
        {
            startWidth = start;
            endWidth = end;
        }

        public Color startColor { get; set; } = Color.white;

        public Color endColor { get; set; } = Color.white;

        public void SetColors(Color start, Color end)
        {
            startColor = start;
            endColor = end;
        }

        public bool useWorldSpace { get; set; } = true;

        public bool loop { get; set; }

        public int numCornerVertices { get; set; }

        public int numCapVertices { get; set; }

        public LineAlignment alignment { get; set; } = LineAlignment.View;

        public LineTextureMode textureMode { get; set; } = LineTextureMode.Stretch;

        public override Bounds bounds
        {
            get
            {
                if (m_Positions.Length == 0)
                {
                    return base.bounds;
                }
                Vector3 min = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
                Vector3 max = new Vector3(float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity);
                foreach (Vector3 p in m_Positions)
                {
                    Vector3 w = useWorldSpace ? p : transform.TransformPoint(p);
                    min = Vector3.Min(min, w);
                    max = Vector3.Max(max, w);
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }
    }

    public sealed class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;

        public float startWidth { get; set; } = 1f;

        public float endWidth { get; set; } = 1f;

        public float widthMultiplier { get; set; } = 1f;

        public Color startColor { get; set; } = Color.white;

        public Color endColor { get; set; } = Color.white;

        public float minVertexDistance { get; set; } = 0.1f;

        public bool autodestruct { get; set; }

        public bool emitting { get; set; } = true;

        public int positionCount
        {
            get { return 0; }
        }

        public void Clear()
        {
        }
    }

    public sealed class Projector : Behaviour
    {
        public float nearClipPlane { get; set; } = 0.1f;

        public float farClipPlane { get; set; } = 100f;

        public float fieldOfView { get; set; } = 60f;

        public float aspectRatio { get; set; } = 1f;

        public bool orthographic { get; set; }

        public float orthographicSize { get; set; } = 2f;

        public int ignoreLayers { get; set; }

        public Material material { get; set; }
    }
}
