/*
 * Wraps a camera and keeps a snapshot of its state, so callers still get a full-viewport
 * projection while the camera's viewport is shrunk. Callers set PercentageOfVisiblePort.
 * GetValidCameraData then either refreshes the snapshot or mixes the live pose with the stored
 * projection and pixel rect. A snapshot is only taken while the viewport rect is larger than 0.1
 * in both normalized dimensions.
 */
using UnityEngine;

namespace DynamicSkyComponent
{
    public class CustomCamera
    {
        private Camera _camera;
        private CameraData _storageData;

        private float _percentageOfVisiblePort;        //当前相机视口占全屏的百分比
        private Rect _fullCamRect;
        private bool _hasStoraged;                     //是否保存过相机参数
        private Vector2 _displayScale;//显示屏的比例系数

        public Vector2 DisplayScale
        {
            get
            {
                return _displayScale;
            }
            set
            {
                _displayScale = value;
            }
        }
        public Rect FullRectNow
        {
            get
            {
                return _fullCamRect;

            }
            set
            {
                _fullCamRect = value;
            }
        }
        public float PercentageOfVisiblePort
        {
            get { return _percentageOfVisiblePort; }
            set { _percentageOfVisiblePort = value; }
        }
        public Camera CameraCmp
        {
            get { return _camera; }
        }
        public CustomCamera(Camera camera)
        {
            _camera = camera;
            _percentageOfVisiblePort = 1;
            // Starts from the camera's current rect. StorageCameraData replaces it with each
            // successful capture.
            _fullCamRect = _camera.rect;
            _hasStoraged = false;
			// Stays empty until a capture succeeds, and _hasStoraged stays false until then.
			_storageData = new CameraData();

        }

        public void StorageCameraData()
        {
            // For example, a rect 0.05 wide is skipped. The previous snapshot, the rect and the
            // flag are then left as they were, and the display scale is reset only on a capture.
            if (_camera.rect.width > 0.1f && _camera.rect.height > 0.1f)
            {
                _hasStoraged = true;
                _storageData.SaveCameraData(_camera);
                _fullCamRect = _camera.rect;
                _displayScale = Vector2.one;
            }

        }
        /// <summary>
        /// At full viewport, or before any snapshot exists, the live camera is stored and returned.
        /// Otherwise the live transform and view matrices are combined with the stored projection
        /// and rect, and the frustum planes are rebuilt from them.
        /// </summary>
        public CameraData GetValidCameraData()
        {
            if (_percentageOfVisiblePort >= 1 || !_hasStoraged)
            {
                // If the rect is too small to capture, this returns the previous snapshot, or the
                // empty default if none exists yet.
                StorageCameraData();
                return _storageData;
            }
            else
            {
                // A fresh object each call keeps the stored snapshot from being changed by callers
                // or by this mix.
                CameraData data = new CameraData();
                data.SaveCameraData(_camera);
                data.rect = _storageData.rect;
                data.fov = _storageData.fov;
                data.aspect = _storageData.aspect;

                data.worldToCameraMatrix = _camera.worldToCameraMatrix;
                data.projectionMatrix = _storageData.projectionMatrix;
                data.cameraToWorldMatrix = _camera.cameraToWorldMatrix;

                data.pixelHeight = _storageData.pixelHeight;
                data.pixelWidth = _storageData.pixelWidth;
                data.pixelRect = _storageData.pixelRect;
                // Rebuilt because the planes SaveCameraData computed come from the live, shrunk
                // projection rather than the stored one.
                data.planes = GeometryUtility.CalculateFrustumPlanes(data.projectionMatrix * data.worldToCameraMatrix);
                return data;
            }
        }
    }
}
