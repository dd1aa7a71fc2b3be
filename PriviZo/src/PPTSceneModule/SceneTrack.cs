using UnityEngine;

namespace PriviZo.PPTSceneModule
{
    /// <summary>
    /// A camera way point paired with the slide way point it looks at.
    /// </summary>
    public class SceneTrack
    {
        public CameraPointData CamPoint;
        public PPTPointData PPTPoint;

        public SceneTrack()
        {
        }

        public SceneTrack(Vector3 camPos, Vector3 camRot, float camFov, Vector3 pptPos, Vector3 pptRot, Vector3 pptScale)
        {
            CamPoint = new CameraPointData { Position = camPos, EulerAngles = camRot, FieldOfView = camFov };
            PPTPoint = new PPTPointData { Position = pptPos, EulerAngles = pptRot, Scale = pptScale };
        }

        public Vector3 GetCameraPos()
        {
            return CamPoint.Position;
        }

        public Vector3 GetCameraRot()
        {
            return CamPoint.EulerAngles;
        }

        public float GetCameraFOV()
        {
            return CamPoint.FieldOfView;
        }

        public Vector3 GetPPTPointPos()
        {
            return PPTPoint.Position;
        }

        public Vector3 GetPPTPointRot()
        {
            return PPTPoint.EulerAngles;
        }

        public Vector3 GetPPTPointScaleWithRatio()
        {
            return PPTPoint.Scale * PPTPoint.Ratio;
        }
    }
}
