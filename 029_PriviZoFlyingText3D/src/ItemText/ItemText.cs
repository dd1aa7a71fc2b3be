using PriviZo.DataProvider.BaseData;
using UnityEngine;

namespace PriviZo.FlyingText3D.ItemText
{
    /// <summary>
    /// 幻灯片上的3D文字元素
    /// </summary>
    public class ItemText : BaseInstance
    {
        public ItemText(ItemDataText data)
        {
            Data = data;
        }

        public ItemDataText itemDataText
        {
            get { return Data as ItemDataText; }
        }

        public string Text
        {
            get { return itemDataText.Text; }
        }

        public override void Create(GameObject parent)
        {
            Root = new GameObject("ItemText");
            base.Create(parent);
            Root.transform.localPosition = Data.LocalPosition;
            Root.transform.localRotation = Quaternion.Euler(Data.LocalRotation);
            Root.transform.localScale = Data.LocalScale;
            UpdateText(true);
        }

        /// <summary>
        /// 按数据重新生成文字网格；fitToContent 时文本框按内容定宽，不折行
        /// </summary>
        public void UpdateText(bool fitToContent)
        {
            var textInfo = itemDataText.ToTextInfo();
            textInfo.isInfinityLineWidth = fitToContent;
            FlyingText.GetObject(Root, null, textInfo);
            itemDataText.ParagraphInfo = textInfo.paragraphInfo;
            itemDataText.Width = textInfo.textWidth;
            itemDataText.Height = textInfo.textHeight;
        }
    }
}
