/*
 * Builds a fixed fan mesh in Awake and lets Set reshape it into a triangle from apex a to a bowed
 * edge between b and c. Dim and BrightenUp set the _TintColor alpha to 0 or 0.5, and Set calls
 * BrightenUp.
 */
using UnityEngine; using System.Collections; using System.Collections.Generic;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class TriangleMesh : MonoBehaviour
{
	int _vertexCount = 10;

	MeshFilter _meshFilter;
	Renderer _renderer;

	Mesh _mesh;

	Vector3[] _meshVerts;
	
	void Awake()
	{
		_renderer = GetComponent<Renderer>();

		_meshFilter = GetComponent<MeshFilter>();
		_mesh = new Mesh();

		_meshVerts = new Vector3[_vertexCount];
		_mesh.vertices = _meshVerts;

		List<Vector2> uvs = new List<Vector2>();
		uvs.Add(new Vector2(0, 0));
		uvs.Add(new Vector2(0, 1));
		// 2 + 6 + 2 UVs, one per vertex.
		for(int i = 0; i < _vertexCount - 4; i++)
			uvs.Add(new Vector2(0.5f, 1));
		uvs.Add(new Vector2(0.5f, 1));
		uvs.Add(new Vector2(0, 1));
		_mesh.uv = uvs.ToArray();

		List<Vector3> normals = new List<Vector3>();
		for (float i = 0; i < _meshVerts.Length; i++)
			normals.Add(-Vector3.forward);
		_mesh.normals = normals.ToArray();

		List<int> indices = new List<int>();
		// Fan from vertex 0: triangles (0,1,2) through (0,8,9).
		for(int i = 0; i < _vertexCount - 2; i++)
		{
			indices.Add(0);
			indices.Add(i + 1);
			indices.Add(i + 2);
		}

		_mesh.triangles = indices.ToArray();
	}

	public void Set(Vector3 a, Vector3 b, Vector3 c, Color col)
	{
		_meshVerts[0] = a;
		// Vector2 drops z, so the bow offset stays in the XY plane.
		Vector2 cToB = b - c;
		for (int i = 1; i < _vertexCount; i++)
		{
			// t runs 0.1 to 0.9, so the edge stops short of b and c.
			_meshVerts[i] = Vector3.Lerp(b, c, (float)i / _vertexCount);
			float x = ((float)i / _vertexCount) - 0.5f;
			// At x=0, bowOffset is 0.2; at x=-0.4, (sqrt(0.84)-0.5)*0.4 is about 0.17, scaled by
			// edge length, so the edge bulges most mid-way.
			float bowOffset = (Mathf.Sqrt(1 - x * x) - 0.5f) * 0.4f;
			_meshVerts[i] += new Vector3(cToB.y, -cToB.x) * bowOffset;
		}
		_mesh.vertices = _meshVerts;
		_mesh.RecalculateBounds();

		_meshFilter.mesh = _mesh;

		BrightenUp();
	}

	public void Dim()
	{
		Color col = _renderer.material.GetColor("_TintColor");
		col.a = 0f;
		_renderer.material.SetColor("_TintColor", col);
	}

	public void BrightenUp()
	{
		Color col = _renderer.material.GetColor("_TintColor");
		col.a = 0.5f;
		_renderer.material.SetColor("_TintColor", col);
	}

	public void Show()
	{
		_renderer.enabled = true;
	}

	public void Hide()
	{
		_renderer.enabled = false;
	}
}
