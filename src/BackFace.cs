/*
 * Edits the shared mesh of this object's skinned renderer in place, so every renderer using that
 * mesh asset sees the change. Flip turns the mesh inside out by negating each normal and swapping
 * two indices of each triangle. Normalize rescales the normals to unit length.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

[RequireComponent(typeof(SkinnedMeshRenderer))]
public class BackFace : MonoBehaviour
{
    public bool showNormals;
    public bool showVertexNumbers;

    public void Flip()
    {
        SkinnedMeshRenderer s = GetComponent<SkinnedMeshRenderer>();

        if (s != null)
        {
            Mesh m = s.sharedMesh;

            Vector3[] normals = m.normals;
            for (int i = 0; i < normals.Length; i++)
                normals[i] = -normals[i];

            m.normals = normals;

            for (int sm = 0; sm < m.subMeshCount; sm++)
            {
                int[] t = m.GetTriangles(sm);
                // Swapping the first two indices of each triple reverses its winding, so triangle
                // (0,1,2) becomes (1,0,2) and the side that was culled is now the one drawn.
                for (int i = 0; i < t.Length; i += 3)
                {
                    int temp = t[i];
                    t[i] = t[i + 1];
                    t[i + 1] = temp;
                }
                m.SetTriangles(t, sm);
            }
        }
    }

    public void Normalize()
    {
        SkinnedMeshRenderer s = GetComponent<SkinnedMeshRenderer>();

        if (s != null)
        {
            Mesh m = s.sharedMesh;

            Vector3[] normals = m.normals;
            Vector3[] NewNormals = new Vector3[normals.Length];
            for (int i = 0; i < normals.Length; i++)
            {
                NewNormals[i] = normals[i];
                NewNormals[i].Normalize();
            }

            m.normals = NewNormals;
        }
    }
}
