// Stand-in for Unity's engine (UnityEngine.dll): members of other areas' types that the rendering, asset and
// physics stand-ins need to build, declared as Unity defines them (the lead reconciles them at merge).
using System;

namespace UnityEngine
{
    public partial struct Vector2
    {
        public float x;
        public float y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public partial struct Vector3
    {
        public float x;
        public float y;
        public float z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    }

    public partial struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;
    }

    public partial struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public partial struct Color32
    {
        public byte r;
        public byte g;
        public byte b;
        public byte a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public partial struct Rect
    {
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public float x { get; set; }
        public float y { get; set; }
        public float width { get; set; }
        public float height { get; set; }
    }

    public partial struct Bounds
    {
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
        public Vector3 center { get; set; }
        public Vector3 size { get; set; }
    }

    public partial struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = RenderMath.Normalize(direction); }
        public Vector3 origin { get; set; }
        public Vector3 direction { get; set; }
    }

    public partial struct RaycastHit
    {
        public float distance { get; set; }
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public partial struct Matrix4x4
    {
        public float m00, m10, m20, m30, m01, m11, m21, m31, m02, m12, m22, m32, m03, m13, m23, m33;
    }

    public partial class Object
    {
        public string name { get; set; }
    }

    public partial class Component
    {
        public GameObject gameObject { get { throw new NotImplementedException(); } }
        public Transform transform { get { throw new NotImplementedException(); } }
        public T GetComponent<T>() { throw new NotImplementedException(); }
    }

    public partial class Behaviour
    {
        public bool enabled { get; set; }
    }

    public partial class GameObject
    {
        public GameObject(string name) { throw new NotImplementedException(); }
        public Transform transform { get { throw new NotImplementedException(); } }
        public string tag { get; set; }
        public bool activeInHierarchy { get { throw new NotImplementedException(); } }
        public void SetActive(bool value) { throw new NotImplementedException(); }
        public Component AddComponent(Type componentType) { throw new NotImplementedException(); }
        public Component GetComponent(Type type) { throw new NotImplementedException(); }
    }

    public partial class Transform
    {
        public Vector3 position { get; set; }
        public Quaternion rotation { get; set; }
        public Vector3 lossyScale { get { throw new NotImplementedException(); } }
        public void SetParent(Transform parent, bool worldPositionStays) { throw new NotImplementedException(); }
        public Transform Find(string n) { throw new NotImplementedException(); }
    }

    public partial class AsyncOperation
    {
        public bool isDone { get; private set; }
        public float progress { get; private set; }
        internal void SetDone() { isDone = true; progress = 1f; }
    }

    public static partial class Debug
    {
        public static void LogError(object message) { Console.Error.WriteLine(message); }
    }

    public static partial class Screen
    {
        public static int width { get { throw new NotImplementedException(); } }
        public static int height { get { throw new NotImplementedException(); } }
    }
}
