using System.Collections.Generic;
using PriviZo.DataProvider.BaseData;
using UnityEngine;

namespace PriviZo.FlyingText3D.ItemText
{
    /// <summary>
    /// 3D文字元素的保存数据；Width、Height 为文本框尺寸
    /// </summary>
    public class ItemDataText : BaseData
    {
        public string Text { get; set; }
        public RichInfo RichInfo { get; set; }
        public ParagraphExtend ParagraphExtend { get; set; }
        //为空时按 Text 重新分段
        public List<Paragraph> ParagraphInfo { get; set; }
        public TextDirection TextDirection { get; set; }
        public VerticalAlign VerticalAlign { get; set; }
        public TextAdaption TextAdaption { get; set; }
        public Padding Padding { get; set; }
        public float MaxWidth { get; set; }
        public Vector2 MinSize { get; set; }
        public bool IsAutoAdjustBorder { get; set; }
        public ItemTextBackImageType BackgroundImageType { get; set; }
        public TextBackImageData BackImageData { get; set; }
        //文字背景：效果、底色、粒子量
        public EffectBackTypeEnum effectBackTypeEnum { get; set; }
        public Color32 BackColor { get; set; }
        public float particleValue { get; set; }
        //导入时的内边距（padding 为当前的）
        public Padding defaultPadding { get; set; } = new Padding();
        public bool IsInfinityLineWidth { get; set; }
        public int ColumnCount { get; set; } = 1;
        public float ColumnInterval { get; set; }
        //背景铺满文本框
        public bool FillFull { get; set; }

        public Padding padding
        {
            get { return Padding; }
            set { Padding = value; }
        }

        public ItemDataText()
        {
            CopyFrom(TextInfo.DefaultTextInfo());
        }

        public void CopyFrom(TextInfo textInfo)
        {
            Text = textInfo.text;
            RichInfo = textInfo.richInfo;
            ParagraphExtend = textInfo.paragraphExtend;
            ParagraphInfo = textInfo.paragraphInfo ?? new List<Paragraph>();
            TextDirection = textInfo.textDirection;
            VerticalAlign = textInfo.verticalAlign;
            TextAdaption = textInfo.textAdaption;
            Padding = textInfo.padding;
            MinSize = textInfo.minSize;
            IsAutoAdjustBorder = textInfo.isAutoAdjustBorder;
            BackgroundImageType = textInfo.backgroundImageType;
            BackImageData = textInfo.backImageData;
            Width = textInfo.textWidth;
            Height = textInfo.textHeight;
            MaxWidth = textInfo.maxWidth;
            IsInfinityLineWidth = textInfo.isInfinityLineWidth;
            ColumnCount = textInfo.columnCount;
            ColumnInterval = textInfo.columnInterval;
        }

        public TextInfo ToTextInfo()
        {
            var textInfo = TextInfo.DefaultTextInfo();
            textInfo.text = Text ?? "";
            textInfo.richInfo = RichInfo ?? textInfo.richInfo;
            textInfo.paragraphExtend = ParagraphExtend ?? textInfo.paragraphExtend;
            textInfo.paragraphInfo = ParagraphInfo != null && ParagraphInfo.Count > 0 ? ParagraphInfo : null;
            textInfo.textDirection = TextDirection;
            textInfo.verticalAlign = VerticalAlign;
            textInfo.textAdaption = TextAdaption;
            textInfo.padding = Padding ?? textInfo.padding;
            textInfo.minSize = MinSize;
            textInfo.maxWidth = MaxWidth;
            textInfo.isAutoAdjustBorder = IsAutoAdjustBorder;
            textInfo.backgroundImageType = BackgroundImageType;
            textInfo.backImageData = BackImageData ?? textInfo.backImageData;
            textInfo.textWidth = Width;
            textInfo.textHeight = Height;
            textInfo.isInfinityLineWidth = IsInfinityLineWidth;
            textInfo.columnCount = ColumnCount;
            textInfo.columnInterval = ColumnInterval;
            return textInfo;
        }
    }
}
