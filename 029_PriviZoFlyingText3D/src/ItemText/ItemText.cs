using System;
using PriviZo.DataProvider.BaseData;
using UnityEngine;

namespace PriviZo.FlyingText3D.ItemText
{
    /// <summary>
    /// 幻灯片上的3D文字元素
    /// </summary>
    public class ItemText : BaseInstance
    {
        //文字生成后、重新生成后（如背景在此时跟随文字）
        public static event Action<ItemText> onEndCreate;
        public static event Action<ItemText> onEndUpdate;

        public ItemText(ItemDataText data)
        {
            Data = data;
        }

        public ItemText() : this(new ItemDataText())
        {
        }

        //文字模型所在的节点
        public Transform TransModel { get; set; }

        public System.Collections.Generic.List<Paragraph> ParagraphInfo
        {
            get { return itemDataText.ParagraphInfo; }
        }

        public void SetTextInfo(TextInfo textInfo)
        {
            itemDataText.CopyFrom(textInfo);
        }

        public ItemDataText itemDataText
        {
            get { return Data as ItemDataText; }
        }

        public string Text
        {
            get { return itemDataText.Text; }
        }

        public float Width
        {
            get { return Data.Width; }
            set { Data.Width = value; }
        }

        public float Height
        {
            get { return Data.Height; }
            set { Data.Height = value; }
        }

        public float HorizontalPaddingWidth
        {
            get { return itemDataText.Padding.Horizontal; }
            set { itemDataText.Padding.Horizontal = value; }
        }

        public float VerticalPaddingWidth
        {
            get { return itemDataText.Padding.Vertical; }
            set { itemDataText.Padding.Vertical = value; }
        }

        public Vector2 MinSize
        {
            get { return itemDataText.MinSize; }
            set { itemDataText.MinSize = value; }
        }

        public float Depth
        {
            get { return itemDataText.RichInfo.depth; }
        }

        public ItemTextBackImageType BackgroundImageType
        {
            get { return itemDataText.BackgroundImageType; }
        }

        public TextBackImageData BackImageData
        {
            get { return itemDataText.BackImageData; }
        }

        public override void Create(GameObject parent)
        {
            Root = new GameObject("ItemText");
            base.Create(parent);
            Root.transform.localPosition = Data.LocalPosition;
            Root.transform.localRotation = Quaternion.Euler(Data.LocalRotation);
            Root.transform.localScale = Data.LocalScale;
            Generate(false);
            if (onEndCreate != null)
            {
                onEndCreate(this);
            }
        }

        /// <summary>
        /// 按数据重新生成文字网格；fitToContent 时文本框按内容定宽，不折行
        /// </summary>
        public void UpdateText(bool fitToContent)
        {
            Generate(fitToContent);
            if (onEndUpdate != null)
            {
                onEndUpdate(this);
            }
        }

        private void Generate(bool fitToContent)
        {
            var textInfo = itemDataText.ToTextInfo();
            textInfo.isInfinityLineWidth = fitToContent;
            FlyingText.GetObject(Root, null, textInfo);
            itemDataText.ParagraphInfo = textInfo.paragraphInfo;
            Width = textInfo.textWidth;
            Height = textInfo.textHeight;
        }
    }
}
