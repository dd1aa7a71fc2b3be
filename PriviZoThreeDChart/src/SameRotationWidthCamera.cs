/*
 * Copies the main camera's world rotation onto this object every frame, so it always faces the
 * same way as the camera. The camera transform is looked up once a main camera exists, and nothing
 * happens before that.
 */
using UnityEngine;

namespace PriviZo.ThreeDChart
{
    /// <summary>
    /// 相同輪換相機
    /// </summary>
    public class SameRotationWidthCamera : MonoBehaviour
    {
        /// <summary>
        /// 相機變換
        /// </summary>
        private Transform _cameraTran;

        /// <summary>
        /// UI變換
        /// </summary>
        private Transform _tran;

        private void OnEnable()
        {
            _tran = transform;
        }

        /// <summary>
        /// LateUpdate runs after the frame's Update calls, so any camera turn made in that frame is
        /// already applied when the rotation is copied.
        /// </summary>
        private void LateUpdate()
        {
            if (_cameraTran == null)
            {
                if (Camera.main == null)
                {
                    return;
                }
                _cameraTran = Camera.main.transform;
            }
            _tran.rotation = _cameraTran.rotation;
        }
    }
}
