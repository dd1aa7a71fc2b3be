/*
 * Builds or refills a pyramid mesh: a rectangular base, length wide and depth deep, with an apex
 * above its centre. The base and apex heights follow an equilateral triangle of side length. Every
 * triangle gets its own three vertices, so normals come out flat per face. The same mesh is also
 * given to the MeshCollider.
 */
using UnityEngine;

namespace PriviZo.ThreeDChart
{
    /// <summary>
    /// 箭头生成器
    /// </summary>
    public class GenerateArrow
    {
        /// <summary>
        /// 得到箭头立体图形
        /// </summary>
        /// <param name="oldModel">重用已经产生的gameObject</param>
        /// <param name="length">顶部长度</param>
        /// <param name="depth">厚度</param>
        /// <param name="material">材质球</param>
        /// <param name="addMaterial">是否附加材质</param>
        /// <returns></returns>
        public static GameObject GetModel(GameObject oldModel, float length, float depth, Material material, bool addMaterial = true)
        {

            var isNew = false;
            var model = oldModel;
            if (model == null)
            {
                isNew = true;
                model = new GameObject("Arrow", typeof(MeshFilter), typeof(MeshRenderer), typeof(MeshCollider));
            }

            UnityEngine.Mesh mesh = null;

            // doubleDepth holds half the depth, so the base spans the full depth along z, centred
            // on zero.
            float doubleDepth = depth * 0.5f;

            // height is that of an equilateral triangle with side length. The base sits at
            // -height/3 and the apex at 2·height/3, putting the centroid at y = 0. E.g. length 2
            // gives height ≈ 1.732, base y ≈ -0.577 and apex y ≈ 1.155.
            float height = Mathf.Sqrt(3f) * 0.5f * length;
            Vector3 p1 = new Vector3(-length * 0.5f, -height / 3f, -doubleDepth);
            Vector3 p2 = new Vector3(+length * 0.5f, -height / 3f, -doubleDepth);
            Vector3 p4 = new Vector3(0f, height * 2f / 3f, 0f);
            Vector3 p3 = new Vector3(-length * 0.5f, -height / 3f, +doubleDepth);
            Vector3 p5 = new Vector3(+length * 0.5f, -height / 3f, +doubleDepth);
            // Four side faces each run base corner, apex, base corner; two triangles then cover
            // the base, for 18 vertices in all.
            Vector3[] vertices = new[] {

                // 正面
                p1,
                p4,
                p2,
                p2,
                p4,
                p5,
                p5,
                p4,
                p3,
                // 后面
                p3,
                p4,
                p1,
                // 底部
                p3,
                p1,
                p2,
                p3,
                p2,
                p5,

            };

            var triangles = new int[vertices.Length];
            Vector2[] uvs = new Vector2[vertices.Length];
            int triangle = 0;
            int uvIndex = 0;
            // Consecutive triples become triangles. Side faces map both base corners to uv (0,0)
            // and the apex to (0.5,1); the two base triangles at i 12 and 15 together cover the
            // unit square.
            for (int i = 0; i < vertices.Length; i += 3)
            {
                triangles[triangle++] = i;
                triangles[triangle++] = i + 1;
                triangles[triangle++] = i + 2;
                if (i < 12)
                {
                    uvs[uvIndex++] = Vector2.zero;
                    uvs[uvIndex++] = new Vector2(0.5f, 1f);
                    uvs[uvIndex++] = Vector2.zero;
                }
                else if (i == 12)
                {
                    uvs[uvIndex++] = Vector2.zero;
                    uvs[uvIndex++] = new Vector2(0f, 1f);
                    uvs[uvIndex++] = Vector2.one;
                }
                else if (i == 15)
                {
                    uvs[uvIndex++] = Vector2.zero;
                    uvs[uvIndex++] = Vector2.one;
                    uvs[uvIndex++] = new Vector2(1f, 0f);
                }
            }
            // A new model gets a new mesh. A reused one has its mesh cleared first, so the old
            // triangle indices are dropped before the new vertex array is set.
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
            }
            mesh.uv = uvs;
            mesh.RecalculateBounds();
            mesh.RecalculateNormals();
            if (addMaterial)
            {
                model.GetComponent<MeshRenderer>().material = material;
            }

            // The collider gets the rebuilt mesh, so hits follow the new shape.
            model.GetComponent<MeshCollider>().sharedMesh = mesh;
            return model;
        }
    }
}
