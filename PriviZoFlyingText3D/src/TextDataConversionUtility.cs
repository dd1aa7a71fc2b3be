/*
 * Lays out parsed rich text as positioned lines and glyphs inside a 3D text box, and looks up
 * glyph meshes with font fallback. Conversion drives the layout: it opens the shared composition
 * state, clamps sizes, derives glyph maxima from font metrics, lets AnalyzeParagraph build
 * attribute.lineInfos, splits those lines into columns, measures the real extent, resizes the box,
 * places every line and word, applies center alignment, and releases the composition state. Each
 * step reads fields the step before it wrote on the same Attribute, such as columnIndex, realWidth
 * and realHeight, so the steps have to run in this order. GetGlyphData tries the requested font
 * first, then the special-character font, then the default font. AssembleParagraphs builds
 * paragraphs from raw text only when none exist yet.
 */
using System.Collections.Generic;
using UnityEngine;
using PriviZo.FlyingText3D.Composition;

namespace PriviZo.FlyingText3D
{
    /// <summary>
    /// 文本数据转换工具
    /// </summary>
    public class TextDataConversionUtility
    {
        #region Conversion

        /// <summary>
        /// 转化 ，需要把数据创建为Attribute结构 （性能较好，精准控制的话建议使用）
        /// </summary>
        /// <param name="text"></param>
        /// <param name="attribute"></param>
        [System.Obsolete("Please use Conversion(ref Attribute attribute) replace.")]
        public static void Conversion(string text, ref Attribute attribute)
        {
            Conversion(ref attribute);
        }

        /// <summary>
        /// 转化 ，需要把数据创建为Attribute结构 （性能较好，精准控制的话建议使用）
        /// </summary>
        /// <param name="attribute">属性</param>
        public static void Conversion(ref Attribute attribute)
        {
            //初始化合成工具
            CompositionUtility.InitComposition(attribute);
            //限制值合法性
            attribute.richInfo.size = ClampFloatValue(attribute.richInfo.size, 0.001f);
            // Depth and the box dimensions are floored at zero, while size is floored at 0.001 so
            // the size-based scale below is never zero; for example a textWidth of -5 becomes 0.
            attribute.richInfo.depth = ClampFloatValue(attribute.richInfo.depth, 0);
            attribute.textWidth = ClampFloatValue(attribute.textWidth, 0);
            attribute.textHeight = ClampFloatValue(attribute.textHeight, 0);
            // The font's metrics are in design units; dividing by unitsPerEM and multiplying by
            // the text size converts them to layout units.
            SharpFontInfo fi = FlyingText.GetFont(attribute.richInfo.fontFamilyName, true);
            float unit = 1.0f / fi.unitsPerEM;
            // For example, with unitsPerEM 2000 and size 2, unit is 0.0005 and sizeUnit is 0.001,
            // so 1000 design units map to 1.0.
            float sizeUnit = unit * attribute.richInfo.size * 1.0f;
            // Widest possible glyph: the font bounding box width, scaled, plus characterSpacing;
            // with fontXMax - fontXMin = 2500 and sizeUnit 0.001 this is 2.5 plus the spacing.
            // RegularTextSize uses it as the box width for vertical text that has no lines.
            attribute.maxWordWidth = (fi.fontXMax - fi.fontXMin) * sizeUnit + attribute.richInfo.characterSpacing;
            // One font line height in layout units; RegularTextSize falls back to it as the box
            // height for horizontal text that has no lines.
            attribute.maxWordHeight = fi.lineHeight * sizeUnit;
            // A fresh list discards lines from any earlier layout of this attribute, so the
            // analysis below fills it from scratch.
            attribute.lineInfos = new List<LineInfo>();
            //解析段落
            new Composition.AnalyzeParagraph().Analyze(ref attribute);
            // Budget along the axis in which lines stack: for horizontal text that is the box
            // height minus the vertical padding.
            float textRealHeight = attribute.textHeight - attribute.padding.Vertical;
            // Vertical directions stack lines across the width instead, so the budget becomes the
            // box width minus the horizontal padding; with textWidth 10 and horizontal padding 2
            // it is 8.
            if (FlyingText.IsVertical(attribute.textDirection))
            {
                textRealHeight = attribute.textWidth - attribute.padding.Horizontal;
            }
            //计算实际字符宽度 和 纵向字符数
            CalcRowCountInColumn(ref attribute, textRealHeight, out var columnLines, out var lineWidth);

            // Stored on the attribute because CalcBothEndColumnLineRealWidth and
            // CalcBothEndColumnLineEmpty read attribute.columnLines rather than a parameter.
            attribute.columnLines = columnLines;
            int assignColumn = 0;
            int assignLineInColumn = 0;
            for (var i = 0; i < attribute.lineInfos.Count; i++)
            {
                attribute.lineInfos[i].columnIndex = assignColumn;
                // The Count check keeps the index inside columnLines; once every counted column is
                // used up, any remaining lines all keep column index columnLines.Count.
                if (columnLines.Count > assignColumn && assignLineInColumn + 1 == columnLines[assignColumn])
                {
                    assignColumn += 1;
                    assignLineInColumn = 0;
                }
                else
                {
                    assignLineInColumn += 1;
                }
            }
            //计算真实长宽
            CalcTextRealWidhAndHeight(ref attribute, columnLines, lineWidth, out var totalTextWidth,
                out var totalTextHeight);
            //调整实际尺寸
            RegularTextSize(ref attribute, totalTextWidth, totalTextHeight);
            //赋予 每行字符 位置信息
            LineInfo lastLineInfo = null;
            // Placement state for the loop: lastLineInfo is the previous line in the same column
            // (null at a column start), offsetY carries that line's descent, and
            // textColumnLineWidthOffset accumulates the widths of finished columns plus
            // columnInterval.
            float offsetY = 0f;
            float linePositionY = 0f;
            int inColumnLineIndex = 0; //当前列行索引
            int columnCount = 0; //列索引
            float textColumnLineWidthOffset = 0;
            float lineMinY = 0;
            // The total row width is needed only by Rotate270, whose column offsets are mirrored
            // from the far end of the row.
            float totalRowWidth = GetRowWidth(ref attribute);
            for (var i = 0; i < attribute.lineInfos.Count; i++)
            {
                var lineInfo = attribute.lineInfos[i];
                lineInfo.positionX = 0;
                lineInfo.positionY = 0;
                lineInfo.index = i;
                // columnIndex is recomputed with the same counting rule as the first pass, so both
                // passes give each line the same column.
                lineInfo.columnIndex = columnCount;
                float lineStartPositionY = 0;
                // Where the previous line ended along the stacking axis. Horizontal lines start at
                // 0 and move down in Y. Vertical, Accumulation and Rotate90 lines start at the box
                // width minus horizontal padding and move left. Rotate270 lines start at 0 and
                // move right.
                switch (attribute.textDirection)
                {
                    case TextDirection.Horizontal:
                        lineStartPositionY = lastLineInfo == null ? 0 : lastLineInfo.positionY;
                        break;
                    case TextDirection.Vertical:
                    case TextDirection.Accumulation:
                    case TextDirection.Rotate90:
                        lineStartPositionY =
                            lastLineInfo == null ? attribute.textWidth - attribute.padding.Horizontal : lastLineInfo.positionX;
                        break;
                    case TextDirection.Rotate270:
                        lineStartPositionY = lastLineInfo == null ? 0 : lastLineInfo.positionX;
                        break;
                }

                // Offset of the current column along the line's own axis; it is passed to
                // MakeSureWordPosition as the start of the line.
                lineMinY = textColumnLineWidthOffset;
                // Negated yMin of the line's tallest character, i.e. how far it reaches below the
                // baseline as a positive amount; a yMin of -0.2 gives 0.2.
                float lineDownOffset = -lineInfo.maxLineHeightChar.rectFont.yMin;
                var lineWordPosOffset = CalcLineWordMeshOffset(attribute.textDirection, lineInfo);
                // The extra offset from CalcLineWordMeshOffset is added to every word's existing
                // meshOffset rather than replacing it.
                lineInfo.wordInfos.ForEach(a=> a.meshOffset += lineWordPosOffset);
                switch (attribute.textDirection)
                {
                    case TextDirection.Horizontal:
                    {
                        // Previous line position minus this line's height, minus the previous
                        // line's descent, plus this line's descent. With a previous y of -1,
                        // height 1.2, offsetY 0.2 and descent 0.3, the line lands at -2.1.
                        lineInfo.positionY = lineStartPositionY - lineInfo.height - offsetY + lineDownOffset;
                        linePositionY = lineInfo.positionY;
                        break;
                    }
                    case TextDirection.Vertical:
                    case TextDirection.Rotate90:
                    case TextDirection.Accumulation:
                    {
                        // Each vertical-style line moves left by its own height; the first line in
                        // a column sits at the box width minus padding minus its height.
                        lineInfo.positionX = lineStartPositionY - lineInfo.height;
                        linePositionY = lineInfo.positionX;
                        break;
                    }
                    case TextDirection.Rotate270:
                    {
                        // Rotate270 lines move right by the previous line's height, so the first
                        // line of each column sits at 0.
                        lineInfo.positionX = lineStartPositionY + (lastLineInfo == null ? 0 : lastLineInfo.height);
                        linePositionY = lineInfo.positionX;
                        // Mirrors the column offset: with totalRowWidth 20 and a finished-column
                        // offset of 6, lineMinY becomes 14.
                        lineMinY = totalRowWidth - textColumnLineWidthOffset;
                        break;
                    }
                }

                // Hands over the line's cross-axis position, its start offset along its own axis
                // and its maximum width; MakeSureWordPosition writes the word positions and the
                // line's own along-axis position.
                MakeSureWordPosition(ref attribute, lineInfo, linePositionY, lineMinY, lineInfo.lineMaxWidth);

                lineInfo.currentLineMin = lineDownOffset;
                // The descent is remembered so the next horizontal line in the same column can
                // subtract it.
                offsetY = lineDownOffset;
                lastLineInfo = lineInfo;
                // When this line fills its column, the next line starts fresh at the column origin
                // and the column offset grows by this line's lineMaxWidth plus columnInterval;
                // with lineMaxWidth 5 and interval 1, columns start at 0, 6, 12.
                if (columnLines.Count > columnCount && inColumnLineIndex + 1 == columnLines[columnCount])
                {
                    lastLineInfo = null;
                    offsetY = 0;
                    columnCount += 1;
                    inColumnLineIndex = 0;
                    textColumnLineWidthOffset += lineInfo.lineMaxWidth + attribute.columnInterval;
                }
                else
                {
                    inColumnLineIndex += 1;
                }
            }

            //设置对齐
            if (attribute.verticalAlign == VerticalAlign.UpperCenter ||
                attribute.verticalAlign == VerticalAlign.MiddleCenter || attribute.verticalAlign == VerticalAlign.LowerCenter)
            {
                // Only the three Center vertical-align values shift content, and only by half the
                // free space; Center and Stretch justified lines are not in any case list below,
                // so they never move.
                switch (attribute.textDirection)
                {
                    case TextDirection.Horizontal:
                    {
                        // Half of the space the box leaves beyond the real text width; a box width
                        // of 10 and realWidth of 6 give 2. Nothing moves when the text fills or
                        // overflows the box.
                        var blankX = (attribute.GetTextBoxWidth() - attribute.realWidth) * 0.5f;
                        if (blankX > 0)
                        {
                            LineInfo lineInfo = null;
                            for (var i = 0; i < attribute.lineInfos.Count; i++)
                            {
                                lineInfo = attribute.lineInfos[i];
                                switch (lineInfo.justify)
                                {
                                    // Lines and words justified as None, Left or Block move toward
                                    // the center by blankX, and lineLeftEmpty moves with them.
                                    case Justify.None:
                                    case Justify.Left:
                                    case Justify.Block:
                                        lineInfo.positionX += blankX;
                                        lineInfo.lineLeftEmpty += blankX;
                                        for (var j = 0; j < lineInfo.wordInfos.Count; j++)
                                        {
                                            var wordInfo = lineInfo.wordInfos[j];
                                            wordInfo.positionX += blankX;
                                        }

                                        break;
                                    // Right-justified lines move the opposite way, which brings
                                    // them in from the right edge by the same amount.
                                    case Justify.Right:
                                        lineInfo.positionX -= blankX;
                                        lineInfo.lineLeftEmpty -= blankX;
                                        for (var j = 0; j < lineInfo.wordInfos.Count; j++)
                                        {
                                            var wordInfo = lineInfo.wordInfos[j];
                                            wordInfo.positionX -= blankX;
                                        }

                                        break;
                                }
                            }
                        }
                    }
                        break;
                    case TextDirection.Vertical:
                    case TextDirection.Accumulation:
                    case TextDirection.Rotate90:
                    {
                        // Vertical-style lines run toward negative Y, so left-style lines move
                        // down by subtracting blankY and right-justified lines move up by adding
                        // it.
                        var blankY = (attribute.GetTextBoxHeight() - attribute.realHeight) * 0.5f;
                        if (blankY > 0)
                        {
                            LineInfo lineInfo = null;
                            for (var i = 0; i < attribute.lineInfos.Count; i++)
                            {
                                lineInfo = attribute.lineInfos[i];
                                switch (lineInfo.justify)
                                {
                                    case Justify.None:
                                    case Justify.Left:
                                    case Justify.Block:
                                        lineInfo.positionY -= blankY;
                                        lineInfo.lineLeftEmpty += blankY;
                                        for (var j = 0; j < lineInfo.wordInfos.Count; j++)
                                        {
                                            var wordInfo = lineInfo.wordInfos[j];
                                            wordInfo.positionY -= blankY;
                                        }

                                        break;
                                    case Justify.Right:
                                        lineInfo.positionY += blankY;
                                        lineInfo.lineLeftEmpty -= blankY;
                                        for (var j = 0; j < lineInfo.wordInfos.Count; j++)
                                        {
                                            var wordInfo = lineInfo.wordInfos[j];
                                            wordInfo.positionY += blankY;
                                        }

                                        break;
                                }
                            }
                        }
                    }
                        break;
                    case TextDirection.Rotate270:
                    {
                        // Rotate270 lines run toward positive Y, so the signs are the reverse of
                        // the other vertical directions.
                        var blankY = (attribute.GetTextBoxHeight() - attribute.realHeight) * 0.5f;
                        if (blankY > 0)
                        {
                            LineInfo lineInfo = null;
                            for (var i = 0; i < attribute.lineInfos.Count; i++)
                            {
                                lineInfo = attribute.lineInfos[i];
                                switch (lineInfo.justify)
                                {
                                    case Justify.None:
                                    case Justify.Left:
                                    case Justify.Block:
                                        lineInfo.positionY += blankY;
                                        lineInfo.lineLeftEmpty += blankY;
                                        for (var j = 0; j < lineInfo.wordInfos.Count; j++)
                                        {
                                            var wordInfo = lineInfo.wordInfos[j];
                                            wordInfo.positionY += blankY;
                                        }

                                        break;
                                    case Justify.Right:
                                        lineInfo.positionY -= blankY;
                                        lineInfo.lineLeftEmpty -= blankY;
                                        for (var j = 0; j < lineInfo.wordInfos.Count; j++)
                                        {
                                            var wordInfo = lineInfo.wordInfos[j];
                                            wordInfo.positionY -= blankY;
                                        }

                                        break;
                                }
                            }
                        }
                    }
                        break;
                }
            }

            // Pairs with the InitComposition call at the start of the method.
            CompositionUtility.ReleaseComposition();
        }
        /// <summary>
        /// 调整文本框尺寸
        /// </summary>
        /// <param name="attribute"></param>
        /// <param name="totalTextWidth">文本真实宽度</param>
        /// <param name="totalTextHeight">文本真实高度</param>
        private static void RegularTextSize(ref Attribute attribute, float totalTextWidth, float totalTextHeight)
        {
            //文字横排的时候
            if (FlyingText.IsVertical(attribute.textDirection))
            {
                //实际宽度为 行间距
                if (attribute.lineInfos.Count == 0)
                {
                    // With no lines at all, the real width still grows by one line height, so an
                    // empty vertical text keeps the room of one column.
                    attribute.realWidth += FlyingText.GetLineHeight(attribute.richInfo.fontFamilyName,
                        attribute.richInfo.size, attribute.paragraphExtend.lineSpacing,
                        attribute.paragraphExtend.lineSpacingFormat == LineSpacingFormat.FixedValue);
                }

                //自动调整边框
                if (attribute.isAutoAdjustBorder)
                {
                    // Auto-adjust sets the box width to the content width, or to one widest glyph
                    // when there are no lines; if the box was narrower than realWidth, realWidth
                    // wins. Padding is added afterwards, so content 8 with padding 2 gives a
                    // textWidth of 10.
                    float finalTextWidth;
                    if (attribute.lineInfos.Count > 0)
                    {
                        finalTextWidth = totalTextWidth;
                    }
                    else
                    {
                        finalTextWidth = attribute.maxWordWidth;
                    }

                    //当比真实文本区域还小的时候 自动适应
                    if (attribute.textWidth < attribute.realWidth)
                    {
                        finalTextWidth = attribute.realWidth;
                    }

                    finalTextWidth += attribute.padding.Horizontal;
                    attribute.textWidth = finalTextWidth;

                    //高度上 强制
                    if (attribute.isInfinityLineWidth)
                    {
                        // With infinite line width the height always follows the content exactly,
                        // growing or shrinking.
                        attribute.textHeight = totalTextHeight + attribute.padding.Vertical;
                    }
                    else
                    {
                        //加上Padding的边框高度
                        float totalAutoAdjustRealHeight = attribute.textHeight - attribute.padding.Vertical;
                        //如果安装内容尺寸适应
                        if (attribute.textAdaption != TextAdaption.Void && totalAutoAdjustRealHeight < attribute.realHeight)
                        {
                            // Otherwise the height only grows, and only when textAdaption is not
                            // Void and the content is taller than the space inside the padding.
                            attribute.textHeight = attribute.realHeight + attribute.padding.Vertical;
                        }
                    }
                }
            }
            //横排
            else
            {
                //实际高度为 行间距
                if (attribute.lineInfos.Count == 0 || string.IsNullOrEmpty(attribute.text))
                {
                    // Horizontal text with no lines, or with null or empty text, still gets one
                    // line height of real height.
                    attribute.realHeight += FlyingText.GetLineHeight(attribute.richInfo.fontFamilyName,
                        attribute.richInfo.size, attribute.paragraphExtend.lineSpacing,
                        attribute.paragraphExtend.lineSpacingFormat == LineSpacingFormat.FixedValue);
                }

                //开启自动调整边框
                if (attribute.isAutoAdjustBorder)
                {
                    // Mirror of the vertical branch: the box height takes the content height, or
                    // one font line height when there are no lines, but at least realHeight when
                    // the box was shorter, and then the vertical padding.
                    float finalTextHeight;
                    if (attribute.lineInfos.Count > 0)
                    {
                        finalTextHeight = totalTextHeight;
                    }
                    else
                    {
                        finalTextHeight = attribute.maxWordHeight;
                    }

                    if (attribute.textHeight < attribute.realHeight)
                    {
                        finalTextHeight = attribute.realHeight;
                    }

                    finalTextHeight += attribute.padding.Vertical;
                    attribute.textHeight = finalTextHeight;

                    //宽度上 强制
                    if (attribute.isInfinityLineWidth)
                    {
                        // With infinite line width the width always follows the content; otherwise
                        // it only grows under the same textAdaption rule as the vertical case.
                        attribute.textWidth = totalTextWidth + attribute.padding.Horizontal;
                    }
                    else
                    {
                        //加上Padding的边框高度
                        float totalAutoAdjustRealWidth = attribute.textWidth - attribute.padding.Horizontal;
                        //如果安装内容尺寸适应
                        if (attribute.textAdaption != TextAdaption.Void && totalAutoAdjustRealWidth < attribute.realWidth)
                        {
                            attribute.textWidth = attribute.realWidth + attribute.padding.Horizontal;
                        }
                    }
                }
            }

            //如果开启了自动调整边框行数和
            if (attribute.isInfinityLineWidth)
            {
                //小于最小尺寸
                if (attribute.textWidth < attribute.minSize.x)
                {
                    // The minimum size is applied only in infinite-line-width mode; fixed-width
                    // boxes can end up smaller than minSize.
                    attribute.textWidth = attribute.minSize.x;
                }

                if (attribute.textHeight < attribute.minSize.y)
                {
                    attribute.textHeight = attribute.minSize.y;
                }
            }
        }

        /// <summary>
        /// 计算真实文本尺寸
        /// </summary>
        /// <param name="attribute"></param>
        /// <param name="columnLines">每列行数</param>
        /// <param name="textRealHeight">真实文本高度</param>
        /// <param name="totalTextWidth"></param>
        /// <param name="totalTextHeight"></param>
        private static void CalcTextRealWidhAndHeight(ref Attribute attribute, List<int> columnLines, float textRealHeight,
            out float totalTextWidth, out float totalTextHeight)
        {
            //计算横向文本积累
            //计算首尾列的行宽
            CalcBothEndColumnLineRealWidth(ref attribute, out var firstColumnLineWidth, out var lastColumnLineWidth);
            //中间段的行宽
            var centerColumnLinesWidth = 0f;
            // Each middle column counts as a full line width, and intervals are counted between
            // every pair of neighbouring columns. With 4 columns, a line width of 5 and an
            // interval of 1 this gives 2*5 + 3*1 = 13. A single column gives 0.
            if (columnLines.Count >= 2)
            {
                centerColumnLinesWidth = (columnLines.Count - 2) * GetLineMaxWidth(ref attribute) +
                                         (columnLines.Count - 1) * attribute.columnInterval;
            }

            // Extent along the line axis: first column, the middle columns with all intervals, and
            // the last column.
            var totalTextRealWidth = firstColumnLineWidth + centerColumnLinesWidth + lastColumnLineWidth;
            totalTextWidth = 0;
            totalTextHeight = 0;
            // For vertical directions the axes swap: the stacked extent becomes the width and the
            // line-axis extent becomes the height. Both are also written to realWidth and
            // realHeight, which RegularTextSize and the centering step read.
            if (FlyingText.IsVertical(attribute.textDirection))
            {
                totalTextWidth = textRealHeight;
                totalTextHeight = totalTextRealWidth;
                attribute.realWidth = totalTextWidth;
                attribute.realHeight = totalTextHeight;
            }
            else
            {
                totalTextWidth = totalTextRealWidth;
                totalTextHeight = textRealHeight;
                attribute.realWidth = totalTextWidth;
                attribute.realHeight = totalTextHeight;
            }
        }

        #endregion

        #region Word

        /// <summary>
        /// <para>已过时，请使用：GetGlyphData(ref Attribute attribute, string fontFamilyName, char character, bool haveEdge, float outlineWidth, WordArtGlyphType arap, out SharpFontInfo thisFont, out SharpFontGlyph glyphData)替换</para>
        /// </summary>
        /// <param name="attribute"></param>
        /// <param name="wordInfo"></param>
        /// <param name="thisFont"></param>
        /// <param name="glyphData"></param>
        /// <returns></returns>
        [System.Obsolete("Please don't use this.")]
        private static bool GetGlyphData(ref Attribute attribute, WordInfo wordInfo, out SharpFontInfo thisFont,
            out SharpFontGlyph glyphData)
        {
            // A word counts as having an edge whenever its depth is not approximately zero, and
            // its outline fill expansion is used as the outline width.
            return GetGlyphData(ref attribute, wordInfo.fontFamilyName, wordInfo.generateCharacter,
                !Mathf.Approximately(wordInfo.depth, 0), wordInfo.outlineFilling.expand, wordInfo.wordArtGlyphType,
                out thisFont, out glyphData);
        }

        /// <summary>
        /// <para>已过时，请使用：GetGlyphData(ref Attribute attribute, string fontFamilyName, char character, bool haveEdge, float outlineWidth, WordArtGlyphType wordArtGlyphType, out SharpFontInfo thisFont, out SharpFontGlyph glyphData)替换</para>
        /// </summary>
        /// <param name="attribute"></param>
        /// <param name="fontFamilyName"></param>
        /// <param name="character"></param>
        /// <param name="haveEdge"></param>
        /// <param name="outlineWidth"></param>
        /// <param name="wordArtType"></param>
        /// <param name="thisFont"></param>
        /// <param name="glyphData"></param>
        /// <returns></returns>
        [System.Obsolete("Plase use GetGlyphData(ref Attribute attribute, string fontFamilyName, char character, bool haveEdge, float outlineWidth, WordArtGlyphType wordArtGlyphType, out SharpFontInfo thisFont, out SharpFontGlyph glyphData) replace.")]
        public static bool GetGlyphData(ref Attribute attribute, string fontFamilyName, char character, bool haveEdge, float outlineWidth, WordArtType wordArtType,out SharpFontInfo thisFont, out SharpFontGlyph glyphData)
        {
            // Only WordArtType.Magma maps to a glyph type, Stroke3DMagma; every other value maps
            // to None.
            return GetGlyphData(ref attribute, fontFamilyName, character, haveEdge, outlineWidth, wordArtType == WordArtType.Magma ? WordArtGlyphType.Stroke3DMagma: WordArtGlyphType.None, out thisFont, out glyphData);
        }

        /// <summary>
        /// <para>已过时，请使用：GetGlyphData(ref Attribute attribute, string fontFamilyName, char character, bool haveEdge, float outlineWidth, WordArtGlyphType wordArtGlyphType, out SharpFontInfo thisFont, out SharpFontGlyph glyphData)替换</para>
        /// </summary>
        /// <param name="attribute"></param>
        /// <param name="fontFamilyName"></param>
        /// <param name="character"></param>
        /// <param name="haveEdge"></param>
        /// <param name="outlineWidth"></param>
        /// <param name="wordArtGlyphType"></param>
        /// <param name="thisFont"></param>
        /// <param name="glyphData"></param>
        /// <returns></returns>
        [System.Obsolete("Please don't use this.")]
        public static bool GetGlyphData(ref Attribute attribute, string fontFamilyName, char character, bool haveEdge, float outlineWidth, WordArtGlyphType wordArtGlyphType, out SharpFontInfo thisFont,
            out SharpFontGlyph glyphData)
        {
            //初始化 赋为null
            glyphData = null;
            //创建字体
            thisFont = FlyingText.GetFont(fontFamilyName, true);
            // If the font cannot be found the method returns false with glyphData still null.
            if (thisFont == null)
            {
                Log.LogWarning("Can't find font, font name is " + fontFamilyName);
                return false;
            }

            //如果在这个字体下不能生成这个字符的信息
            if (thisFont.SetGlyphMeshData(character, attribute.resolution, haveEdge, outlineWidth, wordArtGlyphType) ==
                false)
            {
                //这是一个不是中文并 && 特殊字符他不为空，或者特殊字符字体能生成该字符
                if ((FlyingText.IsChinese(character) == false && FlyingText.SpecificCharacterFontInfo != null &&
                     FlyingText.SpecificCharacterFontInfo.glyphs.ContainsKey(character)) ||
                    (FlyingText.SpecificCharacterFontInfo != null &&
                     FlyingText.SpecificCharacterFontInfo.SetGlyphMeshData(character, attribute.resolution,
                         haveEdge, outlineWidth, wordArtGlyphType)))
                {
                    //修改当前字体为 特殊字符字体
                    thisFont = FlyingText.SpecificCharacterFontInfo;
                    // The special-character font is used either when the character is not Chinese
                    // and that font already holds an entry for it, or when that font can build the
                    // mesh. In the first case the mesh is built here, and the result of that call
                    // is not checked.
                    thisFont.SetGlyphMeshData(character, attribute.resolution, haveEdge, outlineWidth,
                            wordArtGlyphType);
                }
                else
                {
                    //获取 默认的字体 微软雅黑
                    var defaultfont = FlyingText.GetFont(Text3DSetting.FontName, true);

                    //微软雅黑字体
                    if (defaultfont != null && defaultfont.SetGlyphMeshData(character, attribute.resolution, haveEdge,
                        outlineWidth, wordArtGlyphType))
                    {
                        // Last resort: the font named by Text3DSetting.FontName, used only if it
                        // exists and can build the mesh; otherwise the method returns false with
                        // glyphData still null.
                        thisFont = defaultfont;
                    }
                    else
                    {
                        //如果字体不存在
                        return false;
                    }
                }
            }


            //创建字体数据
            glyphData = thisFont.glyphs[character];
            //如果生成的字符分辨率和期望分辨率一样并且生成的顶点数为0
            if (glyphData.resolution == attribute.resolution && glyphData.verticeCount == 0)
            {
                //替换渲染数据
                if (!ReplaceGlyphData(ref thisFont, ref glyphData, character, haveEdge, outlineWidth, ref attribute,
                    wordArtGlyphType))
                {
                    // A glyph built at the requested resolution but with zero vertices is retried
                    // in the special-character font. If that fails, false is returned, but
                    // glyphData keeps the empty entry and thisFont may already point at the
                    // special font.
                    return false;
                }
            }

            // On success, glyphData is the dictionary entry for the character in whichever font
            // thisFont ends up holding.
            return true;
        }

        /// <summary>
        /// 替换字形数据
        /// </summary>
        /// <param name="thisFont"></param>
        /// <param name="glyphData"></param>
        /// <param name="character"></param>
        /// <param name="haveEdge"></param>
        /// <param name="outlineWidth"></param>
        /// <param name="attribute"></param>
        /// <returns></returns>
        [System.Obsolete("Please don't use this.")]
        private static bool ReplaceGlyphData(ref SharpFontInfo thisFont, ref SharpFontGlyph glyphData, char character, bool haveEdge,
            float outlineWidth, ref Attribute attribute, WordArtGlyphType wordArtGlyphType)
        {
            //修改当前字体为 特殊字符字体
            if (FlyingText.SpecificCharacterFontInfo == null)
            {
                // Without a special-character font nothing is replaced, and both ref arguments
                // keep their values.
                return false;
            }
            // thisFont is switched before the mesh is built, so the caller sees the special font
            // even when the build below fails.
            thisFont = FlyingText.SpecificCharacterFontInfo;
            //如果没有做该字符要的渲染
            if (thisFont.SetGlyphMeshData(character, attribute.resolution, haveEdge, outlineWidth,
                    wordArtGlyphType) == false)
            {
                //没找到
                return false;
            }

            //找到
            glyphData = thisFont.glyphs[character];
            // glyphData is replaced only on this success path.
            return true;
        }

        #endregion

        #region Layout

        /// <summary>
        /// 确保字符位置从左上往右下走
        /// </summary>
        /// <param name="attribute"></param>
        /// <param name="lineInfo"></param>
        /// <param name="linePositionY"></param>
        /// <param name="linePositionXOffset"></param>
        /// <param name="textLineWidth"></param>
        private static void MakeSureWordPosition(ref Attribute attribute, LineInfo lineInfo, float linePositionY,
            float linePositionXOffset, float textLineWidth)
        {
            //获取该行的宽度
            var lineWidth = lineInfo.width;
            var lineHeight = lineInfo.height;
            var lineJustify = lineInfo.justify;
            var lineWordInfos = lineInfo.wordInfos;
            var lineMaxHighWordInfo = lineInfo.maxLineHeightChar;
            var start = 0f;
            // Words start after the line's left empty space; directions that run toward negative Y
            // take it negated.
            switch (attribute.textDirection)
            {
                case TextDirection.Horizontal:
                case TextDirection.Rotate270:
                    start = lineInfo.lineLeftEmpty;
                    break;
                case TextDirection.Vertical:
                case TextDirection.Accumulation:
                case TextDirection.Rotate90:
                    start = -lineInfo.lineLeftEmpty;
                    break;
            }

            //如果 是调整宽度 并且 只有换行符
            bool stretchAndOnlyReturn = false;
            //特殊处理
            if (lineJustify == Justify.Stretch)
            {
                //计算换行符个数 kerning=true的个数
                var ignoreCount = 1;
                // For Stretch lines, ignoreCount starts at 1 and becomes 2 when the last word is a
                // return; the line counts as return-only when that leaves no words. Both "a" and
                // "a" followed by "\n" qualify, so no kerning is spread on such lines.
                if (lineWordInfos[lineWordInfos.Count - 1].character == '\n')
                {
                    ignoreCount++;
                }

                //只有换行符
                if (lineWordInfos.Count - ignoreCount <= 0)
                {
                    stretchAndOnlyReturn = true;
                }
            }

            // Word spacing for the line; the directions below apply it differently, some as a
            // multiple of the word index and some as a step added to the running start.
            var kerning = lineInfo.wordSpacing;
            switch (attribute.textDirection)
            {
                // Horizontal lines add paddingLeft and the column offset. Vertical-style lines
                // subtract them because they run downward.
                case TextDirection.Horizontal:
                    start += lineInfo.paddingLeft +
                             linePositionXOffset;
                    lineInfo.positionX = start;
                    break;
                case TextDirection.Vertical:
                case TextDirection.Accumulation:
                case TextDirection.Rotate90:
                    start -= lineInfo.paddingLeft +
                             linePositionXOffset;
                    lineInfo.positionY = start;
                    break;
                // Rotate270 adds paddingLeft and subtracts the mirrored offset: with lineLeftEmpty
                // 0, paddingLeft 1 and a mirrored offset of 20, the start is -19.
                case TextDirection.Rotate270:
                    start -= -lineInfo.paddingLeft + linePositionXOffset;
                    lineInfo.positionY = start;
                    break;
            }

            //是否只有一个换行符
            var isOneWarpLine = lineWordInfos.Count > 0 && lineWordInfos[lineWordInfos.Count - 1].character == '\n';
            for (var i = 0; i < lineWordInfos.Count; i++)
            {
                var wordInfo = lineWordInfos[i];

                //超过没有生成字符
                if (i >= lineInfo.lineEndCantGenerateWordIndex)
                {
                    kerning = 0;
                }

                // Only these justify values position words; lines with any other value, such as
                // None, keep their word positions untouched here.
                switch (lineJustify)
                {
                    case Justify.Left:
                    case Justify.Block:
                    case Justify.Right:
                    case Justify.Center:
                    case Justify.Stretch:

                        //如果 最后一个字符串为 \n
                        var isOneWarpCharacter = wordInfo.character == '\n' && i + 1 == lineWordInfos.Count;

                        switch (attribute.textDirection)
                        {
                            // Horizontal: start advances only by word widths, and spacing is added
                            // as index times kerning. With widths of 1 and kerning 0.5, words land
                            // at 0, 1.5 and 3. A trailing return uses index minus one, so it gets
                            // the same spacing as the word before it.
                            case TextDirection.Horizontal:
                                //是否调整行宽
                                if (stretchAndOnlyReturn)
                                {
                                    wordInfo.positionX = start;
                                }
                                else
                                {
                                    //index计算位置
                                    wordInfo.positionX = start +
                                                         (i - (isOneWarpCharacter ? 1 : 0)) *
                                                         kerning;
                                }

                                wordInfo.positionY = linePositionY;
                                start += wordInfo.width;
                                break;
                            case TextDirection.Vertical:
                                //是否调整行宽
                                if (stretchAndOnlyReturn)
                                {
                                    start -= wordInfo.width;
                                }
                                else
                                {
                                    // Vertical: start moves down by each width plus kerning,
                                    // except for the first word and for a trailing return. The
                                    // non-short-circuit | gives the same result as ||.
                                    var multiply4Kerning = (i == 0 | isOneWarpCharacter) ? 0 : kerning;
                                    start -= wordInfo.width + multiply4Kerning;
                                }

                                wordInfo.positionX = linePositionY;
                                //旋转字符特殊处理
                                if (FlyingText.IsRoateInVertical(wordInfo))
                                {
                                    wordInfo.positionY = start;
                                }
                                else
                                {
                                    wordInfo.positionY = start - wordInfo.rectFont.yMin;
                                }

                                break;
                            case TextDirection.Rotate90:
                                //是否调整行宽
                                if (stretchAndOnlyReturn)
                                {
                                    start -= wordInfo.width;
                                }
                                else
                                {
                                    var multiply4Kerning = (i == 0 | isOneWarpCharacter) ? 0 : kerning;
                                    start -= wordInfo.width + multiply4Kerning;
                                }

                                // Rotate90 uses the same downward stepping as Vertical but places
                                // every word at start without a yMin shift.
                                wordInfo.positionX = linePositionY;
                                wordInfo.positionY = start;
                                break;
                            case TextDirection.Rotate270:
                            {
                                if (isOneWarpCharacter)
                                {
                                    wordInfo.positionX = linePositionY;
                                }
                                else
                                {
                                    // Aligns each word to the far side of the line: with a line
                                    // height of 2 and a word height of 1.5 the word moves by 0.5.
                                    // A trailing return stays at the line position.
                                    wordInfo.positionX = linePositionY + (lineHeight - wordInfo.height);
                                }

                                wordInfo.positionY = start;
                                //是否调整行宽
                                if (stretchAndOnlyReturn)
                                {
                                    wordInfo.positionY = start;
                                }
                                else
                                {
                                    // Rotate270 steps upward, and skips kerning after the word
                                    // just before a trailing return. The i+1 lookup happens only
                                    // when i+2 equals Count, so it stays inside the list.
                                    var multiply4Kerning = (i + 2 == lineWordInfos.Count &&
                                                            lineWordInfos[i + 1].character == '\n')
                                        ? 0
                                        : kerning;
                                    start += wordInfo.width + multiply4Kerning;
                                }

                                break;
                            }
                            case TextDirection.Accumulation:
                            {
                                //是否调整行宽
                                if (stretchAndOnlyReturn)
                                {
                                    start -= wordInfo.width;
                                }
                                else
                                {
                                    var multiply4Kerning = (i == 0 | isOneWarpCharacter) ? 0 : kerning;
                                    start -= wordInfo.width + multiply4Kerning;
                                }

                                wordInfo.positionX = linePositionY;
                                // Accumulation steps like Vertical but always applies the yMin
                                // shift, with no rotated-word case.
                                wordInfo.positionY = start - wordInfo.rectFont.yMin;
                                break;
                            }
                        }

                        // Every word except the last visible one gets the kerning as padding. With
                        // three words and a return (Count 4), only words 0 and 1 get it.
                        if ((isOneWarpLine && i + 2 < lineWordInfos.Count) || (!isOneWarpLine && i + 1 < lineWordInfos.Count))
                        {
                            wordInfo.padding = kerning;
                        }

                        break;
                }
            }
        }

        #endregion

        #region Get

        /// <summary>
        /// Ref-taking wrapper over CompositionUtility.GetRowWidth; Conversion uses the result to
        /// mirror Rotate270 column offsets.
        /// </summary>
        public static float GetRowWidth(ref Attribute attribute)
        {
            return CompositionUtility.GetRowWidth(attribute);
        }

        /// <summary>
        /// Ref-taking wrapper over CompositionUtility.GetLineMaxWidth; it is used for the
        /// middle-column width, for clamping the first column and for unused columns.
        /// </summary>
        public static float GetLineMaxWidth(ref Attribute attribute)
        {
            return CompositionUtility.GetLineMaxWidth(attribute);
        }

        /// <summary>
        /// 计算列和行尺寸
        /// </summary>
        /// <param name="attribute"></param>
        /// <param name="height"></param>
        /// <param name="rowCount"></param>
        /// <param name="realHeight"></param>
        public static void CalcRowCountInColumn(ref Attribute attribute, float height, out List<int> rowCount,
            out float realHeight)
        {
            // With infinite line width every line fits in a single column.
            if (attribute.isInfinityLineWidth)
            {
                height = float.MaxValue;
            }

            rowCount = new List<int>();
            realHeight = 0f;
            //查找最小行高
            var minLineHeight1 = float.MaxValue;
            var lineHeightsTotalValue = 0f;
            var rowIndex = 0;
            // Each overflow uses up one of the allowed columns; i advances only when a line fits,
            // so the overflowing line is retried as the first line of the next column.
            var curTextLineNum = attribute.columnCount;
            var isFull = true;
            // With heights 1, 1, 1, a height of 2.5 and two columns, the third line overflows: the
            // first column closes with 2 lines and realHeight 2, then the third line fits in the
            // second column, which gives {2, 1}.
            for (var i = 0; i < attribute.lineInfos.Count;)
            {
                lineHeightsTotalValue += attribute.lineInfos[i].height;
                if (minLineHeight1 > attribute.lineInfos[i].height)
                {
                    minLineHeight1 = attribute.lineInfos[i].height;
                }

                //超过了设置的高度
                if (lineHeightsTotalValue > height)
                {
                    //试图分页
                    curTextLineNum -= 1;
                    //分页失败
                    if (curTextLineNum <= 0)
                    {
                        // No columns left, so the layout with this height fails and a larger
                        // height is tried below.
                        isFull = false;
                        break;
                    }

                    //记录真实文本高度
                    if (lineHeightsTotalValue - attribute.lineInfos[i].height > realHeight)
                    {
                        realHeight = lineHeightsTotalValue - attribute.lineInfos[i].height;
                    }

                    //之前行索引为真实行数
                    rowCount.Add(rowIndex);
                    //当前行数归0
                    rowIndex = 0;
                    lineHeightsTotalValue = 0;
                }
                else
                {
                    rowIndex += 1;
                    i += 1;
                }
            }

            // A trailing forced return adds its own line height to the last column, which can
            // itself cause an overflow.
            lineHeightsTotalValue = lineHeightsTotalValue + GetWrapHeight(ref attribute);
            if (lineHeightsTotalValue > height)
            {
                isFull = false;
            }

            //列内填充满文本高度
            if (isFull)
            {
                // With no lines at all, this records a single column with zero lines and a
                // realHeight of 0.
                rowCount.Add(rowIndex);
                if (lineHeightsTotalValue > realHeight)
                {
                    realHeight = lineHeightsTotalValue;
                }
            }
            else
            {
                // Retries with the height grown by the smallest line height seen until everything
                // fits; with the example above but only one column, 2.5 grows to 3.5 and the
                // result is {3} with realHeight 3. The out values come only from the successful
                // call.
                CalcRowCountInColumn(ref attribute, height + minLineHeight1, out rowCount, out realHeight);
            }
        }

        /// <summary>
        /// <para>已过时，请使用：CompositionUtility.GetLineTotalInterval(attribute)替换</para>
        /// </summary>
        /// <param name="attribute"></param>
        /// <returns></returns>
        [System.Obsolete("Please don't use this.")]
        public static float GetLineTotalInterval(ref Attribute attribute)
        {
            // Forwards to CompositionUtility.GetLineTotalInterval.
            return CompositionUtility.GetLineTotalInterval(attribute);
        }

        /// <summary>
        /// 获取强制换行的行高
        /// </summary>
        /// <param name="attribute"></param>
        /// <returns></returns>
        private static float GetWrapHeight(ref Attribute attribute)
        {
            LineInfo lastLine = null;
            if (attribute.lineInfos.Count > 0)
            {
                lastLine = attribute.lineInfos[attribute.lineInfos.Count - 1];
            }

            // Returns the word line height of the last line's wrap character when that character
            // is a newline; otherwise, including when there are no lines, it returns 0.
            if (lastLine != null && lastLine.warpChar != null && lastLine.warpChar.character == '\n')
            {
                return lastLine.warpChar.wordLineHeight;
            }

            return 0;
        }

        /// <summary>
        /// 计算首尾列行间距
        /// </summary>
        /// <param name="attribute"></param>
        /// <param name="firstColumnLineEmpty"></param>
        /// <param name="lastColumnLineEmpty"></param>
        public static void CalcBothEndColumnLineEmpty(ref Attribute attribute, out float firstColumnLineEmpty,
            out float lastColumnLineEmpty)
        {
            firstColumnLineEmpty = 0;
            lastColumnLineEmpty = 0;
            //测量首列尾列行间距
            if (attribute.columnLines.Count > 0)
            {
                // MaxValue marks "no line seen yet" for the minimum searches; when there is only
                // one column, column 0 supplies both the left and the right minimum.
                firstColumnLineEmpty = float.MaxValue;
                lastColumnLineEmpty = float.MaxValue;
                //计算左右空余
                var last = attribute.columnLines.Count - 1;
                for (var i = 0; i < attribute.lineInfos.Count; i++)
                {
                    //当前列
                    if (attribute.lineInfos[i].columnIndex == 0)
                    {
                        //取左空余最小值
                        if (firstColumnLineEmpty > attribute.lineInfos[i].lineLeftEmpty)
                        {
                            firstColumnLineEmpty = attribute.lineInfos[i].lineLeftEmpty;
                        }

                        //如果只有一列的时候
                        if (attribute.columnLines.Count == 1)
                        {
                            //取右空余最小值
                            if (lastColumnLineEmpty > attribute.lineInfos[i].lineRightEmpty + attribute.lineInfos[i].overflowLength)
                            {
                                lastColumnLineEmpty = attribute.lineInfos[i].lineRightEmpty + attribute.lineInfos[i].overflowLength;
                            }
                        }
                    }
                    else if (attribute.lineInfos[i].columnIndex == last)
                    {
                        //取右空余最小值
                        if (lastColumnLineEmpty > attribute.lineInfos[i].lineRightEmpty + attribute.lineInfos[i].overflowLength)
                        {
                            lastColumnLineEmpty = attribute.lineInfos[i].lineRightEmpty + attribute.lineInfos[i].overflowLength;
                        }
                    }
                }

                // Adds the width of columns that are allowed but unused: with columnCount 3, two
                // used columns, a line width of 5 and an interval of 1, the right empty space
                // grows by 6.
                lastColumnLineEmpty = lastColumnLineEmpty + (attribute.columnCount - attribute.columnLines.Count) *
                                      (GetLineMaxWidth(ref attribute) + attribute.columnInterval);
            }
        }

        /// <summary>
        /// 计算列文本宽度
        /// </summary>
        /// <param name="attribute"></param>
        /// <param name="firstColumnLineWidth">左侧列行宽</param>
        /// <param name="lastColumnLineWidth">右侧列行宽</param>
        public static void CalcBothEndColumnLineRealWidth(ref Attribute attribute, out float firstColumnLineWidth,
            out float lastColumnLineWidth)
        {
            // The first column's extent runs from its smallest left empty space to its largest
            // right end; the last column's left point is fixed at 0 once any of its lines is seen.
            var minLeftPoints = float.MaxValue;
            var maxRightPoints = float.MinValue;
            firstColumnLineWidth = 0;
            var lastMinLeftPoints = float.MaxValue;
            var lastMaxRightPoints = float.MinValue;
            var hasLast = false;
            lastColumnLineWidth = 0;
            if (attribute.columnLines.Count > 0)
            {
                var last = attribute.columnLines.Count - 1;
                for (var i = 0; i < attribute.lineInfos.Count; i++)
                {
                    //当前列
                    if (attribute.lineInfos[i].columnIndex == 0)
                    {
                        float lineRight;
                        //只有一列的时候
                        if (attribute.columnLines.Count == 1)
                        {
                            lineRight = attribute.lineInfos[i].width;
                        }
                        else
                        {
                            // With several columns, a first-column line also reaches across its
                            // right empty space and overflow; a single column counts only its
                            // width.
                            lineRight = attribute.lineInfos[i].width + attribute.lineInfos[i].lineRightEmpty +
                                        attribute.lineInfos[i].overflowLength;
                        }

                        //左侧取容纳 左侧偏移的最大值
                        minLeftPoints = Mathf.Min(minLeftPoints, attribute.lineInfos[i].lineLeftEmpty);

                        //左侧取容纳 左侧偏移 :lineLeftEmpty + 本行有效文本宽度:attribute.paddingLeft的最大值(绘制数据最大值)
                        maxRightPoints = Mathf.Max(maxRightPoints,
                            attribute.lineInfos[i].lineLeftEmpty + attribute.lineInfos[i].paddingLeft + lineRight);
                    }
                    else if (attribute.lineInfos[i].columnIndex == last)
                    {
                        hasLast = true;

                        lastMinLeftPoints = 0;
                        lastMaxRightPoints = Mathf.Max(lastMaxRightPoints,
                            attribute.lineInfos[i].lineLeftEmpty + attribute.lineInfos[i].paddingLeft +
                            attribute.lineInfos[i].width);
                    }
                }

                // Example for a single column: lines with left empty 1 and 0, paddingLeft 0 and
                // widths 4 and 6 give a right end of max(5, 6) = 6 and a width of 6 - 0 = 6.
                if (attribute.lineInfos.Count > 0)
                {
                    //左侧实际宽度
                    firstColumnLineWidth = maxRightPoints - minLeftPoints;
                    //左列宽度最大值
                    var lineWidth = GetLineMaxWidth(ref attribute);
                    //如果有多列并且文本右侧非空
                    if (attribute.columnLines.Count > 1 && firstColumnLineWidth > lineWidth)
                    {
                        // With several columns, the first column is never measured wider than one
                        // maximum line width.
                        firstColumnLineWidth = lineWidth;
                    }

                    if (hasLast)
                    {
                        // The last column width stays 0 when it has no lines, or when there is
                        // only one column, because column 0 lines always take the first branch.
                        lastColumnLineWidth = lastMaxRightPoints - lastMinLeftPoints;
                    }
                }
            }
        }

        #endregion

        #region Utils

        /// <summary>
        /// 限制浮点值的最小值
        /// </summary>
        /// <param name="value">值</param>
        /// <param name="minValue">最小值</param>
        /// <returns></returns>
        private static float ClampFloatValue(float value, float minValue)
        {
            // Only a lower bound is applied; a NaN value fails the comparison and is returned
            // unchanged.
            return value < minValue ? minValue : value;
        }

        /// <summary>
        /// 已过时:ParseCharacterSpacing
        /// </summary>
        /// <param name="characterSpacing"></param>
        /// <param name="spaceAdd"></param>
        /// <param name="spacePercent"></param>
        [System.Obsolete("Please don't use this.")]
        public static void ParseCharacterSpacing(float characterSpacing, out float spaceAdd, out float spacePercent)
        {
            // Splits spacing into a fraction with magnitude capped at 1 and the part beyond plus
            // or minus 1: 1.5 gives 1 and 0.5, 0.3 gives 0.3 and 0, -0.4 gives 0.4 and 0, and -2
            // gives 1 and -1.
            if (characterSpacing > 0)
            {
                spacePercent = characterSpacing < 1 ? characterSpacing : 1;
                spaceAdd = characterSpacing > 1 ? characterSpacing - 1 : 0;
            }
            else
            {
                spacePercent = characterSpacing > -1 ? -characterSpacing : 1;
                spaceAdd = characterSpacing < -1 ? characterSpacing + 1 : 0;
            }
        }

        /// <summary>
        /// 组装每一个段落内容
        /// </summary>
        /// <param name="attribute"></param>
        public static void AssembleParagraphs(ref Attribute attribute)
        {
            //当且仅当 为空时 才进行转化
            if (attribute.paragraphInfo == null || attribute.paragraphInfo.Count == 0)
            {
                // Existing paragraphs are kept as they are, so changed text is parsed only once
                // paragraphInfo is null or empty.
                attribute.paragraphInfo = new List<Paragraph>();
                //解析
                var all = AnalysisUtility.ParseText(CmdRichText.DeEncodeUserTag(attribute.text), attribute.richInfo);
                //富文本附上全局样式
                for (var i = 0; i < all.Count; i++)
                {
                    // Every parsed item's richInfo is replaced by its own clone of the global
                    // style, so items do not share one style object with each other or with the
                    // attribute.
                    all[i].richInfo = (RichInfo)attribute.richInfo.Clone();
                }

                //分割段落
                var paragraph = ParagraphHelper.SplitParagraph(all);
                for (var i = 0; i < paragraph.Count; i++)
                {
                    // Each paragraph copies only justify, lineSpacing and the number type from the
                    // attribute, and gets its characters inserted at position 0.
                    var para = new Paragraph();
                    para.index = i;
                    para.paragraphExtend.justify = attribute.paragraphExtend.justify;
                    para.paragraphExtend.lineSpacing = attribute.paragraphExtend.lineSpacing;

                    para.textNumberInfo.NumberType = attribute.paragraphExtend.numberType;
                    para.InsertCharInfo(paragraph[i], 0);
                    attribute.paragraphInfo.Add(para);
                }
            }
        }
        /// <summary>
        /// 组装每一个段落内容
        /// </summary>
        /// <param name="textInfo"></param>
        public static void AssembleParagraphs(ref TextInfo textInfo)
        {
            //当且仅当 为空时 才进行转化
            if (textInfo.paragraphInfo == null || textInfo.paragraphInfo.Count == 0)
            {
                // Same steps as the Attribute overload, reading the text, style and paragraph
                // settings from the TextInfo.
                textInfo.paragraphInfo = new List<Paragraph>();
                //解析
                var all = AnalysisUtility.ParseText(CmdRichText.DeEncodeUserTag(textInfo.text), textInfo.richInfo);
                //富文本附上全局样式
                for (var i = 0; i < all.Count; i++)
                {
                    all[i].richInfo = (RichInfo)textInfo.richInfo.Clone();
                }

                //分割段落
                var paragraph = ParagraphHelper.SplitParagraph(all);
                for (var i = 0; i < paragraph.Count; i++)
                {
                    var para = new Paragraph();
                    para.index = i;
                    para.paragraphExtend.justify = textInfo.paragraphExtend.justify;
                    para.paragraphExtend.lineSpacing = textInfo.paragraphExtend.lineSpacing;

                    para.textNumberInfo.NumberType = textInfo.paragraphExtend.numberType;
                    para.InsertCharInfo(paragraph[i], 0);
                    textInfo.paragraphInfo.Add(para);
                }
            }
        }

        internal static Vector2 CalcLineWordMeshOffset(TextDirection textDirection, LineInfo lineInfo)
        {
            Vector2 tempOffset = Vector2.zero;
            
            // Descent of the line's tallest character, as in Conversion.
            float lineDownOffset = -lineInfo.maxLineHeightChar.rectFont.yMin;
            //基础文本行高也要一样
            var fi = FlyingText.GetGenerateFont(lineInfo.maxLineHeightChar.generateCharacter, lineInfo.maxLineHeightChar.fontFamilyName);
            float lineFontHeight;
            // Plain characters use the font line height scaled by the character size; every other
            // char type uses the character's own height.
            switch (lineInfo.maxLineHeightChar.charType)
            {
                case CharType.Char:
                    lineFontHeight = fi.lineHeight * (1.0f / fi.unitsPerEM * lineInfo.maxLineHeightChar.size);
                    break;
                default:
                    lineFontHeight = lineInfo.maxLineHeightChar.height;
                    break;
            }
            // An offset is computed only when the line is taller than that font line height;
            // otherwise it stays zero.
            if (lineFontHeight < lineInfo.height)
            {
                var realLineHeight = lineInfo.height - lineInfo.paddingTop - lineInfo.paddingBottom;
                //解决 行间距问题
                switch (textDirection)
                {
                    case TextDirection.Horizontal:
                        // The extra height is spread in proportion to descent over font height,
                        // then paddingBottom is added: with a padded height of 1.5, a font height
                        // of 1, a descent of 0.2 and paddingBottom 0.1, the offset is 0.5*0.2/1 +
                        // 0.1 = 0.2.
                        tempOffset.y = (realLineHeight - lineFontHeight) * lineDownOffset / lineFontHeight + lineInfo.paddingBottom;
                        break;
                    case TextDirection.Vertical:
                    case TextDirection.Rotate90:
                        tempOffset.x = (realLineHeight - lineFontHeight) * lineDownOffset / lineFontHeight + lineInfo.paddingBottom;
                        break;
                    case TextDirection.Rotate270:
                        // Rotate270 gets the same amount negated on X. Accumulation has no case
                        // here, so its offset stays zero.
                        tempOffset.x -= (realLineHeight - lineFontHeight) * lineDownOffset / lineFontHeight + lineInfo.paddingBottom;
                        break;
                }
            }
            return tempOffset;
        }

        #endregion
    }
}
