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

        // The gizmos draw through the main camera.
        public Camera GizmoCam
        {
            get { return MainCam; }
        }
    }
}
