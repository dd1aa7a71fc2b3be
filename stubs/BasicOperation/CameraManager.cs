// Stand-in for BasicOperation (the editor's operation library): the camera the editor works through.
using UnityEngine;

namespace BasicOperation
{
    public class CameraManager
    {
        private static CameraManager _instance;

        public static CameraManager Instance
        {
            get { return _instance ?? (_instance = new CameraManager()); }
        }

        public Camera MainCam
        {
            get { return Camera.main; }
        }

        private Camera _gizmoCam;

        // The camera the gizmos draw with: the scene's "GizmoCamera" object, else the main camera.
        public Camera GizmoCam
        {
            get
            {
                if (_gizmoCam == null)
                {
                    GameObject obj = GameObject.Find("GizmoCamera");
                    _gizmoCam = obj != null ? obj.GetComponent<Camera>() : null;
                }
                return _gizmoCam != null ? _gizmoCam : MainCam;
            }
        }
    }
}
