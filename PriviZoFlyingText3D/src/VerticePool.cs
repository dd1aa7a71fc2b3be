/*
 * Caches generated glyph vertex arrays per character, so a mesh built with the same font, depth,
 * scale, edge flag, outline width, word-art glyph type and boldness can be reused instead of
 * rebuilt. Add stores a cloned copy of a mesh info's vertices under its character unless an equal
 * entry is already there. Get scans that character's list with IsSame and hands back the first
 * match. The pool is static, so every caller reads and writes the same dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PriviZo.FlyingText3D
{
    internal class VerticePool
    {
        public struct VerticeInfo
        {
            public Vector3[] vertices;
            public string fontName;
            public float depth;
            public float scaleFactor;
            public bool haveEdge;
            public float outlineWidth;
            public WordArtGlyphType wordArtGlyphType;
            public bool isBold;

            /// <summary>
            /// Depth, scale factor and outline width are compared with exact float equality, so 1.0
            /// and 1.0000001 count as different entries; depth, scaleFactor and isBold come from
            /// the arguments, the rest from info.
            /// </summary>
            public bool IsSame(float depth, float scaleFactor, bool isBold, SharpFontMeshInfo info)
            {
                return fontName == info.familyName && this.depth == depth && this.scaleFactor == scaleFactor &&
                       haveEdge == info.haveEdge && outlineWidth == info.outlineWidth &&
                       wordArtGlyphType == info.wordArtGlyphType && this.isBold == isBold;
            }
        }

        private static Dictionary<char, List<VerticeInfo>> _verticePool = new Dictionary<char, List<VerticeInfo>>();

        public static void Add(char c, SharpFontMeshInfo info)
        {
            List<VerticeInfo> infos;
            if (!_verticePool.TryGetValue(c, out infos))
            {
                infos = new List<VerticeInfo>();
                _verticePool[c] = infos;
            }

            var haveSame = false;
            for (var i = 0; i < infos.Count; i++)
            {
                if (infos[i].IsSame(info.depth, info.scaleFactor, info.isBold, info))
                {
                    haveSame = true;
                    break;
                }
            }

            if (!haveSame)
            {
                // Once one character holds 15 variants, the whole pool is emptied for every
                // character, and this character restarts with a list holding only the new entry.
                if (infos.Count >= 15)
                {
                    _verticePool.Clear();
                    infos = _verticePool[c] = new List<VerticeInfo>();
                }

                // The vertex array is cloned, so later edits to info.vertices, such as rescaling,
                // don't change the cached copy.
                infos.Add(new VerticeInfo
                {
                    vertices = info.vertices.Clone() as Vector3[],
                    fontName = info.familyName,
                    depth = info.depth,
                    scaleFactor = info.scaleFactor,
                    haveEdge = info.haveEdge,
                    outlineWidth = info.outlineWidth,
                    wordArtGlyphType = info.wordArtGlyphType,
                    isBold = info.isBold
                });
            }
        }

        public static bool Get(char c, float depth, float scaleFactor, bool isBold, SharpFontMeshInfo info,
            out VerticeInfo verticeInfo)
        {
            List<VerticeInfo> infos;
            if (_verticePool.TryGetValue(c, out infos))
            {
                for (var i = 0; i < infos.Count; i++)
                {
                    if (infos[i].IsSame(depth, scaleFactor, isBold, info))
                    {
                        verticeInfo = infos[i];
                        return true;
                    }
                }
            }

            // On a miss the out value is a default struct with null vertices, so callers must
            // check the return value before using it.
            verticeInfo = new VerticeInfo();
            return false;
        }
    }
}
