/*
 * Builds or refills a cylinder mesh centred on the origin from sectorCount wedges. Each wedge has
 * a side quad and, when isCover is set, a top and a bottom cap triangle. Every triangle has its
 * own three vertices, so RecalculateNormals gives flat facets, and the mesh is also set on the
 * MeshCollider. Caps take uv from a disc fitted to the unit square, and the side's u falls from 2π
 * to 0 around the circle.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PriviZo.ThreeDChart
{

    /// <summary>
    /// 圆柱体生成器
    /// </summary>
    public class GenerateCylinder
    {
        /// <summary>
        /// 得到圆柱体立体图形
        /// </summary>
        /// <param name="oldModel">重用已经产生的gameObject</param>
        /// <param name="radius">圆柱体半径</param>
        /// <param name="height">圆柱体高度</param>
        /// <param name="material">材质</param>
        /// <param name="addMaterial">是否附加材质</param>
        /// <param name="sectorCount">扇形个数</param>
        /// <param name="isCover">是否生成圆柱体顶盖</param>
        /// <returns>圆柱体</returns>
        public static UnityEngine.GameObject GetModel(GameObject oldModel, float radius, float height, Material material = null, bool addMaterial = true, int sectorCount = 72, bool isCover = true)
        {

            //图形个数 扇形个数 循环次数 角度
            float totalDegress = 360;
            // halfAngle is the full angle of one wedge in radians; with the default 72 sectors
            // that is 5°.
            float oneDegress = 360.0f / sectorCount;
            float halfAngle = oneDegress * Mathf.Deg2Rad;

            // 生成圆柱体
            float halfCylinderHeight = height * 0.5f;
            // textXPer maps a rim offset of ±radius to ±0.5, so cap uv = offset * textXPer + 0.5
            // spans 0..1. The starting vZero (0, 0.5) is that mapping for the first rim point.
            float textXPer = 1f / radius * 0.5f;

            // uv用的输入坐标
            Vector2 vZero = new Vector2(0, 0.5f);
            // Side u starts at 2π and drops by 2π / sectorCount per sector, reaching 0 at the last
            // one.
            float oldX = Mathf.PI * 2; //uv.x zero
            float oldU = oldX;

            //柱体高
            Vector3 upCenter = new Vector3(0, halfCylinderHeight, 0);
            // The first rim point is (-radius, 0) in x,z, the point that angle fromRad = -π/2
            // gives, so the ring starts where sector 0 would end.
            Vector3 vZeroUp = new Vector3(-radius, halfCylinderHeight, 0);


            List<Vector3> vertices = null;
            if (isCover)
            {
                // Capacity is 12 vertices per sector with caps (6 for the caps, 6 for the side),
                // and 6 without.
                vertices = new List<Vector3>(sectorCount * 4 * 3);
            }
            else
            {
                vertices = new List<Vector3>(sectorCount * 2 * 3);
            }

            List<Vector2> uvs = new List<Vector2>(vertices.Count);

            Vector3 downCenter = new Vector3(0, -halfCylinderHeight, 0);
            Vector3 vZeroDown = new Vector3(-radius, -halfCylinderHeight, 0);
            float fromRad = -Mathf.PI * 0.5f;

            for (int i = 1; i <= sectorCount; i++)
            {
                //该扇形函数长度等于中心角a加R组成三角函数
                // Mathf.Sin: 求x弧度的正弦值
                // Mathf.Cos: 余弦值
                float offsetX = radius * Mathf.Sin(i * halfAngle + fromRad);
                float offsetZ = radius * Mathf.Cos(i * halfAngle + fromRad);

                float currentX = (1f - oneDegress * i / totalDegress) * oldX;
                Vector3 nextUpRound = new Vector3(offsetX, halfCylinderHeight, offsetZ);
                Vector3 nextDownRound = new Vector3(offsetX, -halfCylinderHeight, offsetZ);

                // The bottom cap lists its two rim points in the reverse order of the top cap, so
                // its triangles face the other way.
                if (isCover)
                {
                    // 绘制顶盖和底盖
                    vertices.Add(upCenter);
                    vertices.Add(vZeroUp);
                    vertices.Add(nextUpRound);
                    vertices.Add(downCenter);
                    vertices.Add(nextDownRound);
                    vertices.Add(vZeroDown);
                };
                //绘制侧面
                vertices.Add(vZeroUp);
                vertices.Add(vZeroDown);
                vertices.Add(nextDownRound);
                vertices.Add(vZeroUp);
                vertices.Add(nextDownRound);
                vertices.Add(nextUpRound);



                // vCircleEnd is the cap uv of the next rim point, and the cap uvs follow the
                // vertex order above. Side uvs use oldU for the previous edge and currentX for the
                // next.
                Vector2 vCircleEnd = new Vector2(offsetX * textXPer + 0.5f, offsetZ * textXPer + 0.5f);
                if (isCover)
                {
                    // uv
                    uvs.Add(new Vector2(0.5f, 0.5f));
                    uvs.Add(vZero);
                    uvs.Add(vCircleEnd);
                    uvs.Add(new Vector2(0.5f, 0.5f));
                    uvs.Add(vCircleEnd);
                    uvs.Add(vZero);
                }
                uvs.Add(new Vector2(oldU, 1));
                uvs.Add(new Vector2(oldU, 0));
                uvs.Add(new Vector2(currentX, 0));
                uvs.Add(new Vector2(oldU, 1));
                uvs.Add(new Vector2(currentX, 0));
                uvs.Add(new Vector2(currentX, 1));


                // The next sector starts from this sector's end point, both in space and in uv.
                vZeroUp = nextUpRound;
                vZeroDown = nextDownRound;
                vZero = vCircleEnd;
                oldU = currentX;

            }

            var triangles = new List<int>(vertices.Count);
            // Vertices are already listed in triangle order, so the indices are simply 0,1,2,
            // 3,4,5 and so on.
            for (var i = 0; i < vertices.Count; i += 3)
            {
                triangles.Add(i);
                triangles.Add(i + 1);
                triangles.Add(i + 2);
            }

            var isNew = false;
            var model = oldModel;
            if (model == null)
            {
                isNew = true;
                model = new GameObject("Cylinder", typeof(MeshFilter), typeof(MeshRenderer), typeof(MeshCollider));
            }


            UnityEngine.Mesh mesh = null;
            if (isNew)
            {
                mesh = new Mesh();
                mesh.vertices = vertices.ToArray();
                mesh.triangles = triangles.ToArray();
                model.GetComponent<MeshFilter>().mesh = mesh;
            }
            else
            {
                mesh = model.GetComponent<MeshFilter>().mesh;
                mesh.Clear();
                mesh.vertices = vertices.ToArray();
                mesh.triangles = triangles.ToArray();
            }

            mesh.uv = uvs.ToArray();
            mesh.RecalculateBounds();
            mesh.RecalculateNormals();
            if (addMaterial && material != null)
            {
                if (material != null && material.HasProperty("_MainTex"))
                {
                    Texture texture = material.GetTexture("_MainTex");
                    if (texture != null)
                    {
                        float diameter = radius * 2f;
                        // The texture scale is the diameter over the texture size; e.g. radius 1
                        // on a 256 texture gives 2/256. A zero radius is skipped, and a null
                        // material is never assigned.
                        if (diameter != 0f)
                        {
                            material.SetTextureScale("_MainTex", new Vector2(diameter / texture.width, diameter / texture.height));
                        }
                    }
                }
                model.GetComponent<MeshRenderer>().material = material;
            }
            model.GetComponent<MeshCollider>().sharedMesh = mesh;
            return model;
        }
    }
}
