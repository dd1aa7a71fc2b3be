// Stand-in for Unity's engine (UnityEngine.dll): the base of every engine object; identity, destroyed-is-null, Instantiate and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public partial class Object
    {
        private static int s_NextId;

        [NonSerialized] private int m_InstanceID;
        [NonSerialized] internal bool m_Destroyed;
        [NonSerialized] private string m_Name = "";

        public Object()
        {
            m_InstanceID = ++s_NextId;
        }

        public virtual string name { get { return m_Name; } set { m_Name = value ?? ""; } }

        public HideFlags hideFlags { get; set; }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public override bool Equals(object other) { return other is Object && this == (Object)other || other == null && this == null; }

        public override int GetHashCode() { return m_InstanceID; }

        private static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }

        public static bool operator ==(Object x, Object y)
        {
            if (IsNull(x) || IsNull(y))
                return IsNull(x) && IsNull(y);
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }

        public static implicit operator bool(Object exists) { return !IsNull(exists); }

        // Destroy takes effect at the end of the frame (after t seconds when given), as in Unity.
        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (!IsNull(obj))
                EngineLoop.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!IsNull(obj))
                obj.DestroyNow();
        }

        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { DestroyImmediate(obj); }

        internal virtual void DestroyNow() { m_Destroyed = true; }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
            if (go != null)
                go.transform.root.gameObject.m_DontDestroy = true;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }

        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }

        // Live objects only: components and game objects of active game objects, and live scriptable objects.
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in GameObject.s_All.ToArray())
            {
                if (!go.activeInHierarchy)
                    continue;
                if (type.IsInstanceOfType(go))
                    found.Add(go);
                foreach (Component c in go.m_Components)
                    if (type.IsInstanceOfType(c))
                        found.Add(c);
            }
            foreach (ScriptableObject so in ScriptableObject.s_All)
                if (type.IsInstanceOfType(so))
                    found.Add(so);
            Array typed = Array.CreateInstance(type, found.Count);
            ((ICollection)found).CopyTo(typed, 0);
            return (Object[])typed;
        }

        public static Object Instantiate(Object original) { return Instantiate(original, null, false); }

        public static Object Instantiate(Object original, Transform parent) { return Instantiate(original, parent, false); }

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            return Clone(original, parent, instantiateInWorldSpace, null, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Clone(original, null, true, position, rotation);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            return Clone(original, parent, true, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Instantiate((Object)original, parent, worldPositionStays);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation, parent);
        }

        #region cloning

        private static Object Clone(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if (IsNull(original))
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
            Dictionary<object, object> map = new Dictionary<object, object>();
            if (source == null)
            {
                Object copy = (Object)NewInstance(original.GetType());
                copy.m_InstanceID = ++s_NextId;
                map[original] = copy;
                CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                ScriptableObject so = copy as ScriptableObject;
                if (so != null)
                    so.Register();
                return copy;
            }
            GameObject root = CloneTree(source, map);
            foreach (KeyValuePair<object, object> pair in map.ToArray())
                if (pair.Key is Component)
                    CopyFields(pair.Key, pair.Value, map);
            root.name = source.name + "(Clone)";
            if (parent != null)
            {
                if (worldStays && !position.HasValue)
                {
                    Vector3 p = source.transform.position;
                    Quaternion r = source.transform.rotation;
                    root.transform.SetParent(parent, false);
                    root.transform.position = p;
                    root.transform.rotation = r;
                }
                else
                    root.transform.SetParent(parent, false);
            }
            if (position.HasValue)
            {
                root.transform.position = position.Value;
                root.transform.rotation = rotation.Value;
            }
            if (AssetView.IsTemplate(source)) root.m_ActiveSelf = true;
            root.RefreshActive();
            return (Object)map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            copy.m_ActiveSelf = source.m_ActiveSelf;
            copy.m_Active = false;
            copy.tag = source.tag;
            copy.layer = source.layer;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.m_Components)
                if (!(c is Transform))
                    map[c] = copy.AddComponentQuiet(c.GetType());
            foreach (Transform child in source.transform.m_Children)
            {
                GameObject childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.m_Parent = copy.transform;
                copy.transform.m_Children.Add(childCopy.transform);
            }
            return copy;
        }

        // Copies what Unity serializes: engine fields, and public or [SerializeField] fields of script types;
        // references into the cloned hierarchy are remapped to the clones.
        private static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly && !engine)
                        continue;
                    if (!engine && !f.IsPublic && !f.IsDefined(typeof(SerializeField), true))
                        continue;
                    object value;
                    if (CopyValue(f.GetValue(from), f.FieldType, engine, map, out value))
                        f.SetValue(to, value);
                }
            }
        }

        private static bool CopyValue(object v, Type declared, bool engine, Dictionary<object, object> map, out object result)
        {
            result = v;
            if (typeof(Delegate).IsAssignableFrom(declared) || !engine && (declared.IsInterface || declared.IsAbstract && !typeof(Object).IsAssignableFrom(declared)))
                return false;
            if (v == null || v is string || declared.IsValueType || v.GetType().IsValueType)
                return true;
            Object o = v as Object;
            if (!ReferenceEquals(o, null))
            {
                object mapped;
                if (map.TryGetValue(o, out mapped))
                    result = mapped;
                return true;
            }
            Type type = v.GetType();
            object done;
            if (map.TryGetValue(v, out done))
            {
                result = done;
                return true;
            }
            if (type.IsArray)
            {
                Array src = (Array)v;
                Type et = type.GetElementType();
                Array dst = Array.CreateInstance(et, src.Length);
                for (int i = 0; i < src.Length; i++)
                {
                    object e;
                    if (CopyValue(src.GetValue(i), et, engine, map, out e))
                        dst.SetValue(e, i);
                }
                result = dst;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList dst = (IList)Activator.CreateInstance(type);
                Type et = type.GetGenericArguments()[0];
                foreach (object item in (IList)v)
                {
                    object e;
                    if (CopyValue(item, et, engine, map, out e))
                        dst.Add(e);
                }
                result = dst;
                return true;
            }
            // Engine classes are copied; a script's [Serializable] classes too; anything else an engine
            // field holds is shared, and a script's field keeps what its constructor made.
            bool copied = !type.IsGenericType && (type.Assembly == typeof(Object).Assembly
                || type.IsSerializable && !engine && !(type.Namespace ?? "").StartsWith("System"));
            if (!copied)
                return engine;
            result = NewInstance(type);
            map[v] = result;
            CopyFields(v, result, map);
            return true;
        }

        private static object NewInstance(Type type)
        {
            return type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true) : System.Runtime.Serialization.FormatterServices.GetUninitializedObject(type);
        }

        #endregion
    }
}
