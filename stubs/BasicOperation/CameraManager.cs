// Stand-in for BasicOperation (the editor's operation library): the camera the editor works through and the camera that draws the gizmos.
using UnityEngine;

namespace BasicOperation
{
    public class CameraManager
    {
        private static CameraManager _instance;
        private Camera _mainCam;
        private Camera _gizmoCam;

        public static CameraManager Instance
        {
            get { return _instance ?? (_instance = new CameraManager()); }
        }

        public Camera MainCam
        {
            get { return _mainCam != null ? _mainCam : Camera.main; }
        }

        // Created on first use; it draws only the gizmo layer.
        public Camera GizmoCam
        {
            get
            {
                if (_gizmoCam == null)
                {
                    _gizmoCam = new GameObject("GizmoCamera").AddComponent<Camera>();
                    _gizmoCam.cullingMask = 0;
                }
                return _gizmoCam;
            }
        }

        public void Init(Camera mainCam, int gizmoLayerIdx)
        {
            _mainCam = mainCam;
            GizmoCam.cullingMask = 1 << gizmoLayerIdx;
        }
    }
}
