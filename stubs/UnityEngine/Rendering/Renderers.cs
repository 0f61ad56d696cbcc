// Stand-in for UnityEngine renderers (Renderer, MeshRenderer, SkinnedMeshRenderer, SpriteRenderer, LineRenderer) and Projector: keep materials (instanced on first .material access), sorting, bounds.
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

        /// <summary>
        /// For a plain Renderer this is a zero-size box at the transform's position, whereas Unity
        /// gives the world-space box of what the renderer draws.
        /// </summary>
        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }

        public string sortingLayerName
        {
            get { return m_SortingLayerName; }
            set { m_SortingLayerName = value ?? "Default"; }
        }

        private string m_SortingLayerName = "Default";

        public int sortingOrder { get; set; }

        /// <summary>
        /// This does nothing here, whereas Unity pushes the renderer's material properties to the
        /// realtime global illumination system.
        /// </summary>
        public void UpdateGIMaterials()
        {
        }
    }

    public class MeshRenderer : Renderer
    {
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

        /// <summary>
        /// The weight is only recorded here and the mesh is never deformed, whereas Unity reshapes
        /// the skinned mesh by the blend shape.
        /// </summary>
        public void SetBlendShapeWeight(int index, float value)
        {
            m_BlendShapeWeights[index] = value;
        }
    }

    public enum SpriteDrawMode
    {
        Simple = 0,
        Sliced = 1,
        Tiled = 2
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

        private SpriteDrawMode m_DrawMode = SpriteDrawMode.Simple;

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

        public bool useWorldSpace { get; set; } = true;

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

    /// <summary>
    /// This stub keeps only the clip distances and projects nothing, whereas Unity's Projector
    /// casts its material onto the geometry inside its frustum.
    /// </summary>
    public sealed class Projector : Behaviour
    {
        public float nearClipPlane { get; set; } = 0.1f;

        public float farClipPlane { get; set; } = 100f;
    }
}
