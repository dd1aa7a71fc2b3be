/*
 * Bends every mesh under a game object along a circular arc, turning each vertex's position along
 * the text into an angle on that arc. SetBlend chooses the arc's start angle and offset from the
 * anchor and the text direction. It then rewrites each mesh from a cached copy of the vertices the
 * mesh had when first seen, so repeated calls with new angles bend from the same originals instead
 * of compounding. The cache lives on the instance.
 */
using System.Collections.Generic;
using UnityEngine;

using PriviZo.ActionComponent;
using PriviZo.FlyingText3D;

namespace SylaTec
{
    internal class DoTextBlend
    {
        /// <summary>
        /// Maps each mesh to the vertices it had when SetBlend first met it; SetBlend never writes
        /// into these arrays.
        /// </summary>
        public Dictionary<Mesh, Vector3[]> originalVertices
        {
            get
            {
                return _meshVertices;
            }
        }
        public void SetBlend(GameObject obj, float angle, BlendDirection direction, BlendAnchor anchor, TextDirection textDirection, float textWidth, float leftX, float offset)
        {
            // The radius is chosen so that an arc of angle degrees is textWidth long. For example,
            // textWidth 2 and angle 90 give 2 * 360 / 90 / 2π ≈ 1.27, and a quarter circle of that
            // radius is 2 long. angle must not be 0, since it is a divisor here.
            float radius = textWidth * 360f / angle / (2 * Mathf.PI);
            float val = 1f / textWidth;

            float startAngle = 0;
            switch (anchor)
            {
                case BlendAnchor.Automatic:
                    switch (textDirection)
                    {
                        case TextDirection.Vertical:
                        case TextDirection.Vertical270:
                        case TextDirection.EastAsianVertical:
                            startAngle = 90 - angle;
                            offset += -textWidth * 0.5f;
                            break;
                        default:
                            // For horizontal text, the end at fraction 1 maps to 90°. It lands at
                            // x = offset + textWidth / 2 with no depth change, so that end stays
                            // fixed while the rest curls away.
                            startAngle = 90;
                            offset += textWidth * 0.5f;
                            break;
                    }
                    break;
                case BlendAnchor.AutomaticReverse:
                    switch (textDirection)
                    {
                        case TextDirection.Vertical:
                        case TextDirection.Vertical270:
                        case TextDirection.EastAsianVertical:
                            startAngle = 90;
                            offset += textWidth * 0.5f;
                            break;
                        default:
                            // The mirror of Automatic: the end at fraction 0 maps to 90° and stays
                            // at x = offset - textWidth / 2 with no depth change.
                            startAngle = 90 - angle;
                            offset += -textWidth * 0.5f;
                            break;
                    }
                    break;
                default:
                    // Centers the arc on 90°. With angle 60 it spans 60° to 120°, and the middle
                    // of the text (fraction 0.5) maps to 90°, where cos is 0 and sin is 1, so the
                    // middle does not move while both ends bend.
                    startAngle = 90 - angle * 0.5f;
                    break;
            }


            MeshFilter[] meshes = obj.GetComponentsInChildren<MeshFilter>();
            float op;
            for (int t = 0; t < meshes.Length; t++)
            {
                Vector3[] v;
                Vector3[] tempV;

                // MeshFilter.mesh returns this filter's own mesh instance, and the same one on
                // later calls, so it works as a stable key.
                if (_meshVertices.ContainsKey(meshes[t].mesh))
                {
                    v = _meshVertices[meshes[t].mesh];
                    tempV = _tempMeshVertices[meshes[t].mesh];
                }
                else
                {
                    // On first sight of a mesh, its current vertices become the originals and a
                    // scratch array of the same size is made for the bent result.
                    v = meshes[t].mesh.vertices;
                    _meshVertices[meshes[t].mesh] = v;
                    tempV = new Vector3[v.Length];
                    _tempMeshVertices[meshes[t].mesh] = tempV;
                }
                for (int n = 0; n < v.Length; ++n)
                {
                    switch (textDirection)
                    {
                        default:
                            // The fraction along the width measured from leftX is 0 at the left
                            // edge and 1 at textWidth to its right. It is reversed in the next
                            // line, so the left edge sits at startAngle + angle and the right edge
                            // at startAngle. x therefore grows from left to right while the arc
                            // stays within 0° to 180°.
                            op = (v[n].x - leftX) * val;
                            float p = ((1 - op) * angle + startAngle) * Mathf.Deg2Rad;
                            Vector2 test = new Vector2(Mathf.Cos(p) * radius, Mathf.Sin(p) * radius);
                            switch (direction)
                            {
                                // sin * radius - radius is 0 at 90° and negative elsewhere, so
                                // Normal pulls the ends toward -z and Opposite pushes them toward
                                // +z. InnerOutside and OuterInside apply the same curve along y
                                // instead.
                                case BlendDirection.Normal:
                                    tempV[n].x = test.x + offset;
                                    tempV[n].y = v[n].y;
                                    tempV[n].z = v[n].z + test.y - radius;
                                    break;
                                case BlendDirection.Opposite:
                                    tempV[n].x = test.x + offset;
                                    tempV[n].y = v[n].y;
                                    tempV[n].z = v[n].z - test.y + radius;
                                    break;
                                case BlendDirection.InnerOutside:
                                    tempV[n].x = test.x + offset;
                                    tempV[n].y = v[n].y - test.y + radius;
                                    tempV[n].z = v[n].z;
                                    break;
                                case BlendDirection.OuterInside:
                                    tempV[n].x = test.x + offset;
                                    tempV[n].y = v[n].y + test.y - radius;
                                    tempV[n].z = v[n].z;
                                    break;
                            }
                            break;
                        case TextDirection.Vertical:
                        case TextDirection.Vertical270:
                        case TextDirection.EastAsianVertical:
                            // Vertical text is measured along y, with leftX added to y and the
                            // fraction folded by the absolute value. The bent position goes to y,
                            // and the curve goes to z or x.
                            op = 1f - Mathf.Abs((v[n].y + leftX) * val);
                            float p2 = ((1 - op) * angle + startAngle) * Mathf.Deg2Rad;
                            Vector2 test2 = new Vector2(Mathf.Cos(p2) * radius, Mathf.Sin(p2) * radius);
                            switch (direction)
                            {
                                case BlendDirection.Normal:
                                    tempV[n].x = v[n].x;
                                    tempV[n].y = test2.x + offset;
                                    tempV[n].z = v[n].z + test2.y - radius;
                                    break;
                                case BlendDirection.Opposite:
                                    tempV[n].x = v[n].x;
                                    tempV[n].y = test2.x + offset;
                                    tempV[n].z = v[n].z - test2.y + radius;
                                    break;
                                case BlendDirection.InnerOutside:
                                    tempV[n].x = v[n].x - test2.y + radius;
                                    tempV[n].y = test2.x + offset;
                                    tempV[n].z = v[n].z;
                                    break;
                                case BlendDirection.OuterInside:
                                    tempV[n].x = v[n].x + test2.y - radius;
                                    tempV[n].y = test2.x + offset;
                                    tempV[n].z = v[n].z;
                                    break;
                            }
                            break;
                        // Same as the vertical case, except that InnerOutside and OuterInside swap
                        // their signs on x.
                        case TextDirection.WordArtVertical:
                            op = 1f - Mathf.Abs((v[n].y + leftX) * val);
                            float p3 = ((1 - op) * angle + startAngle) * Mathf.Deg2Rad;
                            Vector2 test3 = new Vector2(Mathf.Cos(p3) * radius, Mathf.Sin(p3) * radius);
                            switch (direction)
                            {
                                case BlendDirection.Normal:
                                    tempV[n].x = v[n].x;
                                    tempV[n].y = test3.x + offset;
                                    tempV[n].z = v[n].z + test3.y - radius;
                                    break;
                                case BlendDirection.Opposite:
                                    tempV[n].x = v[n].x;
                                    tempV[n].y = test3.x + offset;
                                    tempV[n].z = v[n].z - test3.y + radius;
                                    break;
                                case BlendDirection.InnerOutside:
                                    tempV[n].x = v[n].x + test3.y - radius;
                                    tempV[n].y = test3.x + offset;
                                    tempV[n].z = v[n].z;
                                    break;
                                case BlendDirection.OuterInside:
                                    tempV[n].x = v[n].x - test3.y + radius;
                                    tempV[n].y = test3.x + offset;
                                    tempV[n].z = v[n].z;
                                    break;
                            }
                            break;
                    }

                }
                // Assigning the array back is what updates the mesh; the scratch array is reused
                // on the next call.
                meshes[t].mesh.vertices = tempV;
            }
        }

        Dictionary<Mesh, Vector3[]> _meshVertices = new Dictionary<Mesh, Vector3[]>();
        /// <summary>
        /// Scratch arrays keyed like _meshVertices, reused so each call does not allocate a new
        /// array per mesh.
        /// </summary>
        Dictionary<Mesh, Vector3[]> _tempMeshVertices = new Dictionary<Mesh, Vector3[]>();
    }
}
