/*
 * Builds a pie slice or ring segment mesh of a given thickness. The sweep starts on the +Y axis
 * and turns toward +X in 5-degree steps. GetModel clamps its inputs, then uses SingleSector when
 * the inner radius is about zero and ConcentricSector otherwise. It then writes the vertices,
 * triangles and UVs into a new or reused GameObject's MeshFilter and MeshCollider. Neither builder
 * shares vertices between triangles, so the index list is simply 0, 1, 2, 3 and so on, and
 * RecalculateNormals gives flat faces. Flat faces map x/y into a 0..1 square, while rim faces take
 * their v coordinate from CalcArcUV.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PriviZo.ThreeDChart {
    /// <summary>
    /// 动态生成环形或扇形
    /// </summary>
    public class GenerateSector {
        /// <summary>
        /// 总扇形数
        /// </summary>
        private const int TOTAL_SECTOR_COUNT = 72;

        /// <summary>
        /// 生成数据柱
        /// <para>如果环形内半径为0，则生成的是扇形</para>
        /// </summary>
        /// <param name="oldModel">旧模型</param>
        /// <param name="outerCircleRadius">圆的外半径</param>
        /// <param name="innerCircleRadius">圆的内半径</param>
        /// <param name="depth">圆的厚度</param>
        /// <param name="angle">圆相对于360度的夹角度数</param>
        /// <param name="material">形状的材质</param>
        public static GameObject GetModel(GameObject oldModel, float outerCircleRadius, float innerCircleRadius, float depth, float angle, Material material) {
            // A negative inner radius is clamped to 0, which makes the shape a solid pie slice.
            if (innerCircleRadius < 0) {
                Debug.LogWarning("Create Sector: Inner Circle Radius can't less than 0.");
                innerCircleRadius = 0;
            }
            // This only warns. The mesh is still built with the given radii.
            if (outerCircleRadius <= innerCircleRadius) {
                Debug.LogWarning("Create Sector: Outer Circle Radius need more than Inner Circle Radius.");
            }
            // The angle is clamped to the range 0 to 360 degrees.
            if (angle < 0) {
                angle = 0;
            }
            else if (angle > 360) {
                angle = 360;
            }

            float halfDepth = depth * 0.5f;                                                 // 厚度的一半
            // Fixed 5-degree step, so a full 360-degree sweep needs 72 steps.
            float sectorAngle = 5;                                                          // 单个扇形角度
            // Rounds up so a partial step is kept. An angle of 92 gives 18.4, so 19 steps: 18 full
            // ones and a final 2-degree step. An angle of 0 gives no steps, so only the two end
            // faces are built.
            int sectorCount = Mathf.CeilToInt(angle / sectorAngle);                            // 扇形数量
            List<Vector3> vertices = null;
            List<int> triangles = null;
            List<Vector2> uv = null;

            // Only an inner radius that is approximately zero produces a pie. Any small positive
            // inner radius builds a ring.
            if (Mathf.Approximately(innerCircleRadius, 0f)) {
                SingleSector(outerCircleRadius, angle, halfDepth, sectorAngle, sectorCount, out vertices, out triangles, out uv);
            }
            else {
                ConcentricSector(outerCircleRadius, innerCircleRadius, angle, halfDepth, sectorAngle, sectorCount, out vertices, out triangles, out uv);
            }

            bool create = false;
            var model = oldModel;
            // A new model gets a MeshFilter, a MeshRenderer and a MeshCollider. A reused oldModel
            // must already have all three, because the code below reads them without checks.
            if (model == null) {
                create = true;
                model = new GameObject("Sector", typeof(MeshFilter), typeof(MeshRenderer), typeof(MeshCollider));
            }

            Mesh mesh;
            if (create) {
                mesh = new Mesh();
                mesh.vertices = vertices.ToArray();
                mesh.triangles = triangles.ToArray();
                mesh.uv = uv.ToArray();

                model.GetComponent<MeshFilter>().mesh = mesh;
                model.GetComponent<MeshCollider>().sharedMesh = mesh;
            }
            else {
                var mf = model.GetComponent<MeshFilter>();
                // MeshFilter.mesh gives a mesh instance owned by this filter. Clearing it first
                // removes the old triangle list, so the new vertex array is never checked against
                // indices from the old shape.
                mesh = mf.mesh;
                mf.mesh.Clear();
                mf.mesh.vertices = vertices.ToArray();
                mf.mesh.triangles = triangles.ToArray();
                mf.mesh.uv = uv.ToArray();
                // The sharedMesh is set again after the edit so the collider picks up the new
                // geometry.
                model.GetComponent<MeshCollider>().sharedMesh = mf.mesh;
            }
            // Both paths end here. Since no vertices are shared, RecalculateNormals gives each
            // face its own normal.
            mesh.RecalculateBounds();
            mesh.RecalculateNormals();
            // 修改uv偏移量，以匹配材质
            if (material != null && material.HasProperty("_MainTex")) {
                var mainTexture = material.GetTexture("_MainTex");
                if (mainTexture != null) {
                    // Tiling follows the ring width times two. With outer 50, inner 20 and a
                    // 256-pixel texture, the scale is 60/256 on each axis. The scale is written
                    // into the given material itself, so every renderer using that material is
                    // affected.
                    var xyScale = (outerCircleRadius - innerCircleRadius) * 2;
                    if (xyScale != 0) {
                        material.SetTextureScale("_MainTex", new Vector2(xyScale / mainTexture.width, xyScale / mainTexture.height));
                    }
                }
            }
            // The material is assigned even when it is null.
            model.GetComponent<MeshRenderer>().material = material;

            return model;
        }

        /// <summary>
        /// 创建一个扇形
        /// </summary>
        /// <param name="outerCircleRadius">外圆半径</param>
        /// <param name="angle">扇形与360度圆的夹角程度</param>
        /// <param name="halfDepth">厚度的一半</param>
        /// <param name="sectorAngle">单个扇型所在的角度</param>
        /// <param name="sectorCount">扇形数量</param>
        /// <param name="vertices">顶点</param>
        /// <param name="triangles">索引</param>
        /// <param name="uv">UV</param>
        private static void SingleSector(float outerCircleRadius, float angle, float halfDepth, float sectorAngle, int sectorCount,
                out List<Vector3> vertices, out List<int> triangles, out List<Vector2> uv) {
            // Left vertices lie at z = -halfDepth and Right ones at z = +halfDepth. Front holds
            // the centre point and never moves; Back holds the latest point on the rim and moves
            // forward each step.
            Vector3 oldLeftFront;
            Vector3 oldLeftBack;
            Vector3 oldRightFront;
            Vector3 oldRightBack;
            float oldUvV;

            // 绘制左边的方面
            oldLeftFront = new Vector3(0, 0, -halfDepth);
            oldLeftBack = new Vector3(0, outerCircleRadius, -halfDepth);
            // This is the exact size: 6 vertices for each end face plus 12 per step. For example,
            // 19 steps give 240 vertices, and (19*4+4)*3 = 240.
            vertices = new List<Vector3>((sectorCount * 4 + 4) * 3);
            uv = new List<Vector2>(vertices.Count);
            oldRightFront = new Vector3(0, 0, halfDepth);
            oldRightBack = new Vector3(0, outerCircleRadius, halfDepth);
            // Maps the radius to 0.5 in UV space. With r = 50 the factor is 0.01, so the rim point
            // x = 50 gets u = 0.5 + 0.5 = 1.
            float xyScale = 1f / outerCircleRadius * 0.5f;          //用于控制uv的缩放大小
            // Under that mapping, the starting rim point (0, r) has UV (0.5, 1).
            Vector2 oldOnlyArcUV = new Vector2(0.5f, 1f);
            oldUvV = 1f;
            float secAngle = sectorAngle * Mathf.PI / 180;           //扇形角度(弧度值)

            // The first end face lies in the x = 0 plane: a rectangle from the centre to (0, r)
            // across the thickness, made of two triangles.
            vertices.Add(oldLeftFront);
            vertices.Add(oldRightFront);
            vertices.Add(oldRightBack);
            vertices.Add(oldLeftFront);
            vertices.Add(oldRightBack);
            vertices.Add(oldLeftBack);
            uv.Add(new Vector2(0, 1));
            uv.Add(new Vector2(0, 0));
            uv.Add(new Vector2(1, 0));
            uv.Add(new Vector2(0, 1));
            uv.Add(new Vector2(1, 0));
            uv.Add(new Vector2(1, 1));

            //绘制剩下角度
            for (int i = 1; i <= sectorCount; i++) {
                float newUvV = 0;
                float xx, yy;
                // The last step uses the remaining angle, so the sweep stops exactly at angle. For
                // 92 degrees, tAngle = 92 - 5*18 = 2, which ends at 90 + 2.
                if (i == sectorCount) {
                    float tAngle = angle - sectorAngle * (sectorCount - 1);
                    xx = outerCircleRadius * Mathf.Sin((i - 1) * secAngle + tAngle * Mathf.PI / 180);
                    yy = outerCircleRadius * Mathf.Cos((i - 1) * secAngle + tAngle * Mathf.PI / 180);
                    newUvV = CalcArcUV(angle);
                }
                else {
                    xx = outerCircleRadius * Mathf.Sin(i * secAngle);
                    yy = outerCircleRadius * Mathf.Cos(i * secAngle);
                    newUvV = CalcArcUV(sectorAngle * i);
                }
                var newLeftFront = new Vector3(xx, yy, -halfDepth);
                // Each step adds a triangle on the -z face (centre, old rim point, new rim point),
                // then a triangle on the +z face in reverse order, then two triangles for the
                // outer rim between old and new rim points.
                vertices.Add(oldLeftFront);
                vertices.Add(oldLeftBack);
                vertices.Add(newLeftFront);
                var newRightFront = new Vector3(xx, yy, halfDepth);
                vertices.Add(oldRightFront);
                vertices.Add(newRightFront);
                vertices.Add(oldRightBack);
                vertices.Add(oldLeftBack);
                vertices.Add(oldRightBack);
                vertices.Add(newRightFront);
                vertices.Add(oldLeftBack);
                vertices.Add(newRightFront);
                vertices.Add(newLeftFront);

                // x、Y轴方向的uv
                var newOnlyArcUV = new Vector2(xx * xyScale + 0.5f, yy * xyScale + 0.5f);
                // Cap UVs follow the vertex order above: the centre gets (0.5, 0.5) and rim points
                // go through xyScale. The +z triangle lists its rim UVs in the opposite order.
                uv.Add(new Vector2(0.5f, 0.5f)); uv.Add(oldOnlyArcUV); uv.Add(newOnlyArcUV);
                uv.Add(new Vector2(0.5f, 0.5f)); uv.Add(newOnlyArcUV); uv.Add(oldOnlyArcUV);

                // z轴方向的uv
                uv.Add(new Vector2(1, oldUvV)); uv.Add(new Vector2(1, oldUvV)); uv.Add(new Vector2(1, newUvV));
                uv.Add(new Vector2(1, oldUvV)); uv.Add(new Vector2(1, newUvV)); uv.Add(new Vector2(1, newUvV));


                // The new rim point becomes the old one for the next step. The centre vertices
                // stay the same.
                oldLeftBack = newLeftFront;
                oldRightBack = newRightFront;
                oldOnlyArcUV = newOnlyArcUV;
                oldUvV = newUvV;
            }
            // The closing end face at the final angle joins the centre to the last rim point. It
            // is wound opposite to the starting face.
            vertices.Add(oldRightFront);
            vertices.Add(oldLeftFront);
            vertices.Add(oldLeftBack);
            vertices.Add(oldRightFront);
            vertices.Add(oldLeftBack);
            vertices.Add(oldRightBack);
            uv.Add(new Vector2(0, 0));
            uv.Add(new Vector2(0, 1));
            uv.Add(new Vector2(1, 1));
            uv.Add(new Vector2(0, 0));
            uv.Add(new Vector2(1, 1));
            uv.Add(new Vector2(1, 0));
            // Every triangle has its own three vertices, so the indices simply count upward in
            // groups of three.
            triangles = new List<int>(vertices.Count);
            for (int i = 0, total = vertices.Count; i < total; i += 3) {
                triangles.Add(i);
                triangles.Add(i + 1);
                triangles.Add(i + 2);
            }
        }

        /// <summary>
        /// 计算弧形方向的uv
        /// </summary>
        private static float CalcArcUV(float angle) {
            // v is 1 at 0 degrees, falls to 0 at 180 and rises back to 1 at 360. For example, 45
            // gives 0.75, 90 gives 0.5 and 270 gives 0.5.
            float uv;
            if (angle > 180) {
                uv = (angle - 180) / 180;
            }
            else {
                uv = 1 - angle / 180;
            }
            return uv;
        }

        /// <summary>
        /// 创建一个环形
        /// </summary>
        /// <param name="outerCircleRadius">外圆半径</param>
        /// <param name="innerCircleRadius">内圆半径</param>
        /// <param name="angle">扇形与360度圆的夹角程度</param>
        /// <param name="halfDepth">厚度的一半</param>
        /// <param name="sectorAngle">单个扇型分割的角度</param>
        /// <param name="sectorCount">扇形数量</param>
        /// <param name="vertices">顶点</param>
        /// <param name="triangles">索引</param>
        /// <param name="uv">UV</param>
        private static void ConcentricSector(float outerCircleRadius, float innerCircleRadius, float angle, float halfDepth, float sectorAngle, int sectorCount,
                out List<Vector3> vertices, out List<int> triangles, out List<Vector2> uv) {

            // Outer and Inner are the two radii. Left is z = -halfDepth and Right is z =
            // +halfDepth. All four points move to the new angle after each step.
            Vector3 oldLeftFrontOuter;
            Vector3 oldLeftFrontInner;
            Vector3 oldRightFrontOuter;
            Vector3 oldRightFrontInner;
            float oldUvV;

            vertices = new List<Vector3>((sectorCount + 1) * 4);
            uv = new List<Vector2>(vertices.Count);

            // 绘制左边的方面
            oldLeftFrontOuter = new Vector3(0, outerCircleRadius, -halfDepth);
            oldLeftFrontInner = new Vector3(0, innerCircleRadius, -halfDepth);
            oldRightFrontOuter = new Vector3(0, outerCircleRadius, halfDepth);
            oldRightFrontInner = new Vector3(0, innerCircleRadius, halfDepth);
            float xyScale = 1f / outerCircleRadius * 0.5f;          //用于控制uv的缩放大小
            Vector2 oldOnlyArcUV = new Vector2(0.5f, 1f);
            // The inner starting point (0, inner) maps to v = inner/outer*0.5 + 0.5. With outer 50
            // and inner 20 this is 0.7, on the same planar mapping as the outer rim.
            Vector2 oldOnlyArcUVInner = new Vector2(0.5f, innerCircleRadius / outerCircleRadius * 0.5f + 0.5f);
            oldUvV = 1f;
            float secAngle = sectorAngle * Mathf.PI / 180;           //扇形角度(弧度值)

            // The starting end face is the rectangle between the inner and outer radius at angle
            // 0, across the thickness.
            vertices.Add(oldLeftFrontInner);
            vertices.Add(oldRightFrontInner);
            vertices.Add(oldRightFrontOuter);
            vertices.Add(oldLeftFrontInner);
            vertices.Add(oldRightFrontOuter);
            vertices.Add(oldLeftFrontOuter);
            uv.Add(new Vector2(0, 1));
            uv.Add(new Vector2(0, 0));
            uv.Add(new Vector2(1, 0));
            uv.Add(new Vector2(0, 1));
            uv.Add(new Vector2(1, 0));
            uv.Add(new Vector2(1, 1));

            //绘制剩下角度
            for (int i = 1; i <= sectorCount; i++) {
                float newUvV = 0;
                float xxOuter, yyOuter, xxInner, yyInner;
                if (i == sectorCount) {
                    float tAngle = angle - sectorAngle * (sectorCount - 1);
                    xxOuter = outerCircleRadius * Mathf.Sin((i - 1) * secAngle + tAngle * Mathf.PI / 180);
                    yyOuter = outerCircleRadius * Mathf.Cos((i - 1) * secAngle + tAngle * Mathf.PI / 180);
                    xxInner = innerCircleRadius * Mathf.Sin((i - 1) * secAngle + tAngle * Mathf.PI / 180);
                    yyInner = innerCircleRadius * Mathf.Cos((i - 1) * secAngle + tAngle * Mathf.PI / 180);
                    newUvV = CalcArcUV(angle);
                }
                else {
                    xxOuter = outerCircleRadius * Mathf.Sin(i * secAngle);
                    yyOuter = outerCircleRadius * Mathf.Cos(i * secAngle);
                    xxInner = innerCircleRadius * Mathf.Sin(i * secAngle);
                    yyInner = innerCircleRadius * Mathf.Cos(i * secAngle);
                    newUvV = CalcArcUV(sectorAngle * i);
                }
                var newLeftFrontOuter = new Vector3(xxOuter, yyOuter, -halfDepth);
                var newLeftFrontInner = new Vector3(xxInner, yyInner, -halfDepth);
                // Each step adds 24 vertices: 6 each for the -z face, the +z face, the outer rim
                // and the inner rim. These first six cover the -z ring piece between old and new
                // angles.
                vertices.Add(oldLeftFrontInner);
                vertices.Add(oldLeftFrontOuter);
                vertices.Add(newLeftFrontOuter);
                vertices.Add(oldLeftFrontInner);
                vertices.Add(newLeftFrontOuter);
                vertices.Add(newLeftFrontInner);

                var newRightFrontOuter = new Vector3(xxOuter, yyOuter, halfDepth);
                var newRightFrontInner = new Vector3(xxInner, yyInner, halfDepth);
                // The +z ring piece uses the same points in reverse order.
                vertices.Add(newRightFrontOuter);
                vertices.Add(oldRightFrontOuter);
                vertices.Add(oldRightFrontInner);
                vertices.Add(newRightFrontOuter);
                vertices.Add(oldRightFrontInner);
                vertices.Add(newRightFrontInner);

                // The outer rim rectangle between the old and new angle spans the full thickness.
                vertices.Add(oldLeftFrontOuter);
                vertices.Add(oldRightFrontOuter);
                vertices.Add(newRightFrontOuter);
                vertices.Add(oldLeftFrontOuter);
                vertices.Add(newRightFrontOuter);
                vertices.Add(newLeftFrontOuter);

                // The inner rim lists its points in the reverse order of the outer rim: Right
                // before Left.
                vertices.Add(oldRightFrontInner);
                vertices.Add(oldLeftFrontInner);
                vertices.Add(newLeftFrontInner);
                vertices.Add(oldRightFrontInner);
                vertices.Add(newLeftFrontInner);
                vertices.Add(newRightFrontInner);

                // x、Y轴方向的uv
                var newOnlyArcUV = new Vector2(xxOuter * xyScale + 0.5f, yyOuter * xyScale + 0.5f);
                var newOnlyArcUVInner = new Vector2(xxInner * xyScale + 0.5f, yyInner * xyScale + 0.5f);
                // Both face pieces use the planar mapping, with six UVs each, in the same order as
                // their vertices.
                uv.Add(oldOnlyArcUVInner);
                uv.Add(oldOnlyArcUV);
                uv.Add(newOnlyArcUV);
                uv.Add(oldOnlyArcUVInner);
                uv.Add(newOnlyArcUV);
                uv.Add(newOnlyArcUVInner);
                uv.Add(newOnlyArcUV);
                uv.Add(oldOnlyArcUV);
                uv.Add(oldOnlyArcUVInner);
                uv.Add(newOnlyArcUV);
                uv.Add(oldOnlyArcUVInner);
                uv.Add(newOnlyArcUVInner);

                // z轴方向的uv
                uv.Add(new Vector2(1, oldUvV));
                uv.Add(new Vector2(1, oldUvV));
                uv.Add(new Vector2(1, newUvV));
                uv.Add(new Vector2(1, oldUvV));
                uv.Add(new Vector2(1, newUvV));
                uv.Add(new Vector2(1, newUvV));

                uv.Add(new Vector2(1, oldUvV));
                uv.Add(new Vector2(1, oldUvV));
                uv.Add(new Vector2(1, newUvV));
                uv.Add(new Vector2(1, oldUvV));
                uv.Add(new Vector2(1, newUvV));
                uv.Add(new Vector2(1, newUvV));

                // All four edge points and both planar UVs move forward, so the next step starts
                // where this one ended.
                oldLeftFrontOuter = newLeftFrontOuter;
                oldLeftFrontInner = newLeftFrontInner;
                oldRightFrontOuter = newRightFrontOuter;
                oldRightFrontInner = newRightFrontInner;
                oldOnlyArcUV = newOnlyArcUV;
                oldOnlyArcUVInner = newOnlyArcUVInner;
                oldUvV = newUvV;
            }
            // The closing end face at the final angle spans inner to outer radius and is wound
            // opposite to the starting face.
            vertices.Add(oldRightFrontInner);
            vertices.Add(oldLeftFrontInner);
            vertices.Add(oldLeftFrontOuter);
            vertices.Add(oldRightFrontInner);
            vertices.Add(oldLeftFrontOuter);
            vertices.Add(oldRightFrontOuter);
            uv.Add(new Vector2(0, 0));
            uv.Add(new Vector2(0, 1));
            uv.Add(new Vector2(1, 1));
            uv.Add(new Vector2(0, 0));
            uv.Add(new Vector2(1, 1));
            uv.Add(new Vector2(1, 0));
            // Vertices are unshared here as well, so the triangle list is the vertex indices in
            // order, three at a time.
            triangles = new List<int>(vertices.Count);
            for (int i = 0, total = vertices.Count; i < total; i += 3) {
                triangles.Add(i);
                triangles.Add(i + 1);
                triangles.Add(i + 2);
            }
        }
    }
}
