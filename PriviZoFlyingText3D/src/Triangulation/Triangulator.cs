using System.Collections.Generic;
using UnityEngine;

namespace PriviZo.FlyingText3D.Triangulation
{
	/// <summary>
	/// 字形正面三角化：外轮廓与其中的孔洞通过桥接合并为一个多边形，再用耳切法切分
	/// </summary>
	internal static class Triangulator
	{
		public static void Triangulate(List<Contour> contours, List<int> triangles)
		{
			var outers = new List<Contour>();
			var holes = new List<Contour>();
			foreach (var c in contours)
			{
				if (c.Size < 3)
				{
					continue;
				}
				// A contour inside an odd number of others is a hole.
				var depth = 0;
				foreach (var other in contours)
				{
					if (other != c && other.Size >= 3 && Contains(other.path, c.path[0].position))
					{
						depth++;
					}
				}
				(depth % 2 == 0 ? outers : holes).Add(c);
			}
			foreach (var outer in outers)
			{
				var polygon = Oriented(outer.path, true);
				var inner = holes.FindAll(h => Contains(outer.path, h.path[0].position) && !outers.Exists(o => o != outer && Contains(o.path, h.path[0].position) && Contains(outer.path, o.path[0].position)));
				// Holes bridged from their rightmost point first, as each bridge changes the outline.
				inner.Sort((a, b) => MaxX(b.path).CompareTo(MaxX(a.path)));
				foreach (var hole in inner)
				{
					polygon = Bridge(polygon, Oriented(hole.path, false));
				}
				EarClip(polygon, triangles);
			}
		}

		static float MaxX(List<Vertex> path)
		{
			var x = float.MinValue;
			path.ForEach(v => x = Mathf.Max(x, v.position.x));
			return x;
		}

		static float Area(List<Vertex> path)
		{
			var a = 0f;
			for (int i = 0, j = path.Count - 1; i < path.Count; j = i++)
			{
				a += (path[j].position.x - path[i].position.x) * (path[j].position.y + path[i].position.y);
			}
			return a * 0.5f;
		}

		static List<Vertex> Oriented(List<Vertex> path, bool counterClockwise)
		{
			var list = new List<Vertex>(path);
			if (Area(list) > 0 != counterClockwise)
			{
				list.Reverse();
			}
			return list;
		}

		static bool Contains(List<Vertex> path, Vector2 p)
		{
			var inside = false;
			for (int i = 0, j = path.Count - 1; i < path.Count; j = i++)
			{
				Vector2 a = path[i].position, b = path[j].position;
				if ((a.y > p.y) != (b.y > p.y) && p.x < (b.x - a.x) * (p.y - a.y) / (b.y - a.y) + a.x)
				{
					inside = !inside;
				}
			}
			return inside;
		}

		static List<Vertex> Bridge(List<Vertex> polygon, List<Vertex> hole)
		{
			var m = 0;
			for (var i = 1; i < hole.Count; i++)
			{
				if (hole[i].position.x > hole[m].position.x)
				{
					m = i;
				}
			}
			// The nearest outline point whose bridge crosses no edge of the outline or the hole.
			var best = -1;
			var bestDistance = float.MaxValue;
			for (var i = 0; i < polygon.Count; i++)
			{
				var d = (polygon[i].position - hole[m].position).sqrMagnitude;
				if (d < bestDistance && !Crosses(polygon, hole[m].position, polygon[i].position) && !Crosses(hole, hole[m].position, polygon[i].position))
				{
					best = i;
					bestDistance = d;
				}
			}
			if (best < 0)
			{
				return polygon;
			}
			var merged = new List<Vertex>(polygon.GetRange(0, best + 1));
			for (var i = 0; i <= hole.Count; i++)
			{
				merged.Add(hole[(m + i) % hole.Count]);
			}
			merged.Add(polygon[best]);
			merged.AddRange(polygon.GetRange(best + 1, polygon.Count - best - 1));
			return merged;
		}

		static bool Crosses(List<Vertex> path, Vector2 p, Vector2 q)
		{
			for (int i = 0, j = path.Count - 1; i < path.Count; j = i++)
			{
				Vector2 a = path[j].position, b = path[i].position;
				if (a == p || a == q || b == p || b == q)
				{
					continue;
				}
				if (Cross(p, q, a) * Cross(p, q, b) < 0 && Cross(a, b, p) * Cross(a, b, q) < 0)
				{
					return true;
				}
			}
			return false;
		}

		static float Cross(Vector2 o, Vector2 a, Vector2 b)
		{
			return (a.x - o.x) * (b.y - o.y) - (a.y - o.y) * (b.x - o.x);
		}

		static void EarClip(List<Vertex> polygon, List<int> triangles)
		{
			var list = new List<Vertex>(polygon);
			var guard = list.Count * list.Count;
			var i = 0;
			while (list.Count > 3 && guard-- > 0)
			{
				int n = list.Count;
				Vertex a = list[(i + n - 1) % n], b = list[i % n], c = list[(i + 1) % n];
				if (IsEar(list, a.position, b.position, c.position))
				{
					triangles.Add(a.index);
					triangles.Add(b.index);
					triangles.Add(c.index);
					list.RemoveAt(i % n);
				}
				else
				{
					i++;
				}
				i %= list.Count;
			}
			if (list.Count == 3)
			{
				triangles.Add(list[0].index);
				triangles.Add(list[1].index);
				triangles.Add(list[2].index);
			}
		}

		static bool IsEar(List<Vertex> list, Vector2 a, Vector2 b, Vector2 c)
		{
			if (Cross(a, b, c) <= 0)
			{
				return false;
			}
			foreach (var v in list)
			{
				var p = v.position;
				if (p == a || p == b || p == c)
				{
					continue;
				}
				if (Cross(a, b, p) >= 0 && Cross(b, c, p) >= 0 && Cross(c, a, p) >= 0)
				{
					return false;
				}
			}
			return true;
		}
	}
}
