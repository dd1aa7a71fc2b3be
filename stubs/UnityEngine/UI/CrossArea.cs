// Stand-in for Unity's engine (UnityEngine.dll): members of other areas' types that the UI area's code calls, declared as Unity declares them.
// Their owning areas provide the working members; the bodies here only let this area build alone.
using System;

namespace UnityEngine
{
    public partial class Object
    {
        public string name { get; set; }

        public static void Destroy(Object obj) { throw new NotImplementedException(); }

        public static Object Instantiate(Object original) { throw new NotImplementedException(); }

        public static T Instantiate<T>(T original) where T : Object { throw new NotImplementedException(); }
    }

    public partial class Component
    {
        public GameObject gameObject { get { throw new NotImplementedException(); } }

        public Transform transform { get { throw new NotImplementedException(); } }

        public T GetComponent<T>() { throw new NotImplementedException(); }

        public T GetComponentInChildren<T>() { throw new NotImplementedException(); }

        public T[] GetComponentsInChildren<T>() { throw new NotImplementedException(); }

        public T GetComponentInParent<T>() { throw new NotImplementedException(); }

        public T[] GetComponentsInParent<T>(bool includeInactive = false) { throw new NotImplementedException(); }
    }

    public partial class Behaviour
    {
        public bool enabled { get; set; }

        public bool isActiveAndEnabled { get { throw new NotImplementedException(); } }
    }

    public partial class GameObject
    {
        public GameObject(string name) { throw new NotImplementedException(); }

        public Transform transform { get { throw new NotImplementedException(); } }

        public bool activeInHierarchy { get { throw new NotImplementedException(); } }

        public void SetActive(bool value) { throw new NotImplementedException(); }

        public T AddComponent<T>() where T : Component { throw new NotImplementedException(); }

        public T GetComponent<T>() { throw new NotImplementedException(); }

        public T[] GetComponents<T>() { throw new NotImplementedException(); }

        public T GetComponentInChildren<T>() { throw new NotImplementedException(); }
    }

    public partial class Transform
    {
        public Vector3 position { get; set; }

        public Quaternion rotation { get; set; }

        public Vector3 localPosition { get; set; }

        public Transform parent { get { throw new NotImplementedException(); } }

        public int childCount { get { throw new NotImplementedException(); } }

        public Transform GetChild(int index) { throw new NotImplementedException(); }

        public Transform Find(string n) { throw new NotImplementedException(); }

        public void SetParent(Transform parent, bool worldPositionStays) { throw new NotImplementedException(); }

        public Vector3 InverseTransformPoint(Vector3 position) { throw new NotImplementedException(); }
    }

    public partial class RectTransform
    {
        public Rect rect { get { throw new NotImplementedException(); } }

        public Vector2 anchorMin { get; set; }

        public Vector2 anchorMax { get; set; }

        public Vector2 sizeDelta { get; set; }

        public Vector2 pivot { get; set; }

        public void GetWorldCorners(Vector3[] fourCornersArray) { throw new NotImplementedException(); }
    }

    public partial class RequireComponent
    {
        public RequireComponent(Type requiredComponent) { }
    }

    public static partial class Time
    {
        public static float realtimeSinceStartup { get { throw new NotImplementedException(); } }
    }

    public partial struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static Vector2 zero { get { return new Vector2(0f, 0f); } }

        public static Vector2 one { get { return new Vector2(1f, 1f); } }

        public float sqrMagnitude { get { return x * x + y * y; } }

        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }

        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }

        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }
    }

    public partial struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }

        public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }

        public static Vector3 back { get { return new Vector3(0f, 0f, -1f); } }

        public static float Dot(Vector3 lhs, Vector3 rhs) { return lhs.x * rhs.x + lhs.y * rhs.y + lhs.z * rhs.z; }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }

        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }

        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
    }

    public partial struct Quaternion
    {
        public static Vector3 operator *(Quaternion rotation, Vector3 point) { throw new NotImplementedException(); }
    }

    public partial struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }

        public static Color clear { get { return new Color(0f, 0f, 0f, 0f); } }
    }

    public partial struct Rect
    {
        public Rect(float x, float y, float width, float height) : this() { xMin = x; yMin = y; this.width = width; this.height = height; }

        public float width { get; set; }

        public float height { get; set; }

        public float xMin { get; set; }

        public float yMin { get; set; }

        public float xMax { get { return xMin + width; } }

        public float yMax { get { return yMin + height; } }
    }

    public partial struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction) : this() { this.origin = origin; this.direction = direction; }

        public Vector3 origin { get; set; }

        public Vector3 direction { get; set; }
    }

    public static partial class Mathf
    {
        public static float Min(float a, float b) { return a < b ? a : b; }

        public static int Min(int a, int b) { return a < b ? a : b; }

        public static float Max(float a, float b) { return a > b ? a : b; }

        public static int Max(int a, int b) { return a > b ? a : b; }

        public static float Round(float f) { return (float)Math.Round(f); }

        public static int FloorToInt(float f) { return (int)Math.Floor(f); }

        public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }

        public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }

        public static int Clamp(int value, int min, int max) { return value < min ? min : value > max ? max : value; }

        public static float Clamp01(float value) { return Clamp(value, 0f, 1f); }
    }

    public partial class Camera
    {
        public Ray ScreenPointToRay(Vector3 pos) { throw new NotImplementedException(); }

        public Vector3 WorldToScreenPoint(Vector3 position) { throw new NotImplementedException(); }
    }

    public partial class Material
    {
        public Material(Shader shader) { throw new NotImplementedException(); }
    }

    public partial class Shader
    {
        public static Shader Find(string name) { throw new NotImplementedException(); }
    }

    public partial class Sprite
    {
        public Rect rect { get { throw new NotImplementedException(); } }

        public Texture2D texture { get { throw new NotImplementedException(); } }
    }

    public partial class Texture
    {
        public virtual int width { get { throw new NotImplementedException(); } }

        public virtual int height { get { throw new NotImplementedException(); } }
    }

    public partial struct TextGenerationSettings
    {
        public Font font;
        public int fontSize;
        public float lineSpacing;
        public float scaleFactor;
        public FontStyle fontStyle;
        public Vector2 generationExtents;
    }

    public static partial class Debug
    {
        public static void LogError(object message) { Console.Error.WriteLine(message); }

        public static void LogException(Exception exception) { Console.Error.WriteLine(exception); }
    }

    public static partial class Screen
    {
        public static int width { get { throw new NotImplementedException(); } }

        public static int height { get { throw new NotImplementedException(); } }
    }

    public static partial class Input
    {
        public static Vector3 mousePosition { get { throw new NotImplementedException(); } }

        public static Vector2 mouseScrollDelta { get { throw new NotImplementedException(); } }

        public static int touchCount { get { throw new NotImplementedException(); } }

        public static Touch GetTouch(int index) { throw new NotImplementedException(); }

        public static bool GetMouseButton(int button) { throw new NotImplementedException(); }

        public static bool GetMouseButtonDown(int button) { throw new NotImplementedException(); }

        public static bool GetMouseButtonUp(int button) { throw new NotImplementedException(); }
    }
}
