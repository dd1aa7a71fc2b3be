// Stand-in for Unity's engine (UnityEngine.dll): a game object, its components, activation and lookups.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed partial class GameObject : Object
    {
        internal static readonly List<GameObject> s_All = new List<GameObject>();

        [NonSerialized] internal readonly List<Component> m_Components = new List<Component>();
        [NonSerialized] internal bool m_ActiveSelf = true;
        [NonSerialized] internal bool m_Active = true;
        [NonSerialized] internal bool m_DontDestroy;
        [NonSerialized] internal bool m_Destroying;
        [NonSerialized] internal int m_Scene = SceneManager.ActiveHandle;
        private string m_Tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, new Type[0]) { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Type transformType = components.FirstOrDefault(t => typeof(Transform).IsAssignableFrom(t)) ?? typeof(Transform);
            AddComponentQuiet(transformType);
            s_All.Add(this);
            foreach (Type t in components)
                if (!typeof(Transform).IsAssignableFrom(t))
                    AddComponent(t);
        }

        public Transform transform { get { return (Transform)m_Components[0]; } }

        public GameObject gameObject { get { return this; } }

        public string tag { get { return m_Tag; } set { m_Tag = value; } }

        public int layer { get; set; }

        public bool isStatic { get; set; }

        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy
        {
            get { return m_ActiveSelf && !m_Destroyed && (transform.m_Parent == null || transform.m_Parent.gameObject.activeInHierarchy); }
        }

        public bool CompareTag(string tag) { return m_Tag == tag; }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value)
                return;
            m_ActiveSelf = value;
            RefreshActive();
        }

        // Brings the components of this subtree in line with activeInHierarchy: Awake/OnEnable on
        // activation, OnDisable (and the end of coroutines) on deactivation.
        internal void RefreshActive()
        {
            bool now = activeInHierarchy;
            if (now != m_Active)
            {
                m_Active = now;
                foreach (Component c in m_Components.ToArray())
                {
                    Behaviour b = c as Behaviour;
                    if (b != null && !b.m_Destroyed)
                        b.OnActiveChanged(now);
                }
            }
            foreach (Transform child in transform.m_Children.ToArray())
                child.gameObject.RefreshActive();
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type t in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (t != null && GetComponent(t) == null)
                        AddComponent(t);
            if (componentType.IsDefined(typeof(DisallowMultipleComponent), true) && GetComponent(componentType) != null)
                return null;
            Component c = AddComponentQuiet(componentType);
            Behaviour b = c as Behaviour;
            if (b != null && m_Active)
                b.OnActiveChanged(true);
            return c;
        }

        // Adds a component without running its lifecycle; a RectTransform replaces the plain Transform.
        internal Component AddComponentQuiet(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType) && m_Components.Count > 0)
            {
                if (transform.GetType() == componentType)
                    return transform;
                return transform.ReplaceWith((Transform)Create(componentType));
            }
            Component c = Create(componentType);
            m_Components.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
                EngineLoop.s_Behaviours.Add(mb);
            return c;
        }

        private Component Create(Type componentType)
        {
            Component.s_Owner = this;
            try
            {
                Component c = (Component)Activator.CreateInstance(componentType, true);
                c.m_GameObject = this;
                return c;
            }
            catch (System.Reflection.TargetInvocationException e)
            {
                throw e.InnerException;
            }
            finally
            {
                Component.s_Owner = null;
            }
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (type.IsInstanceOfType(c) && !c.m_Destroyed)
                    return c;
            return null;
        }

        public T[] GetComponents<T>() { return m_Components.Where(c => !c.m_Destroyed).OfType<T>().ToArray(); }

        // Calls the parameterless method of that name on every script of the object, private ones too.
        public void SendMessage(string methodName, SendMessageOptions options)
        {
            bool received = false;
            foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>())
                if (MonoBehaviour.FindMethod(mb.GetType(), methodName) != null)
                {
                    received = true;
                    mb.Call(methodName);
                }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            results.AddRange(GetComponents<T>());
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            CollectInChildren(found, includeInactive);
            return found.ToArray();
        }

        private void CollectInChildren<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
                return;
            found.AddRange(GetComponents<T>());
            foreach (Transform child in transform.m_Children)
                child.gameObject.CollectInChildren(found, includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.m_Parent)
            {
                if (!t.gameObject.activeInHierarchy)
                    continue;
                T c = t.gameObject.GetComponent<T>();
                if (c != null)
                    return c;
            }
            return default(T);
        }

        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            for (Transform t = transform; t != null; t = t.m_Parent)
                if (includeInactive || t.gameObject.activeInHierarchy)
                    found.AddRange(t.gameObject.GetComponents<T>());
            return found.ToArray();
        }

        // By name among active objects, or by path from an active root when the name holds '/'.
        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                foreach (GameObject go in s_All.ToArray())
                    if (go.transform.m_Parent == null && go.activeInHierarchy && slash > 0 && go.name == path.Substring(0, slash))
                    {
                        Transform t = go.transform.Find(path.Substring(slash + 1));
                        if (t != null && t.gameObject.activeInHierarchy)
                            return t.gameObject;
                    }
                return s_All.FirstOrDefault(go => go.transform.m_Parent == null && go.activeInHierarchy && go.name == path);
            }
            return s_All.FirstOrDefault(go => go.activeInHierarchy && go.name == name);
        }

        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return s_All.FirstOrDefault(go => go.activeInHierarchy && go.m_Tag == tag);
        }

        // Primitives are holders: a named object with a mesh filter and renderer, nothing drawn.
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            return new GameObject(type.ToString(), typeof(MeshFilter), typeof(MeshRenderer));
        }

        internal override void DestroyNow()
        {
            m_Destroying = true;
            foreach (Component c in m_Components.ToArray().Reverse())
                c.DestroyNow();
            foreach (Transform child in transform.m_Children.ToArray())
                child.gameObject.DestroyNow();
            transform.SetParentRaw(null);
            s_All.Remove(this);
            transform.m_Destroyed = true;
            base.DestroyNow();
        }
    }
}
