using System.Collections.Generic;
using UnityEngine;

namespace PriviZo.FlyingText3D
{
    /// <summary>
    /// 凸多边形平面（如数字翻牌的底板）
    /// </summary>
    public static class ConvexPolygonPlaneMesh
    {
        /// <summary>
        /// 点按顺时针排列；doubleSide 时背面也有三角形
        /// </summary>
        public static GameObject CreateMesh(List<Vector3> points, Material material, Color32 color, bool doubleSide, int renderQueue)
        {
            var triangles = new List<int>();
            // A fan from the first point covers a convex polygon.
            for (var i = 1; i + 1 < points.Count; i++)
            {
                triangles.AddRange(new[] { 0, i, i + 1 });
                if (doubleSide)
                {
                    triangles.AddRange(new[] { 0, i + 1, i });
                }
            }
            var mesh = new Mesh { name = "ConvexPolygonPlane" };
            mesh.vertices = points.ToArray();
            mesh.triangles = triangles.ToArray();
            mesh.RecalculateBounds();
            var go = new GameObject("ConvexPolygonPlane");
            go.AddComponent<MeshFilter>().mesh = mesh;
            var renderer = go.AddComponent<MeshRenderer>();
            if (material != null)
            {
                material.color = color;
                material.renderQueue = renderQueue;
                renderer.material = material;
            }
            return go;
        }
    }
}
