// Stand-in for Unity's engine (UnityEngine.dll): a component attached to a game object.
using System;

namespace UnityEngine
{
    public partial class Component : Object
    {
        [ThreadStatic] internal static GameObject s_Owner;

        [NonSerialized] internal GameObject m_GameObject;

        public Component()
        {
            m_GameObject = s_Owner;
        }

        public GameObject gameObject { get { return m_GameObject; } }

        public Transform transform { get { return m_GameObject.transform; } }

        public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }

        public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }

        public bool CompareTag(string tag) { return m_GameObject.CompareTag(tag); }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }

        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }

        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }

        public T GetComponentInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }

        public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }

        public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }

        public T[] GetComponentsInParent<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInParent<T>(includeInactive); }

        internal override void DestroyNow()
        {
            if (this is Transform && !m_GameObject.m_Destroying)
            {
                Debug.LogError("Can't destroy Transform component of '" + name + "'.");
                return;
            }
            Behaviour b = this as Behaviour;
            if (b != null && m_GameObject.m_Active)
                b.OnActiveChanged(false);
            MonoBehaviour mb = this as MonoBehaviour;
            if (mb != null)
            {
                if (mb.m_Awoken)
                    mb.Call("OnDestroy");
                EngineLoop.s_Behaviours.Remove(mb);
            }
            if (!(this is Transform))
                m_GameObject.m_Components.Remove(this);
            base.DestroyNow();
        }
    }
}
