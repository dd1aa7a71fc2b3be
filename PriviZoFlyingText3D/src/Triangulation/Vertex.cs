using UnityEngine;

namespace PriviZo.FlyingText3D.Triangulation
{
	internal struct Vertex
	{
		public Vector2 position;
		//在字形顶点数组中的索引
		public int index;

		public Vertex(Vector2 position, int index)
		{
			this.position = position;
			this.index = index;
		}
	}
}
