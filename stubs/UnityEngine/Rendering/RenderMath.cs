// Stand-in for Unity's engine (UnityEngine.dll): the little vector arithmetic the rendering and physics stand-ins share.
using System;

namespace UnityEngine
{
    internal static class RenderMath
    {
        public static Vector3 Add(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }

        public static Vector3 Sub(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }

        public static Vector3 Scale(Vector3 a, float s) { return new Vector3(a.x * s, a.y * s, a.z * s); }

        public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }

        public static Vector3 Cross(Vector3 a, Vector3 b)
        {
            return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        }

        public static Vector3 Normalize(Vector3 v)
        {
            float len = (float)Math.Sqrt(Dot(v, v));
            return len > 1e-5f ? Scale(v, 1f / len) : new Vector3(0, 0, 0);
        }

        // Rotates v by q (q * v).
        public static Vector3 Rotate(Quaternion q, Vector3 v)
        {
            var u = new Vector3(q.x, q.y, q.z);
            var t = Scale(Cross(u, v), 2f);
            return Add(Add(v, Scale(t, q.w)), Cross(u, t));
        }

        // Rotates v by the inverse of q.
        public static Vector3 InverseRotate(Quaternion q, Vector3 v)
        {
            var c = q;
            c.x = -q.x; c.y = -q.y; c.z = -q.z;
            return Rotate(c, v);
        }

        // A default struct quaternion is all zeros: treat it as the identity.
        public static Quaternion Rotation(Transform t)
        {
            var q = t.rotation;
            if (q.x == 0 && q.y == 0 && q.z == 0 && q.w == 0)
                q.w = 1;
            return q;
        }

        // Point in the transform's space (scaled, rotated, moved) to world space.
        public static Vector3 ToWorld(Transform t, Vector3 p)
        {
            var s = t.lossyScale;
            return Add(t.position, Rotate(Rotation(t), new Vector3(p.x * s.x, p.y * s.y, p.z * s.z)));
        }
    }
}
