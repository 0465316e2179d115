/*
 * Builds a flat strip mesh along the polyline in pointList, offset sideways by size. CalcNormals
 * first gives each point a horizontal normal from its segment to the next point. It then emits one
 * four-vertex quad per segment, plus a closing quad from the last point to the first when loop is
 * set, and assigns the mesh to the MeshFilter. GetLoopNormal reads the normals field that
 * CalcNormals fills.
 */
using System.Collections.Generic;
using UnityEngine;

public class WaterEdgeGenerator : MonoBehaviour {
	public Vector3[] pointList;
	public bool clockwise = true;
	public bool loop = true;
	public float size = 3;
	public float density = 1;
	public float depth = 1;
	public Vector3[] normals;
	MeshRenderer mRenderer;
	MeshFilter mFilter;

	/// <summary>
	/// Grows pointList by one, copying the old points and placing the new point one unit above the
	/// last.
	/// </summary>
	public void AddNode() {
		Vector3 lastPos = pointList[pointList.Length - 1];
		Vector3[] pList = new Vector3[pointList.Length];
		for (int i = 0; i < pointList.Length; i++) {
			pList[i] = pointList[i];
		}
		pointList = new Vector3[pointList.Length + 1];
		for (int i = 0; i < pointList.Length - 1; i++) {
			pointList[i] = pList[i];
		}
		if (pointList.Length > 0) {
			pointList[pointList.Length - 1] = lastPos + Vector3.up;
		}
	}

	/// <summary>
	/// Horizontal perpendicular to the segment: for p1 - p2 = (1,0,0) the result is (0,0,1).
	/// </summary>
	Vector3 calcNormal(Vector3 p1, Vector3 p2) {
		return Vector3.Cross(p1 - p2, Vector3.up).normalized;
	}

	public void CalcNormals() {
		List<Vector3> pList = new List<Vector3>();
		for (int i = 0; i < pointList.Length; i++) {
			pList.Add(pointList[i]);
		}
		normals = new Vector3[pointList.Length];
		for (int i = 0; i < normals.Length; i++) {
			// The last point's normal uses the segment back to the first point, even when loop is
			// off.
			if (i < normals.Length - 1) {
				normals[i] = calcNormal(pList[i + 1], pList[i]);
			} else {
				normals[i] = calcNormal(pList[0], pList[i]);
			}
			if (!clockwise)
				normals[i] *= -1;
		}
		mFilter = GetComponent<MeshFilter>();
		Vector3 fullNormal = calcNormal(normals[0], normals[normals.Length - 1]);
		List<Vector3> verts = new List<Vector3>();
		List<Vector3> norms = new List<Vector3>();
		List<Vector2> uvs = new List<Vector2>();
		List<Color> colors = new List<Color>();
		List<int> tris = new List<int>();
		int index = 0;
		// Line vertices get opaque white and outer vertices fully transparent black, so color
		// fades across the strip.
		Color c1 = new Color(1, 1, 1, 1);
		Color c2 = new Color(0, 0, 0, 0);
		float dist = 0;
		for (int i = 0; i < normals.Length - 1; i++) {
			Vector3 n1, n2;
			// Side offsets use normals averaged with the neighbouring segments so adjacent quads
			// meet at joints; open ends use the end segment's own normal.
			if (!loop) {
				if (i == 0)
					n1 = normals[i];
				else
					n1 = (normals[i - 1] + normals[i]) * 0.5f;
				if (i == normals.Length - 2)
					n2 = normals[normals.Length - 2];
				else
					n2 = (normals[i] + normals[i + 1]) * 0.5f;

			} else {
				if (i == 0) {
					n1 = (normals[normals.Length - 1] + normals[0]) * 0.5f;
				} else {
					n1 = (normals[i - 1] + normals[i]) * 0.5f;
				}
				n2 = (normals[i] + normals[i + 1]) * 0.5f;
			}
			verts.Add(pList[i]);
			verts.Add(pList[i] + n1.normalized * size);
			verts.Add(pList[i + 1]);
			verts.Add(pList[i + 1] + n2.normalized * size);
			// U grows with the distance walked along the line divided by density, so a segment of
			// length 4 at density 2 spans U 0 to 2; V is 0 on the line and depth at the outer
			// edge.
			float mag = (pList[i + 1] - pList[i]).magnitude;
			uvs.Add(new Vector2(dist / density, 0));
			uvs.Add(new Vector2(dist / density, depth));
            uvs.Add(new Vector2((dist + mag) / density, 0));
            uvs.Add(new Vector2((dist + mag) / density, depth));
			dist += mag;
			colors.Add(c1);
			colors.Add(c2);
			colors.Add(c1);
			colors.Add(c2);

			norms.Add(Vector3.up);
			norms.Add(Vector3.up);
			norms.Add(Vector3.up);
			norms.Add(Vector3.up);
			// Two triangles per quad; vertices are not shared between segments.
			tris.Add(index);
			tris.Add(index + 1);
			tris.Add(index + 2);
			tris.Add(index + 2);
			tris.Add(index + 1);
			tris.Add(index + 3);
			index += 4;
        }
        // Closing quad from the last point back to the first, using the averaged normals at both
        // ends.
        if (loop) {
			Vector3 n1 = (normals[pList.Count - 2] + normals[pList.Count - 1]) * 0.5f;
			Vector3 n2 = (normals[pList.Count - 1] + normals[0]) * 0.5f;
			verts.Add(pList[pList.Count - 1]);
			verts.Add(pList[pList.Count - 1] + n1.normalized * size);
			verts.Add(pList[0]);
			verts.Add(pList[0] + n2.normalized * size);
			float mag = (pList[0] - pList[pList.Count - 1]).magnitude;
            uvs.Add(new Vector2(dist / density, 0));
            uvs.Add(new Vector2(dist / density, depth));
            uvs.Add(new Vector2((dist + mag) / density, 0));
            uvs.Add(new Vector2((dist + mag) / density, depth));
			dist += mag;
			colors.Add(c1);
			colors.Add(c2);
			colors.Add(c1);
			colors.Add(c2);

			norms.Add(Vector3.up);
			norms.Add(Vector3.up);
			norms.Add(Vector3.up);
			norms.Add(Vector3.up);
			tris.Add(index);
			tris.Add(index + 1);
			tris.Add(index + 2);
			tris.Add(index + 2);
			tris.Add(index + 1);
			tris.Add(index + 3);
		}
		Mesh mesh = new Mesh();
		mesh.SetVertices(verts);
		mesh.SetTriangles(tris, 0);
		mesh.SetUVs(0, uvs);
		mesh.SetColors(colors);
		mesh.SetNormals(norms);
		mFilter.mesh = mesh;
    }

	/// <summary>
	/// With fewer than two stored normals this falls back to up.
	/// </summary>
	public Vector3 GetLoopNormal() {
        if (normals.Length > 1) {
			return calcNormal(normals[0], normals[normals.Length - 1]);
        }
		return Vector3.up;
	}

	Vector3 getAvgPoint(ref List<Vector3> list, int index) {
		int preIndex = index - 1;
		int index2 = index;
		int nextIndex = index + 1;
		int nextIndex2 = index + 2;
		if (preIndex < 0) {
			preIndex = list.Count - 1;
		}
		if (nextIndex >= list.Count) {
			nextIndex = 0; nextIndex2 = 1;
		} else if (nextIndex2 >= list.Count) {
			nextIndex2 = 0;
		}
		return (list[preIndex] + list[index2] + list[nextIndex] + list[nextIndex2]) * 0.25f;
	}
}
