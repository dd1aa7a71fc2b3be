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

        //在全文里的首尾字符序号（导入时记下）、动画编号
        public int startIndex;
        public int endIndex;
        public string animationId;
        //中文首尾字符的禁则
        public bool isCtrlCHSHeadAndTail;

        public int charCount
        {
            get { return charInfos.Count; }
        }

        public float paddingLeft
        {
            get { return paragraphExtend.paddingLeft; }
            set { paragraphExtend.paddingLeft = value; }
        }

        public float beforeParagraphLineSpacing
        {
            get { return paragraphExtend.beforeParagraphLineSpacing; }
            set { paragraphExtend.beforeParagraphLineSpacing = value; }
        }

        public float afterParagraphLineSpacing
        {
            get { return paragraphExtend.afterParagraphLineSpacing; }
            set { paragraphExtend.afterParagraphLineSpacing = value; }
        }

        public void InsertCharInfo(CharInfo info, int position)
        {
            charInfos.Insert(position, info);
        }
    }
}
