using UnityEngine;

namespace PriviZo.TransitionEffect
{
    /// <summary>
    /// The start and end of a camera path as its XML gives them, in the path's own space; paths
    /// are placed from these, so placing one again does not add up.
    /// </summary>
    public class CameraPathOri
    {
        public Vector3 StartPosition;
        public Quaternion StartRotation;
        public Vector3 EndPosition;
        public Quaternion EndRotation;

        public CameraPathOri(CameraPath camPath)
        {
            StartPosition = camPath.GetPathPosition(0f, false);
            StartRotation = camPath.GetPathRotation(0f, false);
            EndPosition = camPath.GetPathPosition(1f, false);
            EndRotation = camPath.GetPathRotation(1f, false);
        }
    }
}
