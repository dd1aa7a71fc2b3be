using System.Collections.Generic;
using UnityEngine;

namespace PriviZo.FlyingText3D
{
    /// <summary>
    /// 一个字符在某个字号和厚度下的网格：正面、背面、侧面，顶点已按字号缩放
    /// </summary>
    public class SharpFontMeshInfo
    {
        public string familyName;
        public float depth;
        //当前顶点对应的字号
        public float scaleFactor;
        public bool haveEdge;
        public float outlineWidth;
        public WordArtGlyphType wordArtGlyphType;
        public bool isBold;
        //字宽（字体单位）
        public float width;
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public int backVerticeStartIndex;
        public int edgeTriangleStartIndex;

        public int verticeCount
        {
            get { return vertices.Length; }
        }

        public static SharpFontMeshInfo Create(SharpFontInfo font, SharpFontGlyph glyph, float size, float depth, bool isBold)
        {
            var info = new SharpFontMeshInfo
            {
                familyName = font.familyName, depth = depth, scaleFactor = size, haveEdge = glyph.haveEdge,
                outlineWidth = glyph.outlineWidth, wordArtGlyphType = glyph.wordArtGlyphType, isBold = isBold,
                width = glyph.advanceX
            };
            var n = glyph.verticeCount;
            var triangles = new List<int>();
            // Front faces the viewer (-z), so its winding is reversed; the back keeps the outline's.
            for (var i = 0; i < glyph.triangles.Length; i += 3)
            {
                triangles.Add(glyph.triangles[i]);
                triangles.Add(glyph.triangles[i + 2]);
                triangles.Add(glyph.triangles[i + 1]);
            }
            info.edgeTriangleStartIndex = triangles.Count * 2;
            for (var i = 0; i < glyph.triangles.Length; i++)
            {
                triangles.Add(glyph.triangles[i] + n);
            }
            var edgeCount = 0;
            foreach (var c in glyph.contours)
            {
                for (var i = 0; i < c[1]; i++)
                {
                    var v = 2 * n + edgeCount * 4;
                    triangles.AddRange(new[] { v, v + 1, v + 2, v + 2, v + 1, v + 3 });
                    edgeCount++;
                }
            }
            info.backVerticeStartIndex = n;
            info.triangles = triangles.ToArray();

            VerticePool.VerticeInfo cached;
            if (VerticePool.Get(glyph.character, depth, size, isBold, info, out cached))
            {
                info.vertices = (Vector3[])cached.vertices.Clone();
                return info;
            }
            var scale = size / font.unitsPerEM;
            var vertices = new Vector3[2 * n + edgeCount * 4];
            for (var i = 0; i < n; i++)
            {
                vertices[i] = new Vector3(glyph.vertices[i].x * scale, glyph.vertices[i].y * scale, 0);
                vertices[i + n] = new Vector3(vertices[i].x, vertices[i].y, depth);
            }
            var e = 2 * n;
            foreach (var c in glyph.contours)
            {
                for (var i = 0; i < c[1]; i++)
                {
                    int a = c[0] + i, b = c[0] + (i + 1) % c[1];
                    vertices[e++] = vertices[a];
                    vertices[e++] = vertices[b];
                    vertices[e++] = vertices[a + n];
                    vertices[e++] = vertices[b + n];
                }
            }
            info.vertices = vertices;
            VerticePool.Add(glyph.character, info);
            return info;
        }

        /// <summary>
        /// 把顶点从当前字号缩放到新字号
        /// </summary>
        public void ScaleVertices(float size)
        {
            var ratio = size / scaleFactor;
            for (var i = 0; i < vertices.Length; i++)
            {
                vertices[i].x *= ratio;
                vertices[i].y *= ratio;
            }
            scaleFactor = size;
        }
    }
}
