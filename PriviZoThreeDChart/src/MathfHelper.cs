/*
 * Static geometry and colour helpers that share no state and can be called in any order. LianZX_JD
 * intersects two lines, each given by two points, treating them as lying in one plane. It first
 * looks for an axis on which exactly one line is constant and solves along that axis; otherwise it
 * solves the two-line system in a coordinate projection where both lines vary.
 * CalPlaneLineIntersectPoint intersects a line with a plane given by a normal and a point, and
 * reports the parallel case with false. ParseHexstringToColor turns a #RRGGBBAA string into a
 * Color.
 */
using UnityEngine;

namespace PriviZo.ThreeDChart
{
    public class MathfHelper
    {


        /*
        *
        *@功能：输入两个空间内的点，可以确定一个平面，该平面与另一个空间平面相交得到线段P3P4
        *      直线P1P2与直线P3P4相交得到一点，返回该点,  
        *@参数：P1P2分别为空间内一直线上的两点，P3P4为另一个空间平面与P1所在平面的所交线段上的两点
        *
        */
        public static Vector3 LianZX_JD(Vector3 p1, Vector3 p2, Vector3 p3, Vector3 p4)
        {
            Vector3 result = Vector3.zero;

            //直线P1P2上的向量T<x,y,z>
            double dX = p2.x - p1.x;
            double dY = p2.y - p1.y;
            double dZ = p2.z - p1.z;

            //直线P3P4上的向量P<x2,y2,z2>
            double dX2 = p4.x - p3.x;
            double dY2 = p4.y - p3.y;
            double dZ2 = p4.z - p3.z;

            //定义系数k
            double k = 1;

            /*应当先检查个特殊情况哪条线段与空间平面平行<比如平行于YOZ平面>*/


            float x = 0;
            float y = 0;
            float z = 0;
            // A line with constant x lies in a plane x = const, so the other line's parameter is
            // solved to reach that x. When both lines are constant in x, or both vary in x, the
            // tests fall through to y and then to z.
            if (((dX == 0 && dX2 != 0) || (dX != 0 && dX2 == 0)))
            {
                if(dX2 == 0)
                {
                    // P3P4 has constant x equal to p3.x, so k is where P1P2 reaches that x and the
                    // point is taken on P1P2. Example: p1 (0,0,0), p2 (4,2,0), p3 (1,5,0) and p4
                    // (1,-5,0) give dX 4, k 0.25 and result (1,0.5,0).
                    k = (p3.x - p1.x) / dX;

                    x = (float)(p1.x + (k * dX));
                    y = (float)(p1.y + (k * dY));
                    z = (float)(p1.z + (k * dZ));

                    result.x = x;
                    result.y = y;
                    result.z = z;

                    return result;
                }
                else
                {
                    // Mirror case: P1P2 is the constant-x line, so k runs along P3P4 from p3 to x
                    // = p1.x, and the point is taken on P3P4.
                    k = (p1.x - p3.x) / dX2;

                    x = (float)(p3.x + (k * dX2));
                    y = (float)(p3.y + (k * dY2));
                    z = (float)(p3.z + (k * dZ2));

                    result.x = x;
                    result.y = y;
                    result.z = z;

                    return result;
                }

            }
            else if (((dY == 0 && dY2 != 0) || (dY != 0 && dY2 == 0)))
            {
                // Same rule as the x branch, applied to y; it is reached only when x picked no
                // branch.
                if (dY2 == 0)
                {
                    k = (p3.y - p1.y) / dY;

                    x = (float)(p1.x + (k * dX));
                    y = (float)(p1.y + (k * dY));
                    z = (float)(p1.z + (k * dZ));

                    result.x = x;
                    result.y = y;
                    result.z = z;

                    return result;
                }
                else
                {
                    k = (p1.y - p3.y) / dY2;

                    x = (float)(p3.x + (k * dX2));
                    y = (float)(p3.y + (k * dY2));
                    z = (float)(p3.z + (k * dZ2));

                    result.x = x;
                    result.y = y;
                    result.z = z;

                    return result;
                }

            }
            else if (((dZ == 0 && dZ2 != 0) || (dZ != 0 && dZ2 == 0)))
            {
                if (dZ2 == 0)
                {
                    k = (p3.z - p1.z) / dZ;

                    x = (float)(p1.x + (k * dX));
                    y = (float)(p1.y + (k * dY));
                    z = (float)(p1.z + (k * dZ));

                    result.x = x;
                    result.y = y;
                    result.z = z;

                    return result;
                }
                else
                {
                    k = (p1.z - p3.z) / dZ2;

                    x = (float)(p3.x + (k * dX2));
                    y = (float)(p3.y + (k * dY2));
                    z = (float)(p3.z + (k * dZ2));

                    result.x = x;
                    result.y = y;
                    result.z = z;

                    return result;
                }
            }

            //直线P1P2和P3P4不在同一个空间平面
            else if (dX != 0 && dX2 != 0 && dY != 0 && dY2 != 0)
            {
                // Solving p1 + k·T = p3 + t·P in x and y and eliminating t gives k = d1 / d2. z
                // then comes from P1P2 at that k, so the result is the point on P1P2 whose XY
                // projection meets the projection of P3P4. Example: p1 (0,0,0), p2 (2,2,0), p3
                // (0,2,0) and p4 (2,0,0) give d1 -4, d2 -8, k 0.5 and result (1,1,0).
                double d1 = (p3.x * dY2) - (p3.y * dX2) - (dY2 * p1.x) + (dX2 * p1.y);
                // d2 is the 2D cross product of the projected directions. Parallel projections
                // make it zero, and the double division then yields infinity or NaN instead of
                // reaching the Vector3.zero branch.
                double d2 = (dX * dY2) - (dY * dX2);

                k = d1 / d2;

                x = (float)(p1.x + (k * dX));
                y = (float)(p1.y + (k * dY));
                z = (float)(p1.z + (k * dZ));

                result.x = x;
                result.y = y;
                result.z = z;

                return result;
            }
            else if (dX != 0 && dX2 != 0 && dZ != 0 && dZ2 != 0)
            {
                // Same elimination projected onto XZ, used when y is constant on both lines.
                double d1 = (p3.x * dZ2) - (p3.z * dX2) - (dZ2 * p1.x) + (dX2 * p1.z);
                double d2 = (dX * dZ2) - (dZ * dX2);

                k = d1 / d2;

                x = (float)(p1.x + (k * dX));
                y = (float)(p1.y + (k * dY));
                z = (float)(p1.z + (k * dZ));

                result.x = x;
                result.y = y;
                result.z = z;

                return result;
            }
            else if (dY != 0 && dY2 != 0 && dZ != 0 && dZ2 != 0)
            {
                // Same elimination projected onto YZ, used when x is constant on both lines.
                double d1 = (p3.y * dZ2) - (p3.z * dY2) - (dZ2 * p1.y) + (dY2 * p1.z);
                double d2 = (dY * dZ2) - (dZ * dY2);

                k = d1 / d2;

                x = (float)(p1.x + (k * dX));
                y = (float)(p1.y + (k * dY));
                z = (float)(p1.z + (k * dZ));

                result.x = x;
                result.y = y;
                result.z = z;

                return result;
            }
            else
            {
                //平行
                return Vector3.zero;
            }
        }

        /// <summary>

        /// 判断线段和平面是否相交
        /// </summary>

        /// <param name="planeVector">平面的法线向量</param>

        /// <param name="planePoint">平面上的任意一点</param>

        /// <param name="lineVector">线段的方向向量</param>

        /// <param name="linePoint">线段上的任意一点（线段一端的顶点）</param>

        /// <param name="crossPoint">如果相交，交点即为该值，如果不相交，该交点无意义</param>

        /// <returns name="">相交返回true否则返回false</returns>

        public static bool CalPlaneLineIntersectPoint(Vector3 planeVector, Vector3 planePoint, Vector3 lineVector, Vector3 linePoint, out Vector3 crossPoint)
        {

            //在同一平面

            if (Mathf.Approximately(Vector3.Dot(planeVector, lineVector), 0))
            {

                // The out parameter must be assigned on every path, and zero here carries no
                // meaning. Mathf.Approximately treats a tiny dot product as zero, so a line
                // parallel to the plane, or lying in it, returns false.
                crossPoint = Vector3.zero;

                return false;

            }

           

            // This distance is in units of lineVector's length. Below it is applied along
            // lineVector itself, so the point lands on the plane for any non-zero length.
            // Example: lineVector (0,0,2) with the plane 4 units away gives distance 2,
            // so the point is placed 4 units out.
            float distance = Vector3.Dot(planePoint - linePoint, planeVector) / Vector3.Dot(lineVector, planeVector);

            // distance is not limited to any range, so a point behind linePoint, or beyond the far
            // end of a segment, is still returned with true.
            crossPoint = distance * lineVector + linePoint;

            

            return true;

        }

        /// <summary>
        /// hex字符转换color
        /// </summary>
        /// <param name="ColorHex">输入格式：#RRGGBBAA</param>
        /// <returns></returns>
        public static Color ParseHexstringToColor(string ColorHex)
        {
            
            // Character 0 is skipped as the '#', and the hex pairs at offsets 1, 3, 5 and 7 are
            // each scaled to 0–1. A string shorter than nine characters, such as #RRGGBB, makes
            // Substring throw, and non-hex digits make int.Parse throw. Example: #FF800080 gives r
            // 1, g about 0.502, b 0 and a about 0.502.
            float r = int.Parse(ColorHex.Substring(1, 2), System.Globalization.NumberStyles.AllowHexSpecifier) / 255f;
            float g = int.Parse(ColorHex.Substring(3, 2), System.Globalization.NumberStyles.AllowHexSpecifier) / 255f;
            float b = int.Parse(ColorHex.Substring(5, 2), System.Globalization.NumberStyles.AllowHexSpecifier) / 255f;
            float A = int.Parse(ColorHex.Substring(7, 2), System.Globalization.NumberStyles.AllowHexSpecifier) / 255f;

            return new Color(r,g,b,A);
        }
    }
}
