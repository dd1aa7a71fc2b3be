/*
 * Describes one laid-out character: its place in the text and line, its glyph mesh, size and
 * offsets, and the rich-text style it takes from its CharInfo. Most style properties are thin
 * wrappers that read or write charInfo.richInfo, so they need charInfo set, and a write changes
 * that CharInfo directly. Clone builds a new instance with a cloned CharInfo and copies the layout
 * values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PriviZo.FlyingText3D
{
    public class WordInfo : ICloneable
    {
        /// <summary>
        /// 下标，从0开始
        /// </summary>
        /// <value>The index.</value>
        public int index;
        //所在行的序号
        public int lineIndex;

        /// <summary>
        /// Backs every style property below, which throw NullReferenceException while this is null.
        /// </summary>
        public CharInfo charInfo;
        /// <summary>
        /// 字形数据
        /// </summary>
        /// <value>The glyph data.</value>
        public SharpFontMeshInfo glyphData;

        /// <summary>
        /// char对应的字体的宽
        /// </summary>
        public float width;
        /// <summary>
        /// char对应的字体的高
        /// </summary>
        public float height;
        /// <summary>
        /// char对应的字体的占位矩形区域
        /// </summary>
        public Rect rectFont;
        /// <summary>
        /// 用于计算一个单字相对行首的偏移量
        /// </summary>
        public float padding;
        /// <summary>
        /// 用于计算行高，行高由该行出现的最大的值决定
        /// </summary>
        public float wordLineHeight;
        /// <summary>
        /// 横向偏移，由文本对齐算法决定
        /// </summary>
        public float positionX;
        /// <summary>
        /// 纵向偏移， 由行首的默认相对位置决定
        /// </summary>
        public float positionY;
        /// <summary>
        /// UIText adds this together with positionX/positionY, textMeshOffsetX and
        /// verticalTextMeshOffsetY to each glyph vertex when placing it.
        /// </summary>
        public Vector2 meshOffset;
        internal float textMeshOffsetX;
        public float verticalTextMeshOffsetY;
        [Obsolete("Please don't use this.")]
        public Transform transform;
        public float baseScale;
        public float scaleFactor;
        [Obsolete("Please don't use this.")]
        public float spaceAdd;
        [Obsolete("Please don't use this.")]
        public float spacePercent;
        /// <summary>
        /// Read from charInfo.charStr, so it changes if charInfo is replaced.
        /// </summary>
        public char character
        {
            get { return charInfo.charStr; }
        }

        internal char generateCharacter { get; set; }

        internal bool isClockwise90 { get; set; }

        /// <summary>
        /// 字符类型
        /// </summary>
        /// <value>The type of the char.</value>
        public CharType charType
        {
            get { return charInfo.charType; }
        }

        /// <summary>
        /// 额外信息
        /// </summary>
        /// <value>The extend string.</value>
        public string extendStr
        {
            get { return charInfo.extendStr; }
        }

        /// <summary>
        /// Also the target scale: UIText rescales glyphData vertices whenever glyphData.scaleFactor
        /// differs from this size.
        /// </summary>
        public float size
        {
            get { return charInfo.richInfo.size; }
        }

        public float characterSpacing
        {
            get { return charInfo.richInfo.characterSpacing; }
        }

        [Obsolete("Please use textFilling.color replace.")]
        public Color32 color
        {
            get { return charInfo.richInfo.color; }
            set { charInfo.richInfo.color = value; }
        }

        public Filling textFilling
        {
            get { return charInfo.richInfo.textFilling; }
            set { charInfo.richInfo.textFilling = value; }
        }

        public Filling outlineFilling
        {
            get { return charInfo.richInfo.outlineFilling; }
            set { charInfo.richInfo.outlineFilling = value; }
        }

        public Color32 backgroundColor
        {
            get { return charInfo.richInfo.backgroundColor; }
            set { charInfo.richInfo.backgroundColor = value; }
        }

        public string fontFamilyName
        {
            get { return charInfo.richInfo.fontFamilyName; }
            set { charInfo.richInfo.fontFamilyName = value; }
        }

        public float depth
        {
            get
            {
                // Glyph types other than None, Normal and Type3 always use the stored depth,
                // whatever the size.
                if (charInfo.richInfo.wordArtGlyphType != WordArtGlyphType.None &&
                    charInfo.richInfo.wordArtGlyphType != WordArtGlyphType.Normal
                    && this.charInfo.richInfo.wordArtGlyphType != WordArtGlyphType.Type3)
                {
                    return charInfo.richInfo.depth;
                }

                // For None, Normal and Type3, a font size under 20 forces a thin depth: size 12
                // gives 0.01, while size 24 gives richInfo.depth.
                if (charInfo.richInfo.size < 20)
                {
                    return 0.01f;
                }

                return charInfo.richInfo.depth;
            }
            // The setter always writes richInfo.depth, even when the getter would report 0.01
            // instead.
            set { charInfo.richInfo.depth = value; }
        }

        [Obsolete("Please use outlineFilling.color replace.")]
        public Color32 outlineColor
        {
            get { return outlineFilling.color; }
        }

        [Obsolete("Please use outlineFilling.expand replace.")]
        public float outlineWidth
        {
            get { return charInfo.richInfo.outlineFilling.expand; }
        }

        [Obsolete("Don't use this.")]
        public bool hasOutline
        {
            // Always true, regardless of outline width.
            get { return true; }
        }

        public WordArtType wordArtType
        {
            get { return charInfo.richInfo.wordArtType; }
            set { charInfo.richInfo.wordArtType = value; }
        }

        public WordArtGlyphType wordArtGlyphType
        {
            get { return charInfo.richInfo.wordArtGlyphType; }
            set { charInfo.richInfo.wordArtGlyphType = value; }
        }

        public bool isUnderline
        {
            get { return charInfo.richInfo.isUnderline; }
        }

        public Color32 underLineColor
        {
            get { return charInfo.richInfo.underLineColor; }
            set { charInfo.richInfo.underLineColor = value; }
        }

        public bool isStrike
        {
            get { return charInfo.richInfo.isStrike; }
        }

        public bool isBold
        {
            get { return charInfo.richInfo.isBold; }
        }

        public bool isItalic
        {
            get { return charInfo.richInfo.isItalic; }
        }

        public bool isShadow
        {
            get { return charInfo.richInfo.isShadow; }
        }

        [Obsolete("Please use supSubOffsetPercent replace.", false)]
        public bool isSup
        {
            get { return charInfo.richInfo.isSup; }
        }

        [Obsolete("Please use supSubOffsetPercent replace.", false)]
        public float supOffsetPercent
        {
            get { return charInfo.richInfo.supOffsetPercent; }
        }

        [Obsolete("Please use supSubOffsetPercent replace.", false)]
        public bool isSub
        {
            get { return charInfo.richInfo.isSub; }
        }

        [Obsolete("Please use supSubOffsetPercent replace.", false)]
        public float subOffsetPercent
        {
            get { return charInfo.richInfo.subOffsetPercent; }
        }

        public float supSubOffsetPercent
        {
            get { return charInfo.richInfo.supSubOffsetPercent; }
        }

        internal bool hasSupSub
        {
            // Any nonzero percent, positive or negative, counts as having a sup/sub offset;
            // exactly 0 means none.
            get { return supSubOffsetPercent != 0; }
        }

        public CharHyperlinkInfo hyperlinkInfo
        {
            get { return charInfo.hyperlinkInfo; }
            set { charInfo.hyperlinkInfo = value; }
        }

        public bool hasHyperlink
        {
            get { return hyperlinkInfo.hasHyperlink; }
        }

        /// <summary>
        /// Vertex counts keyed by rich-text tag type; Clone copies the entries into the new
        /// instance's own dictionary.
        /// </summary>
        public Dictionary<RichTextTagType, int> richEffectVerticeCount = new Dictionary<RichTextTagType, int>();

        public object Clone()
        {
            var w = new WordInfo();
            // The copy takes a cloned CharInfo rather than this one's reference, and stays without
            // one when charInfo is null.
            if (this.charInfo != null)
            {
                w.charInfo = this.charInfo.Clone() as CharInfo;
            }

            // These setters write into the copy's charInfo.richInfo, so they must run after
            // charInfo is assigned above.
            w.backgroundColor = this.backgroundColor;
            w.color = w.color;
            w.fontFamilyName = this.fontFamilyName;
            w.index = this.index;
            w.lineIndex = this.lineIndex;
            w.meshOffset = this.meshOffset;
            w.padding = this.padding;
            w.positionX = this.positionX;
            w.positionY = this.positionY;
            w.rectFont = this.rectFont;
            
            // Entries are added key by key, so the copy owns a separate dictionary rather than
            // sharing this one.
            if (this.richEffectVerticeCount.Count > 0)
            {
                foreach (var key in this.richEffectVerticeCount.Keys)
                {
                    w.richEffectVerticeCount.Add(key,this.richEffectVerticeCount[key]);
                }
            }
            w.scaleFactor = this.scaleFactor;
            w.spaceAdd = this.spaceAdd;
            w.spacePercent = this.spacePercent;
            w.verticalTextMeshOffsetY = this.verticalTextMeshOffsetY;
            w.width = this.width;
            w.wordLineHeight = this.wordLineHeight;
            
            // glyphData, height, baseScale, textMeshOffsetX, generateCharacter, isClockwise90 and
            // transform are not assigned above, so they keep their default values in the copy.
            return w;
        }
    }
}
