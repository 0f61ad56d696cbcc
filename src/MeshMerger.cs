/*
 * At Start, combines the meshes of the listed MeshFilters, or of all child MeshFilters when the
 * list is empty, into one skinned mesh on this object. Each source gets a bone bound to its
 * transform with an identity bind pose, and every one of its vertices is fully weighted to that
 * bone, so the merged geometry is placed by the source transforms. The source renderers are
 * hidden, this object's MeshRenderer is replaced by a SkinnedMeshRenderer, and a single material
 * is applied.
 */
using UnityEngine;

public class MeshMerger : MonoBehaviour
{

	public MeshFilter[] meshFilters;

	public Material material;

	private void Start()
	{
		if (meshFilters.Length == 0)
		{
			// GetComponentsInChildren also returns a MeshFilter on this object itself.
			Component[] components = GetComponentsInChildren(typeof(MeshFilter));
			meshFilters = new MeshFilter[components.Length];
			int count = 0;
			foreach (Component c in components)
			{
				meshFilters[count++] = (MeshFilter)c;
			}
		}
		int totalVertexCount = 0;
		int totalNormalCount = 0;
		int totalTriangleCount = 0;
		int totalUVCount = 0;
		//determine array sizes
		//also determine material

		foreach (MeshFilter meshFilter in meshFilters)
		{
			totalVertexCount += meshFilter.mesh.vertices.Length;
			totalNormalCount += meshFilter.mesh.normals.Length;
			totalTriangleCount += meshFilter.mesh.triangles.Length;
			totalUVCount += meshFilter.mesh.uv.Length;

			// When no material is set, the first source's material is used and the materials of
			// the other sources are ignored.
			if (material == null)
			{
				material = meshFilter.gameObject.GetComponent<Renderer>().material;
			}
		}
		Vector3[] vertices = new Vector3[totalVertexCount];
		Vector3[] normals = new Vector3[totalNormalCount];
		Transform[] bones = new Transform[meshFilters.Length];
		Matrix4x4[] bindPoses = new Matrix4x4[meshFilters.Length];
		BoneWeight[] meshWeights = new BoneWeight[totalVertexCount];
		int[] triangles = new int[totalTriangleCount];
		Vector2[] uvs = new Vector2[totalUVCount];

		//merge all mesh data
		int vertexOffset = 0;
		int normalOffset = 0;
		int triangleOffset = 0;
		int uvOffset = 0;
		int boneInt = 0;
		foreach (MeshFilter meshFilter in meshFilters)
		{
			foreach (int tri in meshFilter.mesh.triangles)
			{
				// Triangle indices are shifted by the number of vertices already merged; for
				// example, after a first mesh of 24 vertices, index 0 of the second mesh becomes
				// 24.
				triangles[triangleOffset++] = tri + vertexOffset;
			}
			//establishing a link between all vertices and a transform
			//this link is done through bones
			bones[boneInt] = meshFilter.transform;
			bindPoses[boneInt] = Matrix4x4.identity;
			foreach (Vector3 vertice in meshFilter.mesh.vertices)
			{
				// A weight of 1 on a single bone makes each vertex follow its source transform
				// rigidly.
				meshWeights[vertexOffset].weight0 = 1;
				meshWeights[vertexOffset].boneIndex0 = boneInt;
				vertices[vertexOffset++] = vertice;

			}
			foreach (Vector3 normal in meshFilter.mesh.normals)
			{
				normals[normalOffset++] = normal;
			}
			foreach (Vector2 uv in meshFilter.mesh.uv)
			{
				uvs[uvOffset++] = uv;
			}
			boneInt++;
			MeshRenderer _render = meshFilter.gameObject.GetComponent(typeof(MeshRenderer)) as MeshRenderer;
			if (_render)
			{
				_render.enabled = false;
			}
		}
		Mesh mesh = new Mesh();
		mesh.name = gameObject.name;
		mesh.vertices = vertices;
		mesh.normals = normals;
		mesh.boneWeights = meshWeights;
		//triangles and uvs kept the same
		mesh.uv = uvs;
		mesh.triangles = triangles;
		mesh.bindposes = bindPoses;
		//this will allow the mesh to be animated
		MeshRenderer _ownRender = GetComponent<MeshRenderer>();
		if (_ownRender)
		{
			// Removed immediately because Unity does not allow a MeshRenderer and a
			// SkinnedMeshRenderer on the same object, and one is added on the next line.
			DestroyImmediate(_ownRender);
		}
		SkinnedMeshRenderer _customRender = gameObject.AddComponent(typeof(SkinnedMeshRenderer)) as SkinnedMeshRenderer;
		_customRender.sharedMesh = mesh;
		_customRender.bones = bones;
		// This now finds the newly added SkinnedMeshRenderer.
		GetComponent<Renderer>().material = material;
	}
}
