namespace PriviZo.Snapshot{
    using PriviZo.PPTPage;
    using UnityEngine;

    /// <summary>
    /// Captures a page's root through SnapshotManager, seen as the main camera sees it, at the
    /// size the shell gives (onGetSanpshotSize) or the camera's.
    /// </summary>
    public class SnapshotHandler
    {
        public delegate void GetSnapshotSize(out int width, out int height);

        public static event GetSnapshotSize onGetSanpshotSize;

        /// <summary>
        /// The main camera's culling mask while editing, used for the captures.
        /// </summary>
        public static int mainCameraCullingMaskBuffer = -1;

        public static void SnapshotPage(PageInstance page) {
            if (page != null && page.Root != null) {
                int width, height;
                GetSize(out width, out height);
                SnapshotManager.Instance.SnapshotGameObject(page.Root, GetCameraInfo(), width, height);
            }
        }

        public static void SnapshotPageDelay(PageInstance page, float delayTime) {
            if (page != null && page.Root != null) {
                int width, height;
                GetSize(out width, out height);
                SnapshotManager.Instance.SnapshotGameObjectDelay(page.Root, delayTime, GetCameraInfo(), width, height);
            }
        }

        public static void SnapshotPageImmediately(PageInstance page) {
            if (page != null && page.Root != null) {
                int width, height;
                GetSize(out width, out height);
                SnapshotManager.Instance.SnapshotGameObjectImmediately(page.Root, GetCameraInfo(), width, height);
            }
        }

        private static void GetSize(out int width, out int height) {
            width = 0;
            height = 0;
            if (onGetSanpshotSize != null) {
                onGetSanpshotSize(out width, out height);
            }
        }

        private static CameraInfo GetCameraInfo() {
            Camera main = Camera.main;
            if (main == null) {
                return null;
            }
            CameraInfo info = new CameraInfo();
            info.clearFlags = main.clearFlags;
            info.orthographic = main.orthographic;
            info.orthographicSize = main.orthographicSize;
            info.nearClipPlane = main.nearClipPlane;
            info.farClipPlane = main.farClipPlane;
            info.fieldOfView = main.fieldOfView;
            info.backgroundColor = main.backgroundColor;
            info.cullingMask = mainCameraCullingMaskBuffer != -1 ? mainCameraCullingMaskBuffer : main.cullingMask;
            info.position = main.transform.position;
            info.rotation = main.transform.rotation;
            return info;
        }
    }
}
