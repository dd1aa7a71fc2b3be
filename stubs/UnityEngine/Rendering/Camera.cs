// Stand-in for Unity's engine (UnityEngine.dll): a camera with a real perspective or orthographic projection from its transform and the
// screen (or target texture) size; Render draws nothing and only clears the target texture.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Camera : Behaviour
    {
        static readonly List<Camera> cameras = new List<Camera>();
        float? m_Aspect;

        public Camera()
        {
            cameras.Add(this);
        }

        // The first enabled, active camera tagged "MainCamera".
        public static Camera main
        {
            get
            {
                cameras.RemoveAll(c => c == null);
                return cameras.Find(c => c.enabled && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera");
            }
        }

        public float depth { get; set; }

        public int cullingMask { get; set; } = -1;

        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;

        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);

        public bool orthographic { get; set; }

        public float orthographicSize { get; set; } = 5f;

        public float fieldOfView { get; set; } = 60f;

        public float nearClipPlane { get; set; } = 0.3f;

        public float farClipPlane { get; set; } = 1000f;

        public bool allowHDR { get; set; }

        public RenderTexture targetTexture { get; set; }

        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);

        public Rect pixelRect
        {
            get
            {
                float w = targetTexture != null ? targetTexture.width : Screen.width;
                float h = targetTexture != null ? targetTexture.height : Screen.height;
                return new Rect(rect.x * w, rect.y * h, rect.width * w, rect.height * h);
            }
            set
            {
                float w = targetTexture != null ? targetTexture.width : Screen.width;
                float h = targetTexture != null ? targetTexture.height : Screen.height;
                rect = new Rect(value.x / w, value.y / h, value.width / w, value.height / h);
            }
        }

        public int pixelWidth { get { return (int)pixelRect.width; } }

        public int pixelHeight { get { return (int)pixelRect.height; } }

        public float aspect
        {
            get { return m_Aspect ?? (pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f); }
            set { m_Aspect = value; }
        }

        public void Render()
        {
            if (targetTexture != null && (clearFlags == CameraClearFlags.SolidColor || clearFlags == CameraClearFlags.Skybox))
                targetTexture.Fill(backgroundColor);
        }

        float TanHalfFov { get { return (float)Math.Tan(fieldOfView * Math.PI / 360.0); } }

        // Half the view's height at depth z (along the camera's forward axis).
        float HalfHeight(float z) { return orthographic ? orthographicSize : z * TanHalfFov; }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var local = RenderMath.InverseRotate(RenderMath.Rotation(transform), RenderMath.Sub(position, transform.position));
            float hh = HalfHeight(local.z);
            return new Vector3(0.5f + local.x / (hh * aspect) * 0.5f, 0.5f + local.y / hh * 0.5f, local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float hh = HalfHeight(position.z);
            var local = new Vector3((position.x - 0.5f) * 2f * hh * aspect, (position.y - 0.5f) * 2f * hh, position.z);
            return RenderMath.Add(transform.position, RenderMath.Rotate(RenderMath.Rotation(transform), local));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var v = WorldToViewportPoint(position);
            var r = pixelRect;
            return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            var r = pixelRect;
            return new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(ScreenToViewportPoint(position));
        }

        // From the near plane through the screen point.
        public Ray ScreenPointToRay(Vector3 pos)
        {
            var v = ScreenToViewportPoint(pos);
            var origin = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
            var direction = orthographic ? RenderMath.Rotate(RenderMath.Rotation(transform), new Vector3(0, 0, 1)) : RenderMath.Sub(origin, transform.position);
            return new Ray(origin, direction);
        }

        // Camera space looks down -z, as in OpenGL.
        public Matrix4x4 worldToCameraMatrix
        {
            get
            {
                var q = RenderMath.Rotation(transform);
                Vector3 r = RenderMath.Rotate(q, new Vector3(1, 0, 0)), u = RenderMath.Rotate(q, new Vector3(0, 1, 0)), f = RenderMath.Rotate(q, new Vector3(0, 0, 1));
                var p = transform.position;
                return Rows(r.x, r.y, r.z, -RenderMath.Dot(r, p), u.x, u.y, u.z, -RenderMath.Dot(u, p), -f.x, -f.y, -f.z, RenderMath.Dot(f, p), 0, 0, 0, 1);
            }
        }

        public Matrix4x4 cameraToWorldMatrix
        {
            get
            {
                var q = RenderMath.Rotation(transform);
                Vector3 r = RenderMath.Rotate(q, new Vector3(1, 0, 0)), u = RenderMath.Rotate(q, new Vector3(0, 1, 0)), f = RenderMath.Rotate(q, new Vector3(0, 0, 1));
                var p = transform.position;
                return Rows(r.x, u.x, -f.x, p.x, r.y, u.y, -f.y, p.y, r.z, u.z, -f.z, p.z, 0, 0, 0, 1);
            }
        }

        public Matrix4x4 projectionMatrix
        {
            get
            {
                float n = nearClipPlane, fa = farClipPlane;
                if (orthographic)
                    return Rows(1f / (orthographicSize * aspect), 0, 0, 0, 0, 1f / orthographicSize, 0, 0, 0, 0, -2f / (fa - n), -(fa + n) / (fa - n), 0, 0, 0, 1);
                float c = 1f / TanHalfFov;
                return Rows(c / aspect, 0, 0, 0, 0, c, 0, 0, 0, 0, (fa + n) / (n - fa), 2f * fa * n / (n - fa), 0, 0, -1, 0);
            }
        }

        static Matrix4x4 Rows(float m00, float m01, float m02, float m03, float m10, float m11, float m12, float m13,
            float m20, float m21, float m22, float m23, float m30, float m31, float m32, float m33)
        {
            return new Matrix4x4
            {
                m00 = m00, m01 = m01, m02 = m02, m03 = m03, m10 = m10, m11 = m11, m12 = m12, m13 = m13,
                m20 = m20, m21 = m21, m22 = m22, m23 = m23, m30 = m30, m31 = m31, m32 = m32, m33 = m33
            };
        }
    }
}
