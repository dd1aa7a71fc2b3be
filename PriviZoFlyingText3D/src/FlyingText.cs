using System.Collections.Generic;
using UnityEngine;

namespace PriviZo.FlyingText3D
{
    /// <summary>
    /// 3D文字：字体管理和文字物体生成
    /// </summary>
    public static class FlyingText
    {
        //字体名 -> 字体
        public static Dictionary<string, SharpFontInfo> FontInfo = new Dictionary<string, SharpFontInfo>();
        //当前字体缺字时使用的字体
        public static SharpFontInfo SpecificCharacterFontInfo;
        private static SharpFontInfo _defaultFont;

        public static bool IsInitialized
        {
            get { return _defaultFont != null; }
        }

        /// <summary>
        /// 读入字体文件。第一个为默认字体，最后一个用于补缺字
        /// </summary>
        public static void Initialize(List<byte[]> fontBytes)
        {
            foreach (var bytes in fontBytes)
            {
                var font = new SharpFontInfo(bytes) { indexInList = FontInfo.Count };
                FontInfo[font.familyName] = font;
                if (_defaultFont == null)
                {
                    _defaultFont = font;
                }
                SpecificCharacterFontInfo = font;
            }
        }

        /// <summary>
        /// 按名字取字体，找不到时 useDefault 为 true 则给默认字体
        /// </summary>
        public static SharpFontInfo GetFont(string fontName, bool useDefault = true)
        {
            SharpFontInfo font;
            if (fontName != null && FontInfo.TryGetValue(fontName, out font))
            {
                return font;
            }
            return useDefault ? _defaultFont : null;
        }

        /// <summary>
        /// 实际生成该字符的字体
        /// </summary>
        public static SharpFontInfo GetGenerateFont(char character, string fontName)
        {
            var font = GetFont(fontName, true);
            if (font != null && !font.glyphs.ContainsKey(character) && SpecificCharacterFontInfo != null &&
                SpecificCharacterFontInfo.glyphs.ContainsKey(character))
            {
                return SpecificCharacterFontInfo;
            }
            return font;
        }

        public static float GetLineHeight(string fontName, float size, float lineSpacing, bool isFixedValue)
        {
            if (isFixedValue)
            {
                return lineSpacing;
            }
            var font = GetFont(fontName, true);
            return font.lineHeight / font.unitsPerEM * size * lineSpacing;
        }

        public static bool IsVertical(TextDirection textDirection)
        {
            return textDirection != TextDirection.Horizontal;
        }

        public static bool IsChinese(char character)
        {
            return character >= 0x4E00 && character <= 0x9FFF;
        }

        /// <summary>
        /// 竖排时非中文字符横躺排列
        /// </summary>
        public static bool IsRoateInVertical(WordInfo wordInfo)
        {
            return !IsChinese(wordInfo.character) && !char.IsWhiteSpace(wordInfo.character);
        }

        public static Attribute ParseToAttribute(TextInfo textInfo)
        {
            TextDataConversionUtility.AssembleParagraphs(ref textInfo);
            return new Attribute
            {
                text = textInfo.text,
                richInfo = textInfo.richInfo,
                paragraphExtend = textInfo.paragraphExtend,
                paragraphInfo = textInfo.paragraphInfo,
                textDirection = textInfo.textDirection,
                verticalAlign = textInfo.verticalAlign,
                textAdaption = textInfo.textAdaption,
                textWidth = textInfo.textWidth,
                textHeight = textInfo.textHeight,
                padding = new Padding
                {
                    left = textInfo.padding.left, right = textInfo.padding.right,
                    top = textInfo.padding.top, bottom = textInfo.padding.bottom
                },
                minSize = textInfo.minSize,
                isAutoAdjustBorder = textInfo.isAutoAdjustBorder,
                isInfinityLineWidth = textInfo.isInfinityLineWidth,
                maxWidth = textInfo.maxWidth,
                columnCount = Mathf.Max(1, textInfo.columnCount),
                columnInterval = textInfo.columnInterval,
                resolution = textInfo.resolution
            };
        }

        /// <summary>
        /// 生成（或在 textObject 上重新生成）3D文字物体：一个网格，中心为文本框中心
        /// </summary>
        public static GameObject GetObject(GameObject textObject, Transform parent, TextInfo textInfo, bool addCollider = true)
        {
            var attribute = ParseToAttribute(textInfo);
            TextDataConversionUtility.Conversion(ref attribute);
            if (textObject == null)
            {
                textObject = new GameObject("FlyingText3D");
            }
            if (parent != null)
            {
                textObject.transform.SetParent(parent, false);
            }
            // The layout starts at the top left of the area inside the padding.
            var offset = new Vector3(attribute.padding.left - attribute.textWidth * 0.5f,
                attribute.textHeight * 0.5f - attribute.padding.top, 0);
            var vertices = new List<Vector3>();
            var triangles = new List<int>();
            foreach (var lineInfo in attribute.lineInfos)
            {
                foreach (var wordInfo in lineInfo.wordInfos)
                {
                    wordInfo.lineIndex = lineInfo.index;
                    var glyph = wordInfo.glyphData;
                    if (glyph == null || glyph.verticeCount == 0)
                    {
                        continue;
                    }
                    var start = vertices.Count;
                    var move = new Vector3(wordInfo.positionX + wordInfo.meshOffset.x + wordInfo.textMeshOffsetX,
                        wordInfo.positionY + wordInfo.meshOffset.y + wordInfo.verticalTextMeshOffsetY, 0) + offset;
                    foreach (var v in glyph.vertices)
                    {
                        vertices.Add(v + move);
                    }
                    foreach (var t in glyph.triangles)
                    {
                        triangles.Add(t + start);
                    }
                }
            }
            var mesh = new Mesh { name = textInfo.text };
            mesh.vertices = vertices.ToArray();
            mesh.triangles = triangles.ToArray();
            mesh.RecalculateBounds();
            var filter = textObject.GetComponent<MeshFilter>() ?? textObject.AddComponent<MeshFilter>();
            filter.mesh = mesh;
            if (textObject.GetComponent<MeshRenderer>() == null)
            {
                textObject.AddComponent<MeshRenderer>();
            }
            var info = textObject.GetComponent<TextObjectInfo>() ?? textObject.AddComponent<TextObjectInfo>();
            textInfo.textWidth = attribute.textWidth;
            textInfo.textHeight = attribute.textHeight;
            textInfo.realWidth = attribute.realWidth;
            textInfo.realHeight = attribute.realHeight;
            info.textInfo = textInfo;
            info.realWidth = attribute.realWidth;
            info.realHeight = attribute.realHeight;
            info.minSize = attribute.minSize;
            info.padding = attribute.padding;
            info.lineInfos = attribute.lineInfos;
            info.addPos = offset;
            if (addCollider)
            {
                var collider = textObject.GetComponent<BoxCollider>() ?? textObject.AddComponent<BoxCollider>();
                collider.center = Vector3.zero;
                collider.size = new Vector3(attribute.textWidth, attribute.textHeight, Mathf.Max(attribute.richInfo.depth, 0.001f));
            }
            return textObject;
        }

        /// <summary>
        /// 字体名换成字体列表里的名字（按字体的家族名找），找不到时原样返回
        /// </summary>
        public static string ConvertToCurrentLanaguageFontName(string fontName)
        {
            if (fontName == null || FontInfo.ContainsKey(fontName))
            {
                return fontName;
            }
            foreach (var kv in FontInfo)
            {
                if (kv.Value != null && kv.Value.familyName == fontName)
                {
                    return kv.Key;
                }
            }
            return fontName;
        }
    }
}
