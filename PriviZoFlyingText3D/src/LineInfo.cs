using System.Collections.Generic;

namespace PriviZo.FlyingText3D
{
    /// <summary>
    /// 一行文字的排版结果
    /// </summary>
    public class LineInfo
    {
        public int index;
        public int columnIndex;
        public List<WordInfo> wordInfos = new List<WordInfo>();
        //本行字符宽度之和（含字间距）
        public float width;
        //行高（含行距）
        public float height;
        public Justify justify;
        //行可用宽度
        public float lineMaxWidth;
        public float lineLeftEmpty;
        public float lineRightEmpty;
        public float overflowLength;
        public float paddingLeft;
        public float paddingTop;
        public float paddingBottom;
        public float wordSpacing;
        public int lineEndCantGenerateWordIndex = int.MaxValue;
        public WordInfo maxLineHeightChar;
        //行尾的换行符
        public WordInfo warpChar;
        public float positionX;
        public float positionY;
        public float currentLineMin;
    }
}
