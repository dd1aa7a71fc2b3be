using System.Collections.Generic;
using UnityEngine;

namespace PriviZo.FlyingText3D
{
    /// <summary>
    /// 排版属性：输入为文本、样式和文本框，Conversion 之后带有行和字符的位置
    /// </summary>
    public struct Attribute
    {
        public string text;
        public RichInfo richInfo;
        public ParagraphExtend paragraphExtend;
        public List<Paragraph> paragraphInfo;
        public TextDirection textDirection;
        public VerticalAlign verticalAlign;
        public TextAdaption textAdaption;
        public float textWidth;
        public float textHeight;
        public Padding padding;
        public Vector2 minSize;
        public bool isAutoAdjustBorder;
        public bool isInfinityLineWidth;
        public float maxWidth;
        public int columnCount;
        public float columnInterval;
        //曲线细分数
        public int resolution;

        public List<LineInfo> lineInfos;
        public List<int> columnLines;
        public float realWidth;
        public float realHeight;
        public float maxWordWidth;
        public float maxWordHeight;

        public float GetTextBoxWidth()
        {
            return textWidth - padding.Horizontal;
        }

        public float GetTextBoxHeight()
        {
            return textHeight - padding.Vertical;
        }
    }
}
