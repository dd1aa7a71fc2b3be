using System.Collections.Generic;
using UnityEngine;

namespace PriviZo.FlyingText3D.Composition
{
    /// <summary>
    /// 段落分行：为每个字符生成字形并量出宽高，超出行宽时折行
    /// </summary>
    public class AnalyzeParagraph
    {
        public void Analyze(ref Attribute attribute)
        {
            TextDataConversionUtility.AssembleParagraphs(ref attribute);
            var lineMaxWidth = CompositionUtility.GetLineMaxWidth(attribute);
            foreach (var paragraph in attribute.paragraphInfo)
            {
                var extend = paragraph.paragraphExtend;
                LineInfo line = null;
                for (var i = 0; i < paragraph.charInfos.Count; i++)
                {
                    var wordInfo = CreateWordInfo(ref attribute, paragraph.charInfos[i]);
                    if (wordInfo == null)
                    {
                        continue;
                    }
                    if (line != null && wordInfo.character != '\n' &&
                        line.width + wordInfo.characterSpacing + wordInfo.width > lineMaxWidth)
                    {
                        // A space past the end of a full line hangs there instead of starting the next one.
                        if (char.IsWhiteSpace(wordInfo.character))
                        {
                            wordInfo.index = line.wordInfos.Count;
                            line.wordInfos.Add(wordInfo);
                            continue;
                        }
                        // A full line is wrapped before the word it would split; Block spreads the wrapped line
                        // to the full width.
                        var carried = TakeLastWord(line);
                        CloseLine(ref attribute, line, extend, lineMaxWidth, extend.justify == Justify.Block);
                        line = null;
                        foreach (var word in carried)
                        {
                            line = AddWord(line, word, extend, lineMaxWidth);
                        }
                    }
                    line = AddWord(line, wordInfo, extend, lineMaxWidth);
                }
                if (line != null)
                {
                    CloseLine(ref attribute, line, extend, lineMaxWidth, false);
                }
            }
        }

        private static LineInfo AddWord(LineInfo line, WordInfo wordInfo, ParagraphExtend extend, float lineMaxWidth)
        {
            if (line == null)
            {
                line = new LineInfo { justify = extend.justify, lineMaxWidth = lineMaxWidth, wordSpacing = wordInfo.characterSpacing };
            }
            wordInfo.index = line.wordInfos.Count;
            if (wordInfo.character == '\n')
            {
                line.warpChar = wordInfo;
            }
            else
            {
                line.width += (line.wordInfos.Count > 0 ? line.wordSpacing : 0) + wordInfo.width;
            }
            line.wordInfos.Add(wordInfo);
            return line;
        }

        /// <summary>
        /// 行尾未完的西文单词（行中有空格时）从行中取出，留给下一行；中文可在任意字处折行
        /// </summary>
        private static List<WordInfo> TakeLastWord(LineInfo line)
        {
            var carried = new List<WordInfo>();
            var last = line.wordInfos.Count - 1;
            var space = line.wordInfos.FindLastIndex(w => char.IsWhiteSpace(w.character));
            if (space < 0 || space == last || FlyingText.IsChinese(line.wordInfos[last].character))
            {
                return carried;
            }
            carried.AddRange(line.wordInfos.GetRange(space + 1, last - space));
            line.wordInfos.RemoveRange(space + 1, last - space);
            line.width = 0;
            foreach (var w in line.wordInfos)
            {
                if (!char.IsWhiteSpace(w.character) || w != line.wordInfos[line.wordInfos.Count - 1])
                {
                    line.width += (w.index > 0 ? line.wordSpacing : 0) + w.width;
                }
            }
            return carried;
        }

        private static WordInfo CreateWordInfo(ref Attribute attribute, CharInfo charInfo)
        {
            var wordInfo = new WordInfo { charInfo = charInfo };
            wordInfo.generateCharacter = charInfo.charStr == '\n' || charInfo.charStr == '\t' ? ' ' : charInfo.charStr;
            SharpFontInfo font;
            SharpFontGlyph glyph;
#pragma warning disable 618
            if (!TextDataConversionUtility.GetGlyphData(ref attribute, wordInfo.fontFamilyName, wordInfo.generateCharacter,
                    !Mathf.Approximately(wordInfo.depth, 0), wordInfo.outlineFilling.expand, wordInfo.wordArtGlyphType,
                    out font, out glyph))
#pragma warning restore 618
            {
                Log.LogWarning("Can't generate character " + charInfo.charStr);
                return null;
            }
            var scale = wordInfo.size / font.unitsPerEM;
            wordInfo.scaleFactor = wordInfo.size;
            wordInfo.baseScale = scale;
            wordInfo.glyphData = SharpFontMeshInfo.Create(font, glyph, wordInfo.size, wordInfo.depth, wordInfo.isBold);
            wordInfo.width = charInfo.charStr == '\n' ? 0 : glyph.advanceX * scale;
            wordInfo.height = font.lineHeight * scale;
            wordInfo.rectFont = new Rect(0, font.descender * scale, wordInfo.width, (font.ascender - font.descender) * scale);
            return wordInfo;
        }

        private static void CloseLine(ref Attribute attribute, LineInfo line, ParagraphExtend extend, float lineMaxWidth, bool spread)
        {
            line.maxLineHeightChar = line.wordInfos[0];
            foreach (var wordInfo in line.wordInfos)
            {
                if (wordInfo.height > line.maxLineHeightChar.height)
                {
                    line.maxLineHeightChar = wordInfo;
                }
            }
            var fontHeight = line.maxLineHeightChar.height;
            line.height = extend.lineSpacingFormat == LineSpacingFormat.FixedValue ? extend.lineSpacing : fontHeight * extend.lineSpacing;
            line.wordInfos.ForEach(w => w.wordLineHeight = line.height);
            var visible = line.wordInfos.Count - (line.warpChar != null ? 1 : 0);
            if (lineMaxWidth < float.MaxValue)
            {
                var spare = lineMaxWidth - line.width;
                if ((spread || line.justify == Justify.Stretch) && visible > 1 && spare > 0)
                {
                    line.wordSpacing += spare / (visible - 1);
                    line.width = lineMaxWidth;
                    spare = 0;
                }
                line.overflowLength = Mathf.Max(0, -spare);
                spare = Mathf.Max(0, spare);
                line.lineLeftEmpty = line.justify == Justify.Center ? spare * 0.5f : line.justify == Justify.Right ? spare : 0;
                line.lineRightEmpty = spare - line.lineLeftEmpty;
            }
            line.index = attribute.lineInfos.Count;
            attribute.lineInfos.Add(line);
        }
    }
}
