/*
 * Makes a mesh ripple every frame by raising or lowering each vertex with 2D Perlin noise. The
 * noise is sampled at the vertex's x and z and scrolled over time.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
public class PerlinAnimateMesh : MonoBehaviour
{
    Mesh mesh;
    Vector3[] vertices;
    /// <summary>
    /// Rest positions, so each frame's offset replaces the last one instead of adding to it.
    /// </summary>
    Vector3[] originals;

    public float perlinScale = 4.56f;
    public float waveSpeed = 1f;
    public float waveHeight = 2f;

	void Start()
    {
        mesh = GetComponent<MeshFilter>().mesh;
        vertices = mesh.vertices;
        originals = (Vector3[])vertices.Clone();
    }

    void Update()
    {
        AnimateMesh();
    }

    void AnimateMesh()
    {
        for (int i = 0; i < vertices.Length; i++)
        {
            float X = vertices[i].x * perlinScale + Time.timeSinceLevelLoad * waveSpeed;
            float Y = vertices[i].z * perlinScale + Time.timeSinceLevelLoad * waveSpeed;

            // Noise in the range 0 to 1, minus 0.5, gives an offset of plus or minus half of
            // waveHeight. The default waveHeight of 2 gives plus or minus 1.
            vertices[i].y = originals[i].y + (Mathf.PerlinNoise(X, Y) - 0.5f) * waveHeight;
        }

        mesh.vertices = vertices;
    }
}
