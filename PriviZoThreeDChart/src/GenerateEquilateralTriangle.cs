/*
 * Builds or refills a triangular prism: an equilateral triangle of side length, centred on its
 * centroid, extruded depth along z. Six shared vertices carry all eight triangles, and the mesh is
 * also set on the MeshCollider.
 */
using UnityEngine;

namespace PriviZo.ThreeDChart
{
    /// <summary>
    /// 生成等边三角形
    /// </summary>
    public class GenerateEquilateralTriangle
    {
        /// <summary>
        /// 得到等边立体三角形图形
        /// </summary>
        /// <param name="oldModel">重用已经产生的gameObject</param>
        /// <param name="length">顶部长度</param>
        /// <param name="depth">厚度</param>
        /// <param name="material">材质球</param>
        /// <param name="addMaterial">是否附加材质</param>
        /// <returns></returns>
        public static UnityEngine.GameObject GetModel(UnityEngine.GameObject oldModel, float length, float depth, Material material, bool addMaterial = true)
        {

            var isNew = false;
            var model = oldModel;
            if (model == null)
            {
                isNew = true;
                model = new GameObject("Triangle", typeof(MeshFilter), typeof(MeshRenderer), typeof(MeshCollider));
            }

            UnityEngine.Mesh mesh = null;

            float doubleDepth = depth * 0.5f;

            // The triangle height is √3/2 · length, with the base at -height/3 and the apex at
            // 2·height/3; e.g. length 2 puts the base at y ≈ -0.577 and the apex at y ≈ 1.155.
            float height = Mathf.Sqrt(3f) * 0.5f * length;
            Vector3 p1 = new Vector3(-length * 0.5f, -height / 3f, -doubleDepth);
            Vector3 p2 = new Vector3(0f, height * 2f / 3f, -doubleDepth);
            Vector3 p3 = new Vector3(length * 0.5f, -height / 3f, -doubleDepth);
            Vector3 p4 = new Vector3(-length * 0.5f, -height / 3f, +doubleDepth);
            Vector3 p5 = new Vector3(0f, height * 2f / 3f, +doubleDepth);
            Vector3 p6 = new Vector3(+length * 0.5f, -height / 3f, +doubleDepth);
            // The front triangle p1, p2, p3 at -z and the back triangle p6, p5, p4 at +z take
            // indices 0-2 and 3-5.
            Vector3[] vertices = new[] { p1, p2, p3, p6, p5, p4 };

            // Two triangles close the front and back ends, and two cover each of the three sides.
            // Because the vertices are shared, RecalculateNormals averages them across faces, so
            // edges are not shaded as sharp creases. No uv is set.
            var triangles = new int[24]
            {
                0, 1, 2 ,
                3, 2, 1 ,
                3, 1, 4 ,
                0, 5, 4 ,
                0, 4, 1 ,
                0, 2, 3 ,
                0, 3, 5 ,
                3, 4, 5
            };
            // A reused mesh is cleared before the new arrays are set, so its old triangle indices
            // are dropped first.
            if (isNew)
            {
                mesh = new Mesh();
                mesh.vertices = vertices;
                mesh.triangles = triangles;
                model.GetComponent<MeshFilter>().mesh = mesh;
            }
            else
            {
                mesh = model.GetComponent<MeshFilter>().mesh;
                mesh.Clear();
                mesh.vertices = vertices;
                mesh.triangles = triangles;
                mesh.RecalculateBounds();
            }
            mesh.RecalculateBounds();
            mesh.RecalculateNormals();
            if (addMaterial)
            {
                model.GetComponent<MeshRenderer>().material = material;
            }

            model.GetComponent<MeshCollider>().sharedMesh = mesh;
            return model;
        }
    }
}
