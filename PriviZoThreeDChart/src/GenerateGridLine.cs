/*
 * Builds one Unity mesh of a rectangular grid of thin tubes centred on the origin, with evenly
 * spaced vertical tubes, horizontal tubes and one curved patch at the top-right corner, merged
 * into a single GameObject. VerticalCylinder, HorizontalCylinder and Corner each return their own
 * vertex, index and UV lists, and their indices are already offset by the number of vertices
 * gathered before them, so GetModel only appends. Every triangle has its own three vertices, so
 * indices count upward and the recalculated normals are flat per face. A passed-in object is
 * reused by clearing and refilling its mesh; otherwise a new one is created.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PriviZo.ThreeDChart
{
    /// <summary>
    ///   <para>生成网格线.</para>
    /// </summary>
    public class GenerateGridLine
    {
        /// <summary>
        /// Number of 45-degree sectors in each tube's ring: 8 × 45° closes the full 360°, and each
        /// sector adds 6 vertices, so one tube holds 48.
        /// </summary>
        private const int TOTAL_SECTOR_COUNT = 8;

        /// <summary>
        /// Returns oldModel refilled, or a new GameObject named GridLine when it is null. A
        /// passed-in object must already carry a MeshFilter and a MeshRenderer, because both are
        /// fetched with GetComponent. The material is assigned only when addMaterial is true.
        /// </summary>
        public static GameObject GetModel(GameObject oldModel, float width, float height, float lineRadius, int horizontalTickCount, int verticalTickCount, Material material, bool addMaterial = true)
        {
            // Spacing divides each side into tickCount + 1 gaps. Example: width 10 with 4 ticks
            // gives a spacing of 2, so vertical tubes sit at x = -3, -1, 1, 3 and 5; the last is
            // the right edge, and no tube is placed at the left edge x = -5.
            float distance_horizontal = width / ((float)horizontalTickCount + 1);
            float distance_vertical1 = height / ((float)verticalTickCount + 1);
            float halfHeight = height * 0.5f;
            float halfWidth = width * 0.5f;
            float x = -halfWidth + distance_horizontal;
            float y = -halfHeight + distance_vertical1;

            List<Vector3> allVertices = new List<Vector3>();
            List<int> allTriangles = new List<int>();
            List<Vector2> allUvs = new List<Vector2>();
            // Runs horizontalTickCount + 1 times. allVertices.Count is read before the append, so
            // the new tube's indices start right after the vertices already gathered.
            for (int i = 1; i < horizontalTickCount + 2; i++)
            {
                VerticalCylinder(lineRadius, halfHeight, x, allVertices.Count, out List<Vector3> vertices, out List<int> triangles, out List<Vector2> uv);
                allVertices.AddRange(vertices.ToArray());
                allTriangles.AddRange(triangles.ToArray());
                allUvs.AddRange(uv.ToArray());
                x += distance_horizontal;
            }

            for (int i = 1; i < verticalTickCount + 2; i++)
            {
                HorizontalCylinder(lineRadius, halfWidth, y, allVertices.Count, out List<Vector3> vertices, out List<int> triangles, out List<Vector2> uv);
                allVertices.AddRange(vertices.ToArray());
                allTriangles.AddRange(triangles.ToArray());
                allUvs.AddRange(uv.ToArray());
                y += distance_vertical1;
            }

            // Runs once with j = 0, so rotateAngle is 0 and the only corner patch sits at
            // (halfWidth, halfHeight), where the last vertical tube meets the last horizontal
            // tube.
            for (int j = 0; j < 1; j++)
            {
                Corner(lineRadius, allVertices.Count, j * 90, halfWidth, halfHeight, out List<Vector3> vertices, out List<int> triangles, out List<Vector2> uv);
                allVertices.AddRange(vertices.ToArray());
                allTriangles.AddRange(triangles.ToArray());
                allUvs.AddRange(uv.ToArray());
            }

            bool isNew = false;
            GameObject gameObject = oldModel;
            if (gameObject == null)
            {
                isNew = true;
                gameObject = new GameObject("GridLine", new Type[2]
                {
                    typeof(MeshFilter),
                    typeof(MeshRenderer)
                });
            }

            Mesh mesh = null;
            if (isNew)
            {
                mesh = new Mesh();
                mesh.vertices = allVertices.ToArray();
                mesh.triangles = allTriangles.ToArray();
                gameObject.GetComponent<MeshFilter>().mesh = mesh;
            }
            else
            {
                // The existing mesh is cleared first so its old triangle indices are dropped
                // before a vertex array of a different length is assigned; Unity rejects triangles
                // that index past the vertex array.
                mesh = gameObject.GetComponent<MeshFilter>().mesh;
                mesh.Clear();
                mesh.vertices = allVertices.ToArray();
                mesh.triangles = allTriangles.ToArray();
            }

            // UVs are set after the vertices, because Unity requires the UV array length to equal
            // the vertex count.
            mesh.uv = allUvs.ToArray();

            mesh.RecalculateBounds();
            mesh.RecalculateNormals();
            if (addMaterial)
            {
                gameObject.GetComponent<MeshRenderer>().material = material;
            }

            return gameObject;
        }

        /// <summary>
        /// Builds a tube around a vertical axis at x = xPosition, z = 0, spanning y = -halfHeight
        /// to halfHeight. The ring starts at angle 0, the point at z = radius. Each sector adds one
        /// quad between the previous and current top/bottom points, as two triangles.
        /// </summary>
        public static void VerticalCylinder(float radius, float halfHeight, float xPosition, int trianglesStartIndex, out List<Vector3> vertices, out List<int> triangles, out List<Vector2> uv)
        {
            float fullAngle = 360f;
            float sectorAngle = 45f;
            int sectorCount = TOTAL_SECTOR_COUNT;
            float sectorRadians = sectorAngle * ((float)Math.PI / 180f);
            float previousU = 1f;
            Vector3 previousTop = new Vector3(xPosition, halfHeight, radius);
            vertices = new List<Vector3>(sectorCount * 2 * 3);
            uv = new List<Vector2>(vertices.Count);
            Vector3 previousBottom = new Vector3(xPosition, 0f - halfHeight, radius);
            for (int sector = 1; sector <= sectorCount; sector++)
            {
                float offsetX;
                float offsetZ;
                // The last sector's angle is (sectorCount - 1) × 45° plus the remainder 360 - 7 ×
                // 45 = 45, giving exactly 360°, so the ring ends where it began.
                if (sector == sectorCount)
                {
                    float lastAngle = fullAngle - sectorAngle * (sectorCount - 1);
                    offsetX = radius * Mathf.Sin((sector - 1) * sectorRadians + lastAngle * ((float)Math.PI / 180f));
                    offsetZ = radius * Mathf.Cos((sector - 1) * sectorRadians + lastAngle * ((float)Math.PI / 180f));
                }
                else
                {
                    offsetX = radius * Mathf.Sin(sector * sectorRadians);
                    offsetZ = radius * Mathf.Cos(sector * sectorRadians);
                }
                Vector3 top = new Vector3(offsetX + xPosition, halfHeight, offsetZ);
                Vector3 bottom = new Vector3(offsetX + xPosition, 0f - halfHeight, offsetZ);
                vertices.Add(previousTop);
                vertices.Add(previousBottom);
                vertices.Add(bottom);
                vertices.Add(previousTop);
                vertices.Add(bottom);
                vertices.Add(top);
                float currentU = 0f;
                // U falls from 1 to 0 around the ring: sector 1 ends at 1 - 45/360 = 0.875, sector
                // 2 at 0.75, and the last sector is set to 0 rather than computed. V is 1 at the
                // top edge and 0 at the bottom.
                currentU = ((sector != sectorCount) ? (1f - sectorAngle * sector / fullAngle) : 0f);
                uv.Add(new Vector2(previousU, 1f));
                uv.Add(new Vector2(previousU, 0f));
                uv.Add(new Vector2(currentU, 0f));
                uv.Add(new Vector2(previousU, 1f));
                uv.Add(new Vector2(currentU, 0f));
                uv.Add(new Vector2(currentU, 1f));
                previousTop = top;
                previousBottom = bottom;
                previousU = currentU;
            }

            // Each group of three vertices is one triangle, so indices are consecutive from
            // trianglesStartIndex; a tube added after 48 existing vertices uses 48 to 95.
            triangles = new List<int>(vertices.Count);
            for (int i = 0; i < vertices.Count; i += 3)
            {
                triangles.Add(trianglesStartIndex + i);
                triangles.Add(trianglesStartIndex + i + 1);
                triangles.Add(trianglesStartIndex + i + 2);
            }
        }

        /// <summary>
        /// Same scheme for a tube along X. Here halfHeight receives half the grid width, the ring
        /// lies in the YZ plane around y = yPosition, and U rises from 0 to 1, with the last sector
        /// pinned to 1.
        /// </summary>
        private static void HorizontalCylinder(float radius, float halfHeight, float yPosition, int trianglesStartIndex, out List<Vector3> vertices, out List<int> triangles, out List<Vector2> uv)
        {
            float fullAngle = 360f;
            float sectorAngle = 45f;
            int sectorCount = TOTAL_SECTOR_COUNT;
            float sectorRadians = sectorAngle * ((float)Math.PI / 180f);
            float previousU = 0f;
            Vector3 previousRight = new Vector3(halfHeight, yPosition, radius);
            vertices = new List<Vector3>(sectorCount * 2 * 3);
            uv = new List<Vector2>(vertices.Count);
            Vector3 previousLeft = new Vector3(0f - halfHeight, yPosition, radius);
            for (int sector = 1; sector <= sectorCount; sector++)
            {
                float offsetY;
                float offsetZ;
                float currentU;
                if (sector == sectorCount)
                {
                    float lastAngle = fullAngle - sectorAngle * (sectorCount - 1);
                    offsetY = radius * Mathf.Sin((sector - 1) * sectorRadians + lastAngle * ((float)Math.PI / 180f));
                    offsetZ = radius * Mathf.Cos((sector - 1) * sectorRadians + lastAngle * ((float)Math.PI / 180f));
                    currentU = 1f;
                }
                else
                {
                    offsetY = radius * Mathf.Sin(sector * sectorRadians);
                    offsetZ = radius * Mathf.Cos(sector * sectorRadians);
                    currentU = sectorAngle * sector / fullAngle;
                }

                Vector3 right = new Vector3(halfHeight, offsetY + yPosition, offsetZ);
                Vector3 left = new Vector3(0f - halfHeight, offsetY + yPosition, offsetZ);
                vertices.Add(left);
                vertices.Add(previousLeft);
                vertices.Add(previousRight);
                vertices.Add(left);
                vertices.Add(previousRight);
                vertices.Add(right);

                uv.Add(new Vector2(previousU, 1f));
                uv.Add(new Vector2(previousU, 0f));
                uv.Add(new Vector2(currentU, 0f));
                uv.Add(new Vector2(previousU, 1f));
                uv.Add(new Vector2(currentU, 0f));
                uv.Add(new Vector2(currentU, 1f));
                previousRight = right;
                previousLeft = left;
                previousU = currentU;
            }

            triangles = new List<int>(vertices.Count);
            for (int i = 0; i < vertices.Count; i += 3)
            {
                triangles.Add(trianglesStartIndex + i);
                triangles.Add(trianglesStartIndex + i + 1);
                triangles.Add(trianglesStartIndex + i + 2);
            }
        }

        /// <summary>
        /// Fills the outside of the corner where a horizontal and a vertical tube meet at
        /// (xPosition, yPosition). For each angle θ from 0° to 180°, vertical is (x, y + r·sinθ,
        /// r·cosθ), on the upper half of the horizontal tube's section, and horizontal is (x +
        /// r·sinθ, y, r·cosθ), on the +x half of the vertical tube's section. Both start at z =
        /// +radius and end at z = -radius, and the strip joins them.
        /// </summary>
        private static void Corner(float radius, int trianglesStartIndex, int rotateAngle, float xPosition, float yPosition, out List<Vector3> vertices, out List<int> triangles, out List<Vector2> uv)
        {
            vertices = new List<Vector3>();
            triangles = new List<int>();
            uv = new List<Vector2>();
            float arcAngle = 180f;
            float sectorAngle = 45f;
            // CeilToInt(180 / 45) gives 4 sectors. The last sector takes the remainder through
            // lastAngle, here 180 - 3 × 45 = 45.
            int sectorCount = Mathf.CeilToInt(arcAngle / sectorAngle);
            float sectorRadians = sectorAngle * ((float)Math.PI / 180f);
            Vector3 previousVertical = new Vector3(xPosition, yPosition, radius);
            Vector3 previousHorizontal = previousVertical;
            // A nonzero rotateAngle turns every point about the -Z axis through the origin, not
            // about the corner.
            if (rotateAngle != 0)
            {
                previousVertical = Quaternion.AngleAxis(rotateAngle, Vector3.back) * previousVertical;
                previousHorizontal = previousVertical;
            }

            for (int i = 1; i <= sectorCount; i++)
            {
                float offset;
                float depth;
                if (i == sectorCount)
                {
                    float lastAngle = arcAngle - sectorAngle * (sectorCount - 1);
                    offset = radius * Mathf.Sin((i - 1) * sectorRadians + lastAngle * ((float)Math.PI / 180f));
                    depth = radius * Mathf.Cos((i - 1) * sectorRadians + lastAngle * ((float)Math.PI / 180f));
                }
                else
                {
                    offset = radius * Mathf.Sin(i * sectorRadians);
                    depth = radius * Mathf.Cos(i * sectorRadians);
                }
                Vector3 vertical = new Vector3(xPosition, offset + yPosition, depth);
                Vector3 horizontal = new Vector3(offset + xPosition, yPosition, depth);
                if (rotateAngle != 0)
                {
                    vertical = Quaternion.AngleAxis(rotateAngle, Vector3.back) * vertical;
                    horizontal = Quaternion.AngleAxis(rotateAngle, Vector3.back) * horizontal;
                }

                vertices.Add(vertical);
                vertices.Add(previousVertical);
                vertices.Add(previousHorizontal);
                vertices.Add(vertical);
                vertices.Add(previousHorizontal);
                vertices.Add(horizontal);

                // Every corner vertex gets UV (1, 1); Vector3.one converts implicitly to Vector2.
                uv.Add(Vector3.one);
                uv.Add(Vector3.one);
                uv.Add(Vector3.one);
                uv.Add(Vector3.one);
                uv.Add(Vector3.one);
                uv.Add(Vector3.one);

                previousVertical = vertical;
                previousHorizontal = horizontal;
            }

            triangles = new List<int>(vertices.Count);
            for (int j = 0; j < vertices.Count; j += 3)
            {
                triangles.Add(trianglesStartIndex + j);
                triangles.Add(trianglesStartIndex + j + 1);
                triangles.Add(trianglesStartIndex + j + 2);
            }
        }
    }
}
