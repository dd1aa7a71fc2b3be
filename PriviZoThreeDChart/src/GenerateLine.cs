/*
 * Extrudes a polyline into a tube mesh with a rectangular section: height runs across the line in
 * the XY plane and depth runs along Z. GetModel walks the points once, keeping the four corner
 * points of the previous cross-section and joining them to the next section with four faces.
 * Interior joints are mitred along a bisector found with VectorAngle, and start and end caps close
 * the tube. The mesh is written into a reused or new GameObject and, optionally, into its
 * MeshCollider.
 */
using System;
using UnityEngine;

namespace PriviZo.ThreeDChart
{
    /// <summary>
    ///   <para>生成线条.</para>
    /// </summary>
    public class GenerateLine
    {
        /// <summary>
        /// Returns oldModel or a new Line object, which also gets a MeshCollider when
        /// attachCollider is true. With fewer than two points the existing mesh is only cleared.
        /// </summary>
        public static GameObject GetModel(GameObject oldModel, Vector3[] points, float height, float depth, Material material, bool addMaterial = true, bool attachCollider = true)
        {
            bool isNew = false;
            GameObject gameObject = oldModel;
            if (gameObject == null)
            {
                isNew = true;
                gameObject = ((!attachCollider) ? new GameObject("Line", new Type[2]
                {
                    typeof(MeshFilter),
                    typeof(MeshRenderer)
                }) : new GameObject("Line", new Type[3]
                {
                    typeof(MeshFilter),
                    typeof(MeshRenderer),
                    typeof(MeshCollider)
                }));
            }
            if (points.Length > 1)
            {
                float totalLength = 0f;
                for (int i = 1; i < points.Length; i++)
                {
                    totalLength += (points[i] - points[i - 1]).magnitude;
                }

                float halfHeight = height * 0.5f;
                float halfDepth = depth * 0.5f;
                // Each segment adds four faces × 2 triangles × 3 vertices = 24, and the two end
                // caps add 6 each. Example: 3 points give 2 × 24 + 12 = 60 vertices.
                Vector3[] vertices = new Vector3[(points.Length - 1) * 8 * 3 + 12];
                int[] triangles = new int[vertices.Length];
                Vector2[] uvs = new Vector2[vertices.Length];
                Vector3 prevTopFront = Vector3.zero;
                Vector3 prevBottomFront = Vector3.zero;
                Vector3 prevTopBack = Vector3.zero;
                Vector3 prevBottomBack = Vector3.zero;
                int vertexIndex = 0;
                int uvIndex = 0;
                float walkedLength = 0f;
                for (int j = 0; j < points.Length - 1; j++)
                {
                    Vector3 start = points[j];
                    Vector3 end = points[j + 1];
                    float segmentLength = (end - start).magnitude;
                    Vector3 topFront;
                    Vector3 bottomFront;
                    Vector3 topBack;
                    Vector3 bottomBack;
                    if (j == 0)
                    {
                        // side is the first segment's direction turned 90° about the Z axis, so
                        // the first section stands across that segment. The start cap built from
                        // it gets six UVs of (0, 0).
                        Vector3 side = Quaternion.AngleAxis(90f, Vector3.back) * (start - end).normalized;
                        prevTopFront = start + side * halfHeight + Vector3.forward * halfDepth;
                        prevBottomFront = start - side * halfHeight + Vector3.forward * halfDepth;
                        prevTopBack = start + side * halfHeight + Vector3.back * halfDepth;
                        prevBottomBack = start - side * halfHeight + Vector3.back * halfDepth;
                        vertices[vertexIndex++] = prevBottomFront;
                        vertices[vertexIndex++] = prevTopFront;
                        vertices[vertexIndex++] = prevTopBack;
                        vertices[vertexIndex++] = prevBottomFront;
                        vertices[vertexIndex++] = prevTopBack;
                        vertices[vertexIndex++] = prevBottomBack;
                        for (int k = 0; k < 6; k++)
                        {
                            uvs[uvIndex++] = Vector3.zero;
                        }
                    }
                    if (j + 2 < points.Length)
                    {
                        // At an interior point the section lies along the bisector of the angle
                        // between the incoming and outgoing segments. Flipping the bisector to
                        // non-negative y keeps the top corners on the same side from joint to
                        // joint.
                        float angle = VectorAngle(start - end, points[j + 2] - end);
                        Vector3 bisector = (Quaternion.AngleAxis(angle * 0.5f, Vector3.back) * (start - end)).normalized;
                        if (bisector.y < 0f)
                        {
                            bisector = -bisector;
                        }
                        // Mitre length: dividing the half-height by sin(half angle) keeps the band
                        // halfHeight thick on both segments. A straight joint (180°) gives sin 90°
                        // = 1, so offset = halfHeight. A right angle gives halfHeight / sin 45° ≈
                        // 1.41 × halfHeight. As the line folds back toward 0°, the offset grows
                        // without bound.
                        float offset = halfHeight / Mathf.Sin(Mathf.Abs(angle) * 0.5f * ((float)Math.PI / 180f));
                        topFront = end + bisector * offset + Vector3.forward * halfDepth;
                        bottomFront = end - bisector * offset + Vector3.forward * halfDepth;
                        topBack = end + bisector * offset + Vector3.back * halfDepth;
                        bottomBack = end - bisector * offset + Vector3.back * halfDepth;
                    }
                    else
                    {
                        // The last point has no following segment, so its section stands across
                        // the final segment, as at the start.
                        Vector3 side = Quaternion.AngleAxis(90f, Vector3.back) * (start - end).normalized;
                        topFront = end + side * halfHeight + Vector3.forward * halfDepth;
                        bottomFront = end - side * halfHeight + Vector3.forward * halfDepth;
                        topBack = end + side * halfHeight + Vector3.back * halfDepth;
                        bottomBack = end - side * halfHeight + Vector3.back * halfDepth;
                    }
                    // Each segment gets four faces of two triangles: top, bottom, the +Z (forward)
                    // face and the -Z (back) face, each joining the previous section to the
                    // current one.
                    vertices[vertexIndex++] = prevTopBack;
                    vertices[vertexIndex++] = prevTopFront;
                    vertices[vertexIndex++] = topFront;
                    vertices[vertexIndex++] = prevTopBack;
                    vertices[vertexIndex++] = topFront;
                    vertices[vertexIndex++] = topBack;
                    vertices[vertexIndex++] = prevBottomFront;
                    vertices[vertexIndex++] = prevBottomBack;
                    vertices[vertexIndex++] = bottomBack;
                    vertices[vertexIndex++] = prevBottomFront;
                    vertices[vertexIndex++] = bottomBack;
                    vertices[vertexIndex++] = bottomFront;
                    vertices[vertexIndex++] = prevTopFront;
                    vertices[vertexIndex++] = prevBottomFront;
                    vertices[vertexIndex++] = bottomFront;
                    vertices[vertexIndex++] = prevTopFront;
                    vertices[vertexIndex++] = bottomFront;
                    vertices[vertexIndex++] = topFront;
                    vertices[vertexIndex++] = prevBottomBack;
                    vertices[vertexIndex++] = prevTopBack;
                    vertices[vertexIndex++] = topBack;
                    vertices[vertexIndex++] = prevBottomBack;
                    vertices[vertexIndex++] = topBack;
                    vertices[vertexIndex++] = bottomBack;
                    // V is the fraction of the total length walked, so a texture runs once along
                    // the whole line. Example: points (0,0), (3,0), (3,4) give a total of 7;
                    // segment one spans V 0 to 3/7 ≈ 0.43 and segment two 0.43 to 1. If all points
                    // coincide, totalLength is 0 and these divisions yield NaN.
                    float startV = walkedLength / totalLength;
                    float endV = (walkedLength + segmentLength) / totalLength;
                    for (int l = 0; l < 4; l++)
                    {
                        uvs[uvIndex++] = new Vector2(1f, startV);
                        uvs[uvIndex++] = new Vector2(0f, startV);
                        uvs[uvIndex++] = new Vector2(0f, endV);
                        uvs[uvIndex++] = new Vector2(1f, startV);
                        uvs[uvIndex++] = new Vector2(0f, endV);
                        uvs[uvIndex++] = new Vector2(1f, endV);
                    }
                    // The current section becomes the previous one for the next segment, so
                    // adjacent segments share corner positions.
                    walkedLength += segmentLength;
                    prevTopFront = topFront;
                    prevBottomFront = bottomFront;
                    prevTopBack = topBack;
                    prevBottomBack = bottomBack;
                }
                // End cap closing the last section, with UVs of (1, 1).
                vertices[vertexIndex++] = prevBottomBack;
                vertices[vertexIndex++] = prevTopBack;
                vertices[vertexIndex++] = prevTopFront;
                vertices[vertexIndex++] = prevBottomBack;
                vertices[vertexIndex++] = prevTopFront;
                vertices[vertexIndex++] = prevBottomFront;
                for (int m = 0; m < 6; m++)
                {
                    uvs[uvIndex++] = Vector3.one;
                }
                int triangleIndex = 0;
                // No vertex is shared, so the index list is simply 0, 1, 2, … up to the vertex
                // count.
                for (int n = 0; n < triangles.Length; n += 3)
                {
                    triangles[triangleIndex++] = n;
                    triangles[triangleIndex++] = n + 1;
                    triangles[triangleIndex++] = n + 2;
                }
                Mesh mesh;
                if (isNew)
                {
                    mesh = new Mesh();
                    mesh.vertices = vertices;
                    mesh.triangles = triangles;
                    gameObject.GetComponent<MeshFilter>().mesh = mesh;
                }
                else
                {
                    MeshFilter meshFilter = gameObject.GetComponent<MeshFilter>();
                    mesh = meshFilter.mesh;
                    // Clearing before assigning drops the old indices, so a vertex array of a new
                    // length can be set.
                    meshFilter.mesh.Clear();
                    meshFilter.mesh.vertices = vertices;
                    meshFilter.mesh.triangles = triangles;
                }
                mesh.uv = uvs;
                mesh.RecalculateBounds();
                mesh.RecalculateNormals();
                if (attachCollider)
                {
                    MeshCollider meshCollider = gameObject.GetComponent<MeshCollider>();
                    // A collider is added here if missing. Any MeshCollider, including the one
                    // created by the constructor, is given the rebuilt mesh.
                    if (meshCollider == null)
                    {
                        meshCollider = gameObject.AddComponent<MeshCollider>();
                    }
                    // Resetting sharedMesh to null before assigning the same mesh object makes the
                    // collider rebuild from the changed geometry.
                    meshCollider.sharedMesh = null;
                    meshCollider.sharedMesh = mesh;
                }
                if (addMaterial)
                {
                    gameObject.GetComponent<MeshRenderer>().material = material;
                }
            }
            else
            {
                // Fewer than two points: the mesh is emptied, and the collider's sharedMesh and
                // the material stay as they were.
                MeshFilter meshFilter = gameObject.GetComponent<MeshFilter>();
                meshFilter.mesh.Clear();
                meshFilter.mesh.RecalculateBounds();
                meshFilter.mesh.RecalculateNormals();
            }
            return gameObject;
        }

        /// <summary>
        /// Signed angle in degrees between two directions in XY; the Vector3 arguments convert to
        /// Vector2, dropping z. Vector2.Angle gives 0 to 180, and the sign is negative when the 2D
        /// cross product is positive. Example: from (1, 0) to (0, 1) gives cross z = 1 and returns
        /// -90; to (0, -1) it returns 90.
        /// </summary>
        private static float VectorAngle(Vector2 from, Vector2 to)
        {
            Vector3 cross = Vector3.Cross(@from, to);
            float angle = Vector2.Angle(@from, to);
            return (!(cross.z > 0f)) ? angle : (0f - angle);
        }
    }
}
