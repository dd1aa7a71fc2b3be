/*
 * Keeps a backdrop object spread across a camera's view at a set distance in front of it. Start
 * picks the camera, falling back to the main camera, caches any RectTransform and fits once. Fit
 * records the camera's fov, viewport, pose and the screen size, and LateUpdate refits only when
 * one of those live values differs from its record. The size comes from the frustum corners at
 * that distance. It is applied as sizeDelta on UI objects and as localScale on others.
 */
using UnityEngine;

namespace DynamicSkyComponent
{
    public class FitInCamera : MonoBehaviour
    {
        /// <summary>
        /// 看的远近
        /// </summary>
        float _distance = 1200f;

        /// <summary>
        /// 画面占屏幕的大小（比例）
        /// </summary>
        [Range(0.1f, 1f)]
        [SerializeField]
        float _ratio = 0.5f;

        /// <summary>
        /// 指定对准的摄像机
        /// </summary>
        [SerializeField]
        Camera _camera;

        /// <summary>
        /// 摄像机的角度
        /// </summary>
        float _fieldOfView;
        /// <summary>
        /// 摄像机的位置
        /// </summary>
        Vector3 _position;
        /// <summary>
        /// 摄像机的旋转
        /// </summary>
        Quaternion _rotation;

        /// <summary>
        /// y轴偏移
        /// </summary>
        [Header("Y轴偏移")]
        [SerializeField]
        [Range(0, 240)]
        float mfYOffset = 0;
        /// <summary>
        /// 摄像机视口范围
        /// </summary>
        Rect _viewportRect;

        /// <summary>
        /// Set only by SetCamera with a non-null camera; while it is null, LateUpdate never refits.
        /// </summary>
        Transform _cameraTrans;
        /// <summary>
        /// 矩形变换的组件
        /// </summary>
        RectTransform mRectTf;


        /// <summary>
        /// 宽度
        /// </summary>
        int _width;
        /// <summary>
        /// 高度
        /// </summary>
        int _height;
        // Use this for initialization
        void Start()
        {
            // A camera assigned in the inspector takes precedence over the main camera.
            if (_camera == null)
            {
                _camera = Camera.main;
            }
            // May be null, in which case Fit sizes the object through localScale instead.
            mRectTf = this.gameObject.GetComponent<RectTransform>();
            SetCamera(_camera);
            Fit();
        }

        private void LateUpdate()
        {
            // Each value compared here is the one Fit recorded, so after a fit nothing triggers
            // again until the camera, its transform or the screen changes.
            if (_cameraTrans != null && (_fieldOfView != _camera.fieldOfView ||
                            _viewportRect != _camera.rect ||
                            _position != _cameraTrans.position ||
                            _rotation != _cameraTrans.rotation ||
                            _width != Screen.width || _height != Screen.height))
            {
                Fit();
            }
        }
        /// <summary>
        /// 设置背景到摄像机的距离，距离越大，背景越大
        /// </summary>
        /// <param name="distance"></param>
        public void SetDistance(float distance)
        {
            // Refits at once. The frustum corners spread in proportion to distance, so doubling it
            // doubles the width and height.
            _distance = distance;
            Fit();
        }
        /// <summary>
        /// 设置相机
        /// </summary>
        /// <param name="camera"></param>
        public void SetCamera(Camera camera)
        {
            if (camera != null)
            {
                _camera = camera;
                _cameraTrans = _camera.transform;
            }
        }
        void OnEnable()
        {
        }
        /// <summary>
        /// 适应相机
        /// </summary>
        /// <param name="cam"></param>
        /// <param name="trans"></param>
        public void Fit(Camera cam, Transform trans)
        {
            // A null camera leaves the position, the size and all recorded values unchanged.
            if (cam != null)
            {
                _fieldOfView = cam.fieldOfView;
                _viewportRect = cam.rect;
                _position = trans.position;
                _rotation = trans.rotation;
                _width = Screen.width;
                _height = Screen.height;

                // Camera at the origin looking along +z with distance 1200 gives (0, 0, 1200), and
                // the Y offset is then added in world space.
                transform.position = trans.position + trans.forward * _distance;

                transform.position += new Vector3(0, mfYOffset,0);
                transform.LookAt(trans);
                // The final rotation copies the camera's, so the backdrop plane stays parallel to
                // the view plane.
                transform.rotation = trans.rotation;

                // The distance from corner 0 to corner 1 is used as the view width, and from
                // corner 0 to corner 2 as the height, at _distance.
                var corners = Utils.GetCorners(cam, trans, _distance);

                var width = Vector3.Distance(corners[0], corners[1]);
                var height = Vector3.Distance(corners[0], corners[2]);
                // On the OS versions labelled Windows 8, 8.1 and 10, the object is flipped
                // vertically; in the branch without a RectTransform, the scale set below replaces
                // this flip.
                if((GetOSVersion() == "Windows10")||(GetOSVersion() == "Windows8.1")||(GetOSVersion() == "Windows8"))
                {
                    this.transform.localScale = new Vector3(1, -1, 1);
                }
                if (mRectTf != null)
                {
                    // Adds a 1% margin: a 100 by 50 view becomes 101 by 50.5.
                    mRectTf.sizeDelta = new Vector2(width, height) * 1.01f;
                }
                else
                {
                    transform.localScale = new Vector3(width, height, 1);
                }

            }
        }


        /// <summary>
        /// 适应相机
        /// </summary>
        public void Fit()
        {
            Fit(_camera, _cameraTrans);
        }

        /// <summary>
        /// Places the backdrop, for this frame only, as it would stand for a camera at the given
        /// pose (a snapshot of another page). The recorded pose then differs from the real
        /// camera's, so the next LateUpdate fits it back.
        /// </summary>
        public void MoveToPositionOnCurFrame(Vector3 position, Quaternion rotation)
        {
            // Uses the same placement as Fit: a camera at the origin with no rotation, distance 2
            // and offset 0 gives (0, 0, 2).
            transform.position = position + rotation * Vector3.forward * _distance + new Vector3(0, mfYOffset, 0);
            transform.rotation = rotation;
            _position = position;
            _rotation = rotation;
        }

        /// <summary>
        /// Maps the OS major.minor version to a label; for example 6.3 gives "Windows8.1". An
        /// unlisted version returns the full version string unchanged.
        /// </summary>
        private static string GetOSVersion()
        {
            string os = System.Environment.OSVersion.VersionString;
            var ver = System.Environment.OSVersion.Version;
            switch (ver.Major + "." + ver.Minor)
            {
                case "5.0":
                    os = "Windows2000";
                    break;
                case "5.1":
                    os = "WindowsXP";
                    break;
                case "5.2":
                    os = "Windows2003";
                    break;
                case "6.0":
                    os = "Windows2008";
                    break;
                case "6.1":
                    os = "Windows7";
                    break;
                case "6.2":
                    os = "Windows8";
                    break;
                case "6.3":
                    os = "Windows8.1";
                    break;
                case "10.0":
                    os = "Windows10";
                    break;

            }
            return os;
        }
    }
}
