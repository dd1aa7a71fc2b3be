using System.Collections.Generic;

namespace PriviZo.FlyingText3D
{
    /// <summary>
    /// 段落：一个换行符结束的字符序列
    /// </summary>
    public class Paragraph
    {
        public int index;
        public ParagraphExtend paragraphExtend = new ParagraphExtend();
        public TextNumberInfo textNumberInfo = new TextNumberInfo();
        public List<CharInfo> charInfos = new List<CharInfo>();

        public Justify justify
        {
            get { return paragraphExtend.justify; }
            set { paragraphExtend.justify = value; }
        }

        public float lineSpacing
        {
            get { return paragraphExtend.lineSpacing; }
            set { paragraphExtend.lineSpacing = value; }
        }

        public void InsertCharInfo(List<CharInfo> infos, int position)
        {
            charInfos.InsertRange(position, infos);
        }
    }
}
