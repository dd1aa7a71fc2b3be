/*
 * Carries camera settings as public fields. The defaults give an orthographic view, a white
 * background, culling mask 1, a (0,0,1,1) rect, the origin as position and zero rotation.
 */
namespace PriviZo.Snapshot{
    using UnityEngine;

    /// <summary>
    /// Used to save Camera Info
    /// </summary>
    public class CameraInfo
    {
        public CameraClearFlags clearFlags;
        public float orthographicSize;
        public float nearClipPlane;
        public float farClipPlane;
        public float fieldOfView;
        public bool orthographic = true;
        public Color backgroundColor = Color.white;
        public int cullingMask = 1;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        public Vector3 position = Vector3.zero;
        public Quaternion rotation = Quaternion.Euler(Vector3.zero);
    }
}
