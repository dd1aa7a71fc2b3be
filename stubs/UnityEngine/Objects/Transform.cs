// Stand-in for Unity's engine (UnityEngine.dll): position, rotation and scale, composed through the hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Transform : Component, IEnumerable
    {
        internal Vector3 m_LocalPosition;
        internal Quaternion m_LocalRotation = new Quaternion(0f, 0f, 0f, 1f);
        internal Vector3 m_LocalScale = new Vector3(1f, 1f, 1f);
        [NonSerialized] internal Transform m_Parent;
        [NonSerialized] internal readonly List<Transform> m_Children = new List<Transform>();

        public bool hasChanged { get; set; }

        internal virtual Vector3 LocalPos { get { return m_LocalPosition; } set { m_LocalPosition = value; } }

        public Vector3 localPosition { get { return LocalPos; } set { LocalPos = value; hasChanged = true; } }

        public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; hasChanged = true; } }

        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; hasChanged = true; } }

        public Vector3 localEulerAngles { get { return ToEuler(m_LocalRotation); } set { localRotation = Euler(value); } }

        public Vector3 position
        {
            get { return TransformPoint(new Vector3()); }
            set { localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_Parent == null ? m_LocalRotation : Mul(m_Parent.rotation, m_LocalRotation); }
            set { localRotation = m_Parent == null ? value : Mul(Inverse(m_Parent.rotation), value); }
        }

        public Vector3 eulerAngles { get { return ToEuler(rotation); } set { rotation = Euler(value); } }

        public Vector3 lossyScale
        {
            get
            {
                Vector3 s = m_LocalScale;
                return m_Parent == null ? s : Scale(m_Parent.lossyScale, s);
            }
        }

        public Vector3 right { get { return Rotate(rotation, new Vector3(1f, 0f, 0f)); } set { rotation = FromTo(new Vector3(1f, 0f, 0f), value); } }

        public Vector3 up { get { return Rotate(rotation, new Vector3(0f, 1f, 0f)); } }

        public Vector3 forward { get { return Rotate(rotation, new Vector3(0f, 0f, 1f)); } set { rotation = LookRotation(value, new Vector3(0f, 1f, 0f)); } }

        public Matrix4x4 worldToLocalMatrix
        {
            get
            {
                return Columns(InverseTransformVector(new Vector3(1f, 0f, 0f)), InverseTransformVector(new Vector3(0f, 1f, 0f)),
                    InverseTransformVector(new Vector3(0f, 0f, 1f)), InverseTransformPoint(new Vector3()));
            }
        }

        public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }

        public Transform root { get { return m_Parent == null ? this : m_Parent.root; } }

        public int childCount { get { return m_Children.Count; } }

        public Transform GetChild(int index) { return m_Children[index]; }

        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < m_Children.Count; i++)
                yield return m_Children[i];
        }

        // By name among the children, or by a path of names separated by '/'; inactive children count.
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                t = t.m_Children.Find(c => c.name == part);
                if (t == null)
                    return null;
            }
            return t;
        }

        public bool IsChildOf(Transform parent)
        {
            for (Transform t = this; t != null; t = t.m_Parent)
                if (t == parent)
                    return true;
            return false;
        }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent != null && parent.IsChildOf(this))
            {
                Debug.LogError("Cannot set the parent of '" + name + "' to one of its children.");
                return;
            }
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            RectTransform rt = this as RectTransform;
            Vector2 size = rt != null ? rt.rect.size : Vector2.zero;
            SetParentRaw(parent);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                localScale = parent == null ? scale : Divide(scale, parent.lossyScale);
            }
            hasChanged = true;
            gameObject.RefreshActive();
            // A rect its new parent sizes otherwise tells its scripts, as Unity does.
            if (rt != null && rt.rect.size != size && gameObject.activeInHierarchy)
                foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>())
                    if (mb.enabled)
                        mb.Call("OnRectTransformDimensionsChange");
        }

        internal void SetParentRaw(Transform p)
        {
            if (m_Parent != null)
                m_Parent.m_Children.Remove(this);
            m_Parent = p;
            if (p != null)
                p.m_Children.Add(this);
        }

        // AddComponent<RectTransform> on a plain object: the new transform takes the old one's place.
        internal Transform ReplaceWith(Transform t)
        {
            t.m_LocalRotation = m_LocalRotation;
            t.m_LocalScale = m_LocalScale;
            t.m_Parent = m_Parent;
            if (m_Parent != null)
                m_Parent.m_Children[m_Parent.m_Children.IndexOf(this)] = t;
            t.LocalPos = m_LocalPosition;
            t.m_Children.AddRange(m_Children);
            foreach (Transform c in m_Children)
                c.m_Parent = t;
            gameObject.m_Components[0] = t;
            m_Destroyed = true;
            return t;
        }

        public int GetSiblingIndex() { return m_Parent == null ? 0 : m_Parent.m_Children.IndexOf(this); }

        public void SetSiblingIndex(int index)
        {
            if (m_Parent == null)
                return;
            List<Transform> list = m_Parent.m_Children;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }

        public void SetAsFirstSibling() { SetSiblingIndex(0); }

        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        public Vector3 TransformPoint(Vector3 position)
        {
            Vector3 p = Add(LocalPos, Rotate(m_LocalRotation, Scale(m_LocalScale, position)));
            return m_Parent == null ? p : m_Parent.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            Vector3 p = m_Parent == null ? position : m_Parent.InverseTransformPoint(position);
            return Divide(Rotate(Inverse(m_LocalRotation), Sub(p, LocalPos)), m_LocalScale);
        }

        public Vector3 TransformDirection(Vector3 direction) { return Rotate(rotation, direction); }

        public Vector3 InverseTransformDirection(Vector3 direction) { return Rotate(Inverse(rotation), direction); }

        public Vector3 TransformVector(Vector3 vector) { return Sub(TransformPoint(vector), TransformPoint(new Vector3())); }

        public Vector3 InverseTransformVector(Vector3 vector) { return Sub(InverseTransformPoint(vector), InverseTransformPoint(new Vector3())); }

        public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }

        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            Quaternion q = Euler(eulers);
            if (relativeTo == Space.Self)
                localRotation = Mul(m_LocalRotation, q);
            else
                rotation = Mul(q, rotation);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle) { Rotate(new Vector3(xAngle, yAngle, zAngle), Space.Self); }

        public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }

        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            Quaternion q = AngleAxis(angle, axis);
            if (relativeTo == Space.Self)
                localRotation = Mul(m_LocalRotation, q);
            else
                rotation = Mul(q, rotation);
        }

        public void LookAt(Transform target) { LookAt(target.position); }

        public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, new Vector3(0f, 1f, 0f)); }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 d = Sub(worldPosition, position);
            if (Dot(d, d) > 1e-10f)
                rotation = LookRotation(d, worldUp);
        }

        #region math on the raw fields

        internal static Vector3 Add(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }

        internal static Vector3 Sub(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }

        internal static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }

        private static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

        internal static Vector3 Divide(Vector3 a, Vector3 b) { return new Vector3(Div(a.x, b.x), Div(a.y, b.y), Div(a.z, b.z)); }

        private static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }

        private static Vector3 Cross(Vector3 a, Vector3 b) { return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }

        private static Vector3 Normalize(Vector3 a)
        {
            float m = (float)Math.Sqrt(Dot(a, a));
            return m < 1e-5f ? new Vector3() : new Vector3(a.x / m, a.y / m, a.z / m);
        }

        internal static Quaternion Mul(Quaternion a, Quaternion b)
        {
            return new Quaternion(a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y, a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
                a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x, a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        internal static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

        internal static Vector3 Rotate(Quaternion q, Vector3 v)
        {
            Vector3 u = new Vector3(q.x, q.y, q.z);
            Vector3 t = Cross(u, v);
            t = new Vector3(2f * t.x, 2f * t.y, 2f * t.z);
            Vector3 c = Cross(u, t);
            return new Vector3(v.x + q.w * t.x + c.x, v.y + q.w * t.y + c.y, v.z + q.w * t.z + c.z);
        }

        internal static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            Vector3 n = Normalize(axis);
            double h = angle * Math.PI / 360.0;
            float s = (float)Math.Sin(h);
            return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(h));
        }

        // Unity's order: z first, then x, then y.
        internal static Quaternion Euler(Vector3 e)
        {
            return Mul(Mul(AngleAxis(e.y, new Vector3(0f, 1f, 0f)), AngleAxis(e.x, new Vector3(1f, 0f, 0f))), AngleAxis(e.z, new Vector3(0f, 0f, 1f)));
        }

        internal static Vector3 ToEuler(Quaternion q)
        {
            double m12 = 2.0 * (q.y * q.z - q.w * q.x), x, y, z;
            if (Math.Abs(m12) < 0.999999)
            {
                x = Math.Asin(-m12);
                y = Math.Atan2(2.0 * (q.x * q.z + q.w * q.y), 1.0 - 2.0 * (q.x * q.x + q.y * q.y));
                z = Math.Atan2(2.0 * (q.x * q.y + q.w * q.z), 1.0 - 2.0 * (q.x * q.x + q.z * q.z));
            }
            else
            {
                x = m12 < 0 ? Math.PI / 2 : -Math.PI / 2;
                y = Math.Atan2(-2.0 * (q.x * q.z - q.w * q.y), 1.0 - 2.0 * (q.y * q.y + q.z * q.z));
                z = 0;
            }
            return new Vector3(Degrees(x), Degrees(y), Degrees(z));
        }

        private static float Degrees(double rad)
        {
            double d = rad * 180.0 / Math.PI % 360.0;
            return (float)(d < 0 ? d + 360.0 : d);
        }

        internal static Quaternion LookRotation(Vector3 forward, Vector3 up)
        {
            Vector3 f = Normalize(forward), r = Normalize(Cross(up, f));
            if (Dot(r, r) == 0f)
                return FromTo(new Vector3(0f, 0f, 1f), f);
            Vector3 u = Cross(f, r);
            float trace = r.x + u.y + f.z;
            if (trace > 0f)
            {
                float s = (float)Math.Sqrt(trace + 1f) * 2f;
                return new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, s / 4f);
            }
            if (r.x > u.y && r.x > f.z)
            {
                float s = (float)Math.Sqrt(1f + r.x - u.y - f.z) * 2f;
                return new Quaternion(s / 4f, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s);
            }
            if (u.y > f.z)
            {
                float s = (float)Math.Sqrt(1f + u.y - r.x - f.z) * 2f;
                return new Quaternion((u.x + r.y) / s, s / 4f, (f.y + u.z) / s, (f.x - r.z) / s);
            }
            float s2 = (float)Math.Sqrt(1f + f.z - r.x - u.y) * 2f;
            return new Quaternion((f.x + r.z) / s2, (f.y + u.z) / s2, s2 / 4f, (r.y - u.x) / s2);
        }

        internal static Quaternion FromTo(Vector3 from, Vector3 to)
        {
            Vector3 a = Normalize(from), b = Normalize(to), c = Cross(a, b);
            float d = Dot(a, b);
            if (d < -0.999999f)
            {
                Vector3 axis = Cross(new Vector3(1f, 0f, 0f), a);
                return AngleAxis(180f, Dot(axis, axis) < 1e-6f ? Cross(new Vector3(0f, 1f, 0f), a) : axis);
            }
            Quaternion q = new Quaternion(c.x, c.y, c.z, 1f + d);
            float m = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
        }

        private static Matrix4x4 Columns(Vector3 c0, Vector3 c1, Vector3 c2, Vector3 t)
        {
            Matrix4x4 m = new Matrix4x4();
            m.m00 = c0.x; m.m10 = c0.y; m.m20 = c0.z;
            m.m01 = c1.x; m.m11 = c1.y; m.m21 = c1.z;
            m.m02 = c2.x; m.m12 = c2.y; m.m22 = c2.z;
            m.m03 = t.x; m.m13 = t.y; m.m23 = t.z; m.m33 = 1f;
            return m;
        }

        #endregion
    }
}
