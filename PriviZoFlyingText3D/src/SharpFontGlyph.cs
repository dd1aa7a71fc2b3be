using System.Collections.Generic;
using UnityEngine;

namespace PriviZo.FlyingText3D
{
    /// <summary>
    /// 一个字符的字形：字体单位下的轮廓、正面三角形和度量
    /// </summary>
    public class SharpFontGlyph
    {
        public char character;
        //生成时的曲线细分数
        public int resolution;
        public bool haveEdge;
        public float outlineWidth;
        public WordArtGlyphType wordArtGlyphType;
        //字体单位
        public float advanceX;
        //正面顶点（字体单位，基线为 y=0）
        public Vector2[] vertices = new Vector2[0];
        //正面三角形
        public int[] triangles = new int[0];
        //每个轮廓在 vertices 中的起点与点数
        public List<int[]> contours = new List<int[]>();

        public int verticeCount
        {
            get { return vertices.Length; }
        }
    }
}
