using System.Collections.Generic;
using System.IO;
using System.Linq;
using PriviZo.FlyingText3D.Triangulation;
using SixLabors.Fonts;
using SixLabors.Fonts.Unicode;
using UnityEngine;
using Font = SixLabors.Fonts.Font;

namespace PriviZo.FlyingText3D
{
    /// <summary>
    /// 一个字体文件：度量与按需生成的字形（轮廓由 SixLabors.Fonts 读出）
    /// </summary>
    public class SharpFontInfo
    {
        public string familyName;
        public int indexInList;
        public float unitsPerEM;
        public float fontXMin;
        public float fontXMax;
        public float ascender;
        public float descender;
        public float lineHeight;
        public Dictionary<char, SharpFontGlyph> glyphs = new Dictionary<char, SharpFontGlyph>();

        private readonly Font _font;
        //排版坐标中的基线位置（y 向下）
        private readonly float _baseline;

        public SharpFontInfo(byte[] bytes)
        {
            var family = new FontCollection().Add(new MemoryStream(bytes));
            var metrics = family.CreateFont(12).FontMetrics;
            familyName = family.Name;
            unitsPerEM = metrics.UnitsPerEm;
            // At this size one layout unit is one font design unit.
            _font = family.CreateFont(unitsPerEM);
            ascender = metrics.HorizontalMetrics.Ascender;
            descender = metrics.HorizontalMetrics.Descender;
            lineHeight = metrics.HorizontalMetrics.LineHeight;
            fontXMin = 0;
            fontXMax = metrics.HorizontalMetrics.AdvanceWidthMax;
            var h = Outline('H');
            _baseline = h.Count > 0 ? h.SelectMany(c => c).Max(p => p.y) : ascender;
        }

        /// <summary>
        /// 只读字符的度量（字宽），不生成轮廓；字体中没有该字符时返回 false
        /// </summary>
        public bool SetGlyphBaseData(char character)
        {
            if (glyphs.ContainsKey(character))
            {
                return true;
            }
            IReadOnlyList<Glyph> found;
            if (!TryGetGlyph(character, out found))
            {
                return false;
            }
            glyphs[character] = new SharpFontGlyph { character = character, advanceX = found[0].GlyphMetrics.AdvanceWidth };
            return true;
        }

        private bool TryGetGlyph(char character, out IReadOnlyList<Glyph> found)
        {
            return _font.TryGetGlyphs(new CodePoint(character), out found) && found.Count > 0 &&
                   (found[0].GlyphMetrics.GlyphId != 0 || char.IsWhiteSpace(character));
        }

        /// <summary>
        /// 生成字符的字形数据，字体中没有该字符时返回 false
        /// </summary>
        public bool SetGlyphMeshData(char character, int resolution, bool haveEdge, float outlineWidth,
            WordArtGlyphType wordArtGlyphType)
        {
            SharpFontGlyph glyph;
            if (glyphs.TryGetValue(character, out glyph) && glyph.resolution == resolution)
            {
                return true;
            }
            IReadOnlyList<Glyph> found;
            if (!TryGetGlyph(character, out found))
            {
                return false;
            }
            glyph = new SharpFontGlyph
            {
                character = character, resolution = resolution, haveEdge = haveEdge, outlineWidth = outlineWidth,
                wordArtGlyphType = wordArtGlyphType, advanceX = found[0].GlyphMetrics.AdvanceWidth
            };
            var points = new List<Vector2>();
            var contours = new List<Contour>();
            foreach (var outline in Outline(character, resolution))
            {
                var contour = new Contour();
                glyph.contours.Add(new[] { points.Count, outline.Count });
                foreach (var p in outline)
                {
                    contour.path.Add(new Vertex(new Vector2(p.x, _baseline - p.y), points.Count));
                    points.Add(new Vector2(p.x, _baseline - p.y));
                }
                contours.Add(contour);
            }
            var triangles = new List<int>();
            Triangulator.Triangulate(contours, triangles);
            glyph.vertices = points.ToArray();
            glyph.triangles = triangles.ToArray();
            glyphs[character] = glyph;
            return true;
        }

        private List<List<Vector2>> Outline(char character, int resolution = 1)
        {
            var renderer = new OutlineRenderer { steps = Mathf.Max(1, resolution) };
            TextRenderer.RenderTextTo(renderer, character.ToString(), new TextOptions(_font) { Dpi = 72 });
            return renderer.contours.Where(c => c.Count >= 3).ToList();
        }

        /// <summary>
        /// 收集轮廓点，曲线按细分数折成线段
        /// </summary>
        private class OutlineRenderer : IGlyphRenderer
        {
            public int steps;
            public readonly List<List<Vector2>> contours = new List<List<Vector2>>();
            private List<Vector2> _current;
            private Vector2 _last;

            public void BeginFigure()
            {
                _current = new List<Vector2>();
                contours.Add(_current);
            }

            public void MoveTo(System.Numerics.Vector2 point)
            {
                _last = new Vector2(point.X, point.Y);
                _current.Add(_last);
            }

            public void LineTo(System.Numerics.Vector2 point)
            {
                Add(new Vector2(point.X, point.Y));
            }

            public void QuadraticBezierTo(System.Numerics.Vector2 control, System.Numerics.Vector2 point)
            {
                Vector2 p0 = _last, p1 = new Vector2(control.X, control.Y), p2 = new Vector2(point.X, point.Y);
                for (var i = 1; i <= steps; i++)
                {
                    float t = (float)i / steps, u = 1 - t;
                    Add(u * u * p0 + 2 * u * t * p1 + t * t * p2);
                }
            }

            public void CubicBezierTo(System.Numerics.Vector2 control1, System.Numerics.Vector2 control2, System.Numerics.Vector2 point)
            {
                Vector2 p0 = _last, p1 = new Vector2(control1.X, control1.Y), p2 = new Vector2(control2.X, control2.Y), p3 = new Vector2(point.X, point.Y);
                for (var i = 1; i <= steps; i++)
                {
                    float t = (float)i / steps, u = 1 - t;
                    Add(u * u * u * p0 + 3 * u * u * t * p1 + 3 * u * t * t * p2 + t * t * t * p3);
                }
            }

            private void Add(Vector2 p)
            {
                _last = p;
                // A closing point equal to the start is left out.
                if (_current.Count == 0 || (_current[_current.Count - 1] - p).sqrMagnitude > 1e-6f)
                {
                    _current.Add(p);
                }
            }

            public void EndFigure()
            {
                if (_current.Count > 1 && (_current[0] - _current[_current.Count - 1]).sqrMagnitude < 1e-6f)
                {
                    _current.RemoveAt(_current.Count - 1);
                }
            }

            public bool BeginGlyph(in FontRectangle bounds, in GlyphRendererParameters parameters)
            {
                return true;
            }

            public void BeginText(in FontRectangle bounds)
            {
            }

            public void EndGlyph()
            {
            }

            public void EndText()
            {
            }

            public TextDecorations EnabledDecorations()
            {
                return TextDecorations.None;
            }

            public void SetDecoration(TextDecorations textDecorations, System.Numerics.Vector2 start, System.Numerics.Vector2 end, float thickness)
            {
            }
        }
    }
}
