/*
 * Holds one contour for triangulation as a list of vertices: the constructor copies the given
 * vertices in order, and Size reads the list's count.
 */
using System.Collections.Generic;

namespace PriviZo.FlyingText3D.Triangulation
{
	internal class Contour
	{
		/// <summary>
		/// 轮廓大小
		/// </summary>
		public int Size { get { return path.Count; } }

		/// <summary>
		/// 顶点列表的按顺时针排列
		/// </summary>
		public List<Vertex> path;

		public Contour(params Vertex[] p)
		{
			this.path = new List<Vertex>();
			for (int i = 0; i < p.Length; i++)
			{
				this.path.Add(p[i]);
			}
		}

		public void Clear()
		{
			this.path.Clear();
		}
	}
}
