using System;
using System.Collections.Generic;
using UnityEngine;

namespace PriviZo.FlyingText3D
{
    /// <summary>
    /// 一段3D文字的内容、样式和文本框
    /// </summary>
    public class TextInfo : ICloneable
    {
        //文字背景效果
        public enum EffectBackType
        {
            None
        }

        public string text = "";
        public RichInfo richInfo = new RichInfo();
        public ParagraphExtend paragraphExtend = new ParagraphExtend();
        public List<Paragraph> paragraphInfo;
        public int paragraph;
        public int paragraphCount;
        public TextDirection textDirection = TextDirection.Horizontal;
        public VerticalAlign verticalAlign = VerticalAlign.UpperLeft;
        public TextAdaption textAdaption = TextAdaption.Void;
        public float textWidth = Text3DSetting.TextWidth;
        public float textHeight = Text3DSetting.TextHeight;
        public Padding padding = new Padding
        {
            left = Text3DSetting.PaddingWidth, right = Text3DSetting.PaddingWidth,
            top = Text3DSetting.PaddingHeight, bottom = Text3DSetting.PaddingHeight
        };
        public Vector2 minSize;
        public bool isAutoAdjustBorder = true;
        public bool isInfinityLineWidth;
        //逐字拆成单独的物体（动画按字播放时）
        public bool splitWord;
        //行宽不限时的最大行宽，0 为不限
        public float maxWidth;
        public int columnCount = 1;
        public float columnInterval;
        public int resolution = 5;
        public float realWidth;
        public float realHeight;
        public EffectBackType effectBackTypeEnum;
        public ItemTextBackImageType backgroundImageType;
        public TextBackImageData backImageData = new TextBackImageData();

        public float size
        {
            get { return richInfo.size; }
        }

        public static TextInfo DefaultTextInfo()
        {
            return new TextInfo();
        }

        /// <summary>
        /// 取回生成该文字物体时的文字信息（副本）
        /// </summary>
        public static TextInfo ParseTextInfo(TextObjectInfo info)
        {
            var textInfo = (TextInfo)info.textInfo.Clone();
            textInfo.realWidth = info.realWidth;
            textInfo.realHeight = info.realHeight;
            return textInfo;
        }

        /// <summary>
        /// 元素数据里的文字信息（副本）
        /// </summary>
        public static TextInfo ParseTextInfo(ItemText.ItemDataText data)
        {
            return data.ToTextInfo();
        }

        public static TextInfo ParseTextInfo(ItemText.ItemText itemText)
        {
            return ParseTextInfo(itemText.itemDataText);
        }

        public object Clone()
        {
            var t = (TextInfo)MemberwiseClone();
            t.richInfo = (RichInfo)richInfo.Clone();
            t.paragraphExtend = (ParagraphExtend)paragraphExtend.Clone();
            t.backImageData = (TextBackImageData)backImageData.Clone();
            t.padding = new Padding { left = padding.left, right = padding.right, top = padding.top, bottom = padding.bottom };
            if (paragraphInfo != null)
            {
                t.paragraphInfo = paragraphInfo.ConvertAll(p =>
                {
                    var c = new Paragraph { index = p.index, paragraphExtend = (ParagraphExtend)p.paragraphExtend.Clone() };
                    c.textNumberInfo.NumberType = p.textNumberInfo.NumberType;
                    c.InsertCharInfo(p.charInfos.ConvertAll(x => (CharInfo)x.Clone()), 0);
                    return c;
                });
            }
            return t;
        }
    }
}
