/*
 * Builds or refills a box mesh centred on the origin with the given width, height and depth, and
 * fits the requested collider to it. Each face has its own four vertices, so normals come out
 * flat. The material's main texture is scaled by the width. Given a reused object, the same
 * GameObject and mesh are refilled rather than replaced.
 */
using UnityEngine;

namespace PriviZo.ThreeDChart
{

    /// <summary>
    /// 立方体生成器
    /// </summary>
    public class GenerateCube
    {
        /// <summary>
        /// 获取立方体立体图形
        /// </summary>
        /// <param name="oldModel">重用已经产生的gameObject</param>
        /// <param name="width">要生成的立方体宽度</param>
        /// <param name="height">要生成的立方体高度</param>
        /// <param name="depth">要生成的立方体深度</param>
        /// <param name="material">材质</param>
        /// <param name="colliderType">碰撞类型</param>
        /// <returns>立方体</returns>
        public static UnityEngine.GameObject GetModel(UnityEngine.GameObject oldModel, float width, float height, float depth, Material material, ChartColliderType colliderType = ChartColliderType.BoxCollider, bool addMaterial = true)
        {

            var isNew = false;
            var model = oldModel;
            if (model == null)
            {
                isNew = true;
                // For any other collider type, type stays null and no collider component is
                // added.
                System.Type type = null;
                // Only a new object gets a collider here; a reused one keeps whatever it already
                // has.
                if (colliderType == ChartColliderType.BoxCollider)
                {
                    type = typeof(BoxCollider);
                }
                else if (colliderType == ChartColliderType.MeshCollider)
                {
                    type = typeof(MeshCollider);
                }


                model = type != null ? new GameObject("Cube", typeof(MeshFilter), typeof(MeshRenderer), type) : new GameObject("Cube", typeof(MeshFilter), typeof(MeshRenderer));
            }

            // The mesh always extends half the absolute height up and down from the centre;
            // callers use the signed height only for placement.
            if (height < 0f)
            {
                height = -height;
            }

            UnityEngine.Mesh mesh = null;

            float halfWidth = width * 0.5f;
            float halfDepth = depth * 0.5f;
            float halfHeight = height * 0.5f;


            Vector3 p1 = new Vector3(-halfWidth, -halfHeight, -halfDepth);
            Vector3 p2 = new Vector3(-halfWidth, halfHeight, -halfDepth);
            Vector3 p3 = new Vector3(halfWidth, halfHeight, -halfDepth);
            Vector3 p4 = new Vector3(halfWidth, -halfHeight, -halfDepth);
            //后
            Vector3 p5 = new Vector3(-halfWidth, -halfHeight, halfDepth);
            Vector3 p6 = new Vector3(-halfWidth, halfHeight, halfDepth);
            Vector3 p7 = new Vector3(halfWidth, halfHeight, halfDepth);
            Vector3 p8 = new Vector3(halfWidth, -halfHeight, halfDepth);


            // Six faces of four corners each: back (z+), front (z-), top, bottom, left (x-) and
            // right (x+), for 24 vertices.
            Vector3[] vertices = new[] {
                p8, p7, p6, p5,

                // 前
                p1, p2, p3, p4,

                p2, p6, p7, p3,

                p5, p1, p4,  p8,

                p5, p6,p2, p1,

                p4, p3, p7, p8,

            };
            int[] triangles = new int[36];

            Vector2[] uvs = new Vector2[vertices.Length];
            int uvIndex = 0;
            int indexTri = 0;
            // Each group of four becomes two triangles, (0,1,2) and (0,2,3), filling all 36
            // indices. The top (i 8) maps every corner to uv (1,1) and the bottom (i 12) to (0,0),
            // so each takes a single texture point. The other four faces get the whole unit
            // square.
            for (int i = 0; i < vertices.Length; i += 4)
            {
                triangles[indexTri++] = i;
                triangles[indexTri++] = i + 1;
                triangles[indexTri++] = i + 2;

                triangles[indexTri++] = i;
                triangles[indexTri++] = i + 2;
                triangles[indexTri++] = i + 3;
                if (i == 8)
                {
                    uvs[uvIndex++] = Vector2.one;
                    uvs[uvIndex++] = Vector2.one;
                    uvs[uvIndex++] = Vector2.one;
                    uvs[uvIndex++] = Vector2.one;
                }
                else if (i == 12)
                {
                    uvs[uvIndex++] = Vector2.zero;
                    uvs[uvIndex++] = Vector2.zero;
                    uvs[uvIndex++] = Vector2.zero;
                    uvs[uvIndex++] = Vector2.zero;
                }
                else
                {
                    uvs[uvIndex++] = Vector2.zero;
                    uvs[uvIndex++] = new Vector2(0f, 1f);
                    uvs[uvIndex++] = Vector2.one;
                    uvs[uvIndex++] = new Vector2(1f, 0f);
                }
            }
            // A reused mesh is cleared first, so old triangle indices are dropped before the new
            // vertices are set.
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
                if (material != null && material.HasProperty("_MainTex"))
                {
                    Texture texture = material.GetTexture("_MainTex");
                    // The scale is written onto the passed material itself: width over the
                    // texture's pixel size. E.g. width 2 on a 512 by 512 texture gives 2/512 on
                    // both axes. A zero width is skipped.
                    if (texture != null && width != 0f)
                    {
                        material.SetTextureScale("_MainTex", new Vector2(width / texture.width, width / texture.height));
                    }
                }
                model.GetComponent<MeshRenderer>().material = material;
            }
            // The box collider gets the current size every time, reused objects included; a mesh
            // collider gets the rebuilt mesh.
            if (colliderType == ChartColliderType.BoxCollider)
            {
                model.GetComponent<BoxCollider>().size = new Vector3(width, height, depth);
            }
            else if (colliderType == ChartColliderType.MeshCollider)
            {
                model.GetComponent<MeshCollider>().sharedMesh = mesh;
            }
            return model;
        }
    }
}
