// Stand-in for Unity's engine (UnityEngine.dll): RaycastResult, one hit of an event raycast
namespace UnityEngine.EventSystems
{
    public partial struct RaycastResult
    {
        private GameObject m_GameObject;

        public GameObject gameObject
        {
            get { return m_GameObject; }
            set { m_GameObject = value; }
        }

        public BaseRaycaster module;
        public float distance;
        public float index;
        public int depth;
        public int sortingOrder;
        public Vector3 worldPosition;
        public Vector2 screenPosition;

        public bool isValid { get { return module != null && gameObject != null; } }

        public void Clear()
        {
            this = new RaycastResult();
        }
    }
}
