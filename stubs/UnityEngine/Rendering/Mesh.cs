// Stand-in for Unity's engine (UnityEngine.dll): mesh data kept as set, with normals and bounds computed for real.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0];
        List<int[]> m_SubMeshes = new List<int[]> { new int[0] };

        public Vector3[] vertices
        {
            get { return (Vector3[])m_Vertices.Clone(); }
            set { m_Vertices = value != null ? (Vector3[])value.Clone() : new Vector3[0]; }
        }

        public int vertexCount { get { return m_Vertices.Length; } }

        public Vector2[] uv { get; set; }

        public Vector3[] normals { get; set; }

        public Color32[] colors32 { get; set; }

        public Bounds bounds { get; set; }

        // All submeshes' triangles; setting it makes one submesh.
        public int[] triangles
        {
            get
            {
                var all = new List<int>();
                m_SubMeshes.ForEach(all.AddRange);
                return all.ToArray();
            }
            set
            {
                m_SubMeshes = new List<int[]> { value != null ? (int[])value.Clone() : new int[0] };
            }
        }

        public int subMeshCount
        {
            get { return m_SubMeshes.Count; }
            set
            {
                while (m_SubMeshes.Count < value)
                    m_SubMeshes.Add(new int[0]);
                if (m_SubMeshes.Count > value)
                    m_SubMeshes.RemoveRange(value, m_SubMeshes.Count - value);
            }
        }

        public void GetTriangles(List<int> triangles, int submesh)
        {
            triangles.Clear();
            triangles.AddRange(m_SubMeshes[submesh]);
        }

        public void SetTriangles(List<int> triangles, int submesh)
        {
            m_SubMeshes[submesh] = triangles.ToArray();
            RecalculateBounds();
        }

        public void Clear()
        {
            m_Vertices = new Vector3[0];
            m_SubMeshes = new List<int[]> { new int[0] };
            uv = null;
            normals = null;
            colors32 = null;
            bounds = new Bounds();
        }

        internal Mesh Copy()
        {
            return new Mesh { name = name + " Instance", m_Vertices = m_Vertices, m_SubMeshes = new List<int[]>(m_SubMeshes), uv = uv, normals = normals, colors32 = colors32, bounds = bounds };
        }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0)
            {
                bounds = new Bounds();
                return;
            }
            Vector3 min = m_Vertices[0], max = m_Vertices[0];
            foreach (var v in m_Vertices)
            {
                min = new Vector3(Math.Min(min.x, v.x), Math.Min(min.y, v.y), Math.Min(min.z, v.z));
                max = new Vector3(Math.Max(max.x, v.x), Math.Max(max.y, v.y), Math.Max(max.z, v.z));
            }
            bounds = new Bounds(RenderMath.Scale(RenderMath.Add(min, max), 0.5f), RenderMath.Sub(max, min));
        }

        // Area-weighted face normals summed at each vertex.
        public void RecalculateNormals()
        {
            var n = new Vector3[m_Vertices.Length];
            var tris = triangles;
            for (int i = 0; i + 2 < tris.Length; i += 3)
            {
                int a = tris[i], b = tris[i + 1], c = tris[i + 2];
                var face = RenderMath.Cross(RenderMath.Sub(m_Vertices[b], m_Vertices[a]), RenderMath.Sub(m_Vertices[c], m_Vertices[a]));
                n[a] = RenderMath.Add(n[a], face);
                n[b] = RenderMath.Add(n[b], face);
                n[c] = RenderMath.Add(n[c], face);
            }
            for (int i = 0; i < n.Length; i++)
                n[i] = RenderMath.Normalize(n[i]);
            normals = n;
        }
    }
}
