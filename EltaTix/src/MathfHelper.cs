using UnityEngine;

namespace EltaTix
{
    /// <summary>
    /// The editor's name for PriviZo.ThreeDChart.MathfHelper, with the intersection that returns
    /// its point.
    /// </summary>
    public class MathfHelper : PriviZo.ThreeDChart.MathfHelper
    {
        // The point where the line meets the plane; the line's own point when it runs parallel to it.
        public static Vector3 CalPlaneLineIntersectPoint(Vector3 planeVector, Vector3 planePoint, Vector3 lineVector, Vector3 linePoint)
        {
            Vector3 crossPoint;
            return CalPlaneLineIntersectPoint(planeVector, planePoint, lineVector, linePoint, out crossPoint) ? crossPoint : linePoint;
        }
    }
}
