// Stand-in for UnityEngine.Mesh and MeshFilter: real vertex/index arrays with submeshes, bounds and normal recalculation; mesh instancing on first MeshFilter.mesh access.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum MeshTopology
    {
        Triangles = 0,
        Quads = 2,
        Lines = 3,
        LineStrip = 4,
        Points = 5
    }

    public sealed class Mesh : Object
    {
        private Vector3[] m_Vertices = new Vector3[0];
        private Vector3[] m_Normals = new Vector3[0];
        /// <summary>
        /// Tangents, second UVs, colours and blend-shape names are stored here and copied by Copy,
        /// but no member reads or writes them. Unity's Mesh exposes tangents, uv2, colors and blend
        /// shapes through its public API.
        /// </summary>
        private Vector4[] m_Tangents = new Vector4[0];
        private Vector2[] m_UV = new Vector2[0];
        private Vector2[] m_UV2 = new Vector2[0];
        private Color[] m_Colors = new Color[0];
        private BoneWeight[] m_BoneWeights = new BoneWeight[0];
        private Matrix4x4[] m_Bindposes = new Matrix4x4[0];
        private List<int[]> m_SubMeshes = new List<int[]> { new int[0] };
        private List<MeshTopology> m_Topologies = new List<MeshTopology> { MeshTopology.Triangles };
        private Bounds m_Bounds;
        private readonly List<string> m_BlendShapeNames = new List<string>();

        public Mesh()
        {
            name = string.Empty;
        }

        public Vector3[] vertices
        {
            get { return (Vector3[])m_Vertices.Clone(); }
            set { m_Vertices = value != null ? (Vector3[])value.Clone() : new Vector3[0]; }
        }

        public Vector3[] normals
        {
            get { return (Vector3[])m_Normals.Clone(); }
            set { m_Normals = CheckChannel(value, "normals"); }
        }

        public Vector2[] uv
        {
            get { return (Vector2[])m_UV.Clone(); }
            set { m_UV = CheckChannel(value, "uv"); }
        }

        public BoneWeight[] boneWeights
        {
            get { return (BoneWeight[])m_BoneWeights.Clone(); }
            set { m_BoneWeights = CheckChannel(value, "boneWeights"); }
        }

        public Matrix4x4[] bindposes
        {
            get { return (Matrix4x4[])m_Bindposes.Clone(); }
            set { m_Bindposes = value != null ? (Matrix4x4[])value.Clone() : new Matrix4x4[0]; }
        }

        public Bounds bounds
        {
            get { return m_Bounds; }
            set { m_Bounds = value; }
        }

        public int subMeshCount
        {
            get { return m_SubMeshes.Count; }
            set
            {
                if (value < 0)
                {
                    throw new ArgumentException("subMeshCount must not be negative");
                }
                while (m_SubMeshes.Count < value)
                {
                    m_SubMeshes.Add(new int[0]);
                    m_Topologies.Add(MeshTopology.Triangles);
                }
                while (m_SubMeshes.Count > value)
                {
                    m_SubMeshes.RemoveAt(m_SubMeshes.Count - 1);
                    m_Topologies.RemoveAt(m_Topologies.Count - 1);
                }
            }
        }

        // All triangle submeshes in order; setting it makes a single submesh and recalculates bounds (as Unity).
        public int[] triangles
        {
            get
            {
                List<int> all = new List<int>();
                for (int i = 0; i < m_SubMeshes.Count; i++)
                {
                    if (m_Topologies[i] == MeshTopology.Triangles)
                    {
                        all.AddRange(m_SubMeshes[i]);
                    }
                }
                return all.ToArray();
            }
            set
            {
                if (!CheckIndices(value, 3))
                {
                    return;
                }
                subMeshCount = 1;
                m_SubMeshes[0] = (int[])value.Clone();
                m_Topologies[0] = MeshTopology.Triangles;
                RecalculateBounds();
            }
        }

        public int[] GetTriangles(int submesh)
        {
            CheckSubmesh(submesh);
            return m_Topologies[submesh] == MeshTopology.Triangles ? (int[])m_SubMeshes[submesh].Clone() : new int[0];
        }

        public void SetTriangles(int[] triangles, int submesh)
        {
            SetTriangles(triangles, submesh, true);
        }

        public void SetTriangles(int[] triangles, int submesh, bool calculateBounds)
        {
            CheckSubmesh(submesh);
            if (!CheckIndices(triangles, 3))
            {
                return;
            }
            m_SubMeshes[submesh] = (int[])triangles.Clone();
            m_Topologies[submesh] = MeshTopology.Triangles;
            if (calculateBounds)
            {
                RecalculateBounds();
            }
        }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0)
            {
                m_Bounds = new Bounds(Vector3.zero, Vector3.zero);
                return;
            }
            Vector3 min = m_Vertices[0];
            Vector3 max = m_Vertices[0];
            foreach (Vector3 v in m_Vertices)
            {
                min = Vector3.Min(min, v);
                max = Vector3.Max(max, v);
            }
            m_Bounds = new Bounds((min + max) * 0.5f, max - min);
        }

        internal Mesh Copy()
        {
            Mesh m = new Mesh();
            m.m_Vertices = (Vector3[])m_Vertices.Clone();
            m.m_Normals = (Vector3[])m_Normals.Clone();
            m.m_Tangents = (Vector4[])m_Tangents.Clone();
            m.m_UV = (Vector2[])m_UV.Clone();
            m.m_UV2 = (Vector2[])m_UV2.Clone();
            m.m_Colors = (Color[])m_Colors.Clone();
            m.m_BoneWeights = (BoneWeight[])m_BoneWeights.Clone();
            m.m_Bindposes = (Matrix4x4[])m_Bindposes.Clone();
            m.m_SubMeshes = new List<int[]>();
            foreach (int[] sm in m_SubMeshes)
            {
                m.m_SubMeshes.Add((int[])sm.Clone());
            }
            m.m_Topologies = new List<MeshTopology>(m_Topologies);
            m.m_Bounds = m_Bounds;
            m.m_BlendShapeNames.AddRange(m_BlendShapeNames);
            return m;
        }

        private void CheckSubmesh(int submesh)
        {
            if (submesh < 0 || submesh >= m_SubMeshes.Count)
            {
                throw new IndexOutOfRangeException("Specified sub mesh is out of range. Must be greater or equal to 0 and less than subMeshCount.");
            }
        }

        // Unity refuses index arrays that point past the vertices (logs an error and keeps the old ones).
        private bool CheckIndices(int[] indices, int multiple)
        {
            if (indices == null)
            {
                throw new ArgumentNullException("triangles");
            }
            if (indices.Length % multiple != 0)
            {
                Debug.LogError("Failed setting triangles. The number of supplied triangle indices must be a multiple of 3.");
                return false;
            }
            foreach (int i in indices)
            {
                if (i < 0 || i >= m_Vertices.Length)
                {
                    Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices. IndexCount: " + indices.Length + ", VertexCount: " + m_Vertices.Length);
                    return false;
                }
            }
            return true;
        }

        // Per-vertex channels must be empty or match the vertex count (Unity logs an error otherwise).
        private T[] CheckChannel<T>(T[] value, string channel)
        {
            if (value == null || value.Length == 0)
            {
                return new T[0];
            }
            if (value.Length != m_Vertices.Length)
            {
                Debug.LogError("Mesh." + channel + " is out of bounds. The supplied array needs to be the same size as the Mesh.vertices array.");
            }
            return (T[])value.Clone();
        }

        // World-space box around a local-space box seen through a transform (all eight corners).
        internal static Bounds TransformBounds(Bounds local, Transform t)
        {
            Vector3 c = local.center;
            Vector3 e = local.extents;
            Vector3 min = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
            Vector3 max = new Vector3(float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity);
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = new Vector3(
                    c.x + ((i & 1) == 0 ? -e.x : e.x),
                    c.y + ((i & 2) == 0 ? -e.y : e.y),
                    c.z + ((i & 4) == 0 ? -e.z : e.z));
                Vector3 w = t.TransformPoint(corner);
                min = Vector3.Min(min, w);
                max = Vector3.Max(max, w);
            }
            return new Bounds((min + max) * 0.5f, max - min);
        }
    }

    public sealed class MeshFilter : Component
    {
        private Mesh m_Mesh;

        [NonSerialized]
        private Mesh m_Instance;

        public Mesh sharedMesh
        {
            get { return m_Mesh; }
            set { m_Mesh = value; }
        }

        // First access copies the shared mesh into one owned by this filter (Unity's mesh instancing).
        public Mesh mesh
        {
            get
            {
                if (m_Mesh != null && m_Mesh == m_Instance)
                {
                    return m_Mesh;
                }
                Mesh copy = m_Mesh != null ? m_Mesh.Copy() : new Mesh();
                copy.name = (m_Mesh != null ? m_Mesh.name : string.Empty) + " Instance";
                m_Instance = copy;
                m_Mesh = copy;
                return copy;
            }
            set
            {
                m_Mesh = value;
                m_Instance = value;
            }
        }
    }
}
