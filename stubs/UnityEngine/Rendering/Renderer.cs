// Stand-in for Unity's engine (UnityEngine.dll): a renderer's materials (with Unity's instancing on .material), switch and world bounds; it draws nothing.
namespace UnityEngine
{
    public partial class Renderer : Component
    {
        Material[] m_Materials = new Material[0];
        bool[] m_Owned = new bool[0];

        public bool enabled { get; set; } = true;

        public int sortingOrder { get; set; }

        public bool receiveShadows { get; set; } = true;

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { sharedMaterials = new[] { value }; }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set
            {
                m_Materials = value != null ? (Material[])value.Clone() : new Material[0];
                m_Owned = new bool[m_Materials.Length];
            }
        }

        // Reading .material copies the shared material once, so this renderer owns its copy.
        public Material material
        {
            get { return m_Materials.Length > 0 ? Own(0) : null; }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < m_Materials.Length; i++)
                    Own(i);
                return (Material[])m_Materials.Clone();
            }
            set { sharedMaterials = value; }
        }

        Material Own(int i)
        {
            if (!m_Owned[i] && m_Materials[i] != null)
            {
                var copy = new Material(m_Materials[i]);
                copy.name = m_Materials[i].name + " (Instance)";
                m_Materials[i] = copy;
                m_Owned[i] = true;
            }
            return m_Materials[i];
        }

        internal virtual Mesh BoundsMesh
        {
            get
            {
                var filter = GetComponent<MeshFilter>();
                return filter != null ? filter.sharedMesh : null;
            }
        }

        // The mesh's bounds carried to world space (the box around its eight moved corners).
        public Bounds bounds
        {
            get
            {
                var mesh = BoundsMesh;
                if (mesh == null)
                    return new Bounds(transform.position, new Vector3(0, 0, 0));
                return WorldBounds(transform, mesh.bounds.center, mesh.bounds.size);
            }
        }

        internal static Bounds WorldBounds(Transform t, Vector3 center, Vector3 size)
        {
            Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            Vector3 max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
            for (int i = 0; i < 8; i++)
            {
                var corner = new Vector3(center.x + size.x * ((i & 1) - 0.5f), center.y + size.y * (((i >> 1) & 1) - 0.5f), center.z + size.z * (((i >> 2) & 1) - 0.5f));
                var w = RenderMath.ToWorld(t, corner);
                min = new Vector3(System.Math.Min(min.x, w.x), System.Math.Min(min.y, w.y), System.Math.Min(min.z, w.z));
                max = new Vector3(System.Math.Max(max.x, w.x), System.Math.Max(max.y, w.y), System.Math.Max(max.z, w.z));
            }
            return new Bounds(RenderMath.Scale(RenderMath.Add(min, max), 0.5f), RenderMath.Sub(max, min));
        }
    }
}
