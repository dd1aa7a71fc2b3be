using Newtonsoft.Json.Linq;
using UnityEngine;

namespace PriviZo.PPTSceneModule
{
    /// <summary>
    /// One camera way point of a scene track: where the camera stands for a slide and how it sees.
    /// </summary>
    public class CameraPointData
    {
        public Vector3 Position;
        public Vector3 EulerAngles;
        public float FieldOfView = 60f;
        public float ClippingPlaneNear = 0.3f;
        public float ClippingPlaneFar = 1000f;

        // The names the scene tracks' defaults use
        public Vector3 Rotation
        {
            get { return EulerAngles; }
            set { EulerAngles = value; }
        }

        public float FOV
        {
            get { return FieldOfView; }
            set { FieldOfView = value; }
        }

        /// <summary>
        /// Keys absent from the object keep their defaults.
        /// </summary>
        public void Parse(JObject jObj)
        {
            Position = PPTPointData.ReadVector(jObj, "Position", Position);
            EulerAngles = PPTPointData.ReadVector(jObj, "EulerAngles", EulerAngles);
            FieldOfView = jObj.Value<float?>("FieldOfView") ?? FieldOfView;
            ClippingPlaneNear = jObj.Value<float?>("ClippingPlaneNear") ?? ClippingPlaneNear;
            ClippingPlaneFar = jObj.Value<float?>("ClippingPlaneFar") ?? ClippingPlaneFar;
        }
    }
}
