// Stand-in for Unity's engine (UnityEngine.dll): VertexHelper, the vertex and index lists a graphic's mesh is built from
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public partial class VertexHelper
    {
        private readonly List<UIVertex> m_Vertices = new List<UIVertex>();
        private readonly List<int> m_Indices = new List<int>();

        public int currentVertCount { get { return m_Vertices.Count; } }

        public void Clear()
        {
            m_Vertices.Clear();
            m_Indices.Clear();
        }

        public void PopulateUIVertex(ref UIVertex vertex, int i)
        {
            vertex = m_Vertices[i];
        }

        public void SetUIVertex(UIVertex vertex, int i)
        {
            m_Vertices[i] = vertex;
        }

        public void AddUIVertexStream(List<UIVertex> verts, List<int> indices)
        {
            if (verts != null)
                m_Vertices.AddRange(verts);
            if (indices != null)
                m_Indices.AddRange(indices);
        }
    }
}
