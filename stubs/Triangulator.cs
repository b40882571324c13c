// Replaces the polygon triangulation helpers that Stage uses for the terrain: ear clipping of a
// simple polygon given in either winding.
using System.Collections.Generic;
using UnityEngine;

public class Triangulator {
	private Vector2[] points;

	public Triangulator(Vector2[] points) {
		this.points = points;
	}

	/// <summary>
	/// Indices of the triangles that cover the polygon, three a triangle: n-2 triangles for n points.
	/// </summary>
	public int[] Triangulate() {
		List<int> triangles = new List<int>();
		List<int> left = new List<int>();
		float area = 0;
		for (int i = 0; i < points.Length; i++) {
			left.Add(i);
			Vector2 p = points[i], q = points[(i + 1) % points.Length];
			area += p.x * q.y - q.x * p.y;
		}
		while (left.Count > 3) {
			int ear = -1;
			for (int i = 0; i < left.Count && ear < 0; i++) {
				int a = left[(i + left.Count - 1) % left.Count], b = left[i], c = left[(i + 1) % left.Count];
				if (cross(a, b, c) * area > 0 && !containsOther(left, a, b, c)) {
					ear = i;
					triangles.AddRange(new[] { a, b, c });
				}
			}
			if (ear < 0) {
				// Not a simple polygon: what is left can't be cut into ears.
				break;
			}
			left.RemoveAt(ear);
		}
		if (left.Count == 3) {
			triangles.AddRange(left);
		}
		return triangles.ToArray();
	}

	private float cross(int a, int b, int c) {
		return (points[b].x - points[a].x) * (points[c].y - points[a].y) - (points[b].y - points[a].y) * (points[c].x - points[a].x);
	}

	private bool containsOther(List<int> left, int a, int b, int c) {
		foreach (int p in left) {
			if (p == a || p == b || p == c) {
				continue;
			}
			float d1 = cross(a, b, p), d2 = cross(b, c, p), d3 = cross(c, a, p);
			if ((d1 >= 0 && d2 >= 0 && d3 >= 0) || (d1 <= 0 && d2 <= 0 && d3 <= 0)) {
				return true;
			}
		}
		return false;
	}
}

public static class PolyUtils {
	/// <summary>
	/// The corner points of the triangles that cover the polygon, three a triangle.
	/// </summary>
	public static List<Vector2> Triangulate(List<Vector2> polygon) {
		List<Vector2> corners = new List<Vector2>();
		foreach (int i in new Triangulator(polygon.ToArray()).Triangulate()) {
			corners.Add(polygon[i]);
		}
		return corners;
	}
}
