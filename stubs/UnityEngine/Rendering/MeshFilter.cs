// Stand-in for Unity's engine (UnityEngine.dll): the mesh a renderer shows; reading .mesh copies the shared mesh once, as Unity does.
namespace UnityEngine
{
    public partial class MeshFilter : Component
    {
        Mesh m_Mesh;
        bool m_Owned;

        public Mesh sharedMesh
        {
            get { return m_Mesh; }
            set { m_Mesh = value; m_Owned = false; }
        }

        public Mesh mesh
        {
            get
            {
                if (m_Mesh == null)
                {
                    m_Mesh = new Mesh();
                    m_Owned = true;
                }
                else if (!m_Owned)
                {
                    m_Mesh = m_Mesh.Copy();
                    m_Owned = true;
                }
                return m_Mesh;
            }
            set { m_Mesh = value; m_Owned = true; }
        }
    }
}
