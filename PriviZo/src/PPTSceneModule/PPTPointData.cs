using Newtonsoft.Json.Linq;
using UnityEngine;

namespace PriviZo.PPTSceneModule
{
    /// <summary>
    /// One slide way point of a scene track: where a page stands in the scene, and its size.
    /// </summary>
    public class PPTPointData
    {
        public Vector3 Position;
        public Vector3 EulerAngles;
        public Vector3 Scale = Vector3.one;
        /// <summary>
        /// Scales all three axes of Scale evenly.
        /// </summary>
        public float Ratio = 1f;

        // The name the scene tracks' defaults use
        public Vector3 Rotation
        {
            get { return EulerAngles; }
            set { EulerAngles = value; }
        }

        /// <summary>
        /// Keys absent from the object keep their defaults.
        /// </summary>
        public void Parse(JObject jObj)
        {
            Position = ReadVector(jObj, "Position", Position);
            EulerAngles = ReadVector(jObj, "EulerAngles", EulerAngles);
            Scale = ReadVector(jObj, "Scale", Scale);
            Ratio = jObj.Value<float?>("Ratio") ?? Ratio;
        }

        /// <summary>
        /// Reads {"x":..,"y":..,"z":..} under key; a missing key or axis keeps the given value.
        /// </summary>
        public static Vector3 ReadVector(JObject jObj, string key, Vector3 value)
        {
            var v = jObj[key] as JObject;
            if (v == null) return value;
            return new Vector3(v.Value<float?>("x") ?? value.x, v.Value<float?>("y") ?? value.y, v.Value<float?>("z") ?? value.z);
        }
    }
}
