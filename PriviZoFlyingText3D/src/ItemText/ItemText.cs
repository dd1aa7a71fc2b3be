using System;
using PriviZo.DataProvider.BaseData;
using PriviZo.Hyperlink;
using UnityEngine;

namespace PriviZo.FlyingText3D.ItemText
{
    /// <summary>
    /// 幻灯片上的3D文字元素
    /// </summary>
    public class ItemText : BaseInstance, IHyperlinkInstance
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

        //文字模型所在的节点：设置过的节点，否则为元素的根节点
        private Transform transModel;

        public Transform TransModel
        {
            get { return transModel != null ? transModel : (Root == null ? null : Root.transform); }
            set { transModel = value; }
        }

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
            set { itemDataText.Text = value; }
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

        public TextAdaption TextAdaption
        {
            get { return itemDataText.TextAdaption; }
        }

        public TextDirection TextDirection
        {
            get { return itemDataText.TextDirection; }
            set { itemDataText.TextDirection = value; }
        }

        public RichInfo RichInfo
        {
            get { return itemDataText.RichInfo; }
        }

        public EffectBackTypeEnum effectBackTypeEnum
        {
            get { return itemDataText.effectBackTypeEnum; }
        }

        //文字背景效果的粒子量（百分比）
        public float particleValue
        {
            get { return itemDataText.particleValue; }
        }

        public Vector3 LocalScale
        {
            get { return Data.LocalScale; }
            set
            {
                Data.LocalScale = value;
                if (Root != null)
                {
                    Root.transform.localScale = value;
                }
            }
        }

        public Vector3 LocalPosition
        {
            get { return Data.LocalPosition; }
            set
            {
                Data.LocalPosition = value;
                if (Root != null)
                {
                    Root.transform.localPosition = value;
                }
            }
        }

        /// <summary>
        /// 用 text 替换数据里的全部文字，段落按新文字重新划分，字体属性保留
        /// </summary>
        public static void ReplaceText(string text, ItemDataText data)
        {
            data.Text = text;
            data.ParagraphInfo = new System.Collections.Generic.List<Paragraph>();
        }

        /// <summary>
        /// 鼠标处的字符（排版里字符的占位矩形含鼠标射线在文字平面上的落点），没有时为 null；
        /// hyperlinkData 为该字符的超链接，字符不带超链接时为 null
        /// </summary>
        public CharInfo GetMousePositionCharHyperlink(out IHyperlinkData hyperlinkData)
        {
            hyperlinkData = null;
            TextObjectInfo info = TransModel == null ? null : TransModel.GetComponent<TextObjectInfo>();
            if (info == null)
            {
                return null;
            }
            TextObjectInfo.MouseWordInfo mouseWord = info.GetMouseWord(info.transform);
            if (mouseWord.wordInfo == null || !mouseWord.isMousePositionWord)
            {
                return null;
            }
            hyperlinkData = mouseWord.wordInfo.hyperlinkInfo.hyperlinkData;
            return mouseWord.wordInfo.charInfo;
        }

        /// <summary>
        /// 超链接被点过：该字符记为已点击，文字重新生成
        /// </summary>
        public void LinkHyperlinkCharEffect(IHyperlinkData data, CharInfo charInfo)
        {
            charInfo.hyperlinkInfo.isClicked = true;
            UpdateText(false);
        }

        /// <summary>
        /// 点击时执行鼠标处字符的超链接
        /// </summary>
        public void HyperlinkInvoke(bool isClick)
        {
            if (isClick)
            {
                IHyperlinkData data;
                CharInfo charInfo = GetMousePositionCharHyperlink(out data);
                if (charInfo != null && data != null)
                {
                    HyperlinkModule.Instance.InvokeHyperlink(data);
                    LinkHyperlinkCharEffect(data, charInfo);
                }
            }
        }

        public override void SyncData()
        {
            base.SyncData();
            SyncPlace();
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
        public void UpdateText(bool fitToContent, bool keepSize)
        {
            float width = Width;
            float height = Height;
            UpdateText(fitToContent);
            if (keepSize)
            {
                Width = width;
                Height = height;
            }
        }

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
            textInfo.isInfinityLineWidth |= fitToContent;
            FlyingText.GetObject(Root, null, textInfo);
            itemDataText.ParagraphInfo = textInfo.paragraphInfo;
            Width = textInfo.textWidth;
            Height = textInfo.textHeight;
        }

        #region IHyperlinkInstance

        //不在编辑时整个文字作超链接对象：超链接放在它的每个字符上（编辑时对象为选中的字符）
        private System.Collections.Generic.List<CharInfo> CharInfos
        {
            get { return ParagraphInfo.GetRangeCharInfos(0, int.MaxValue); }
        }

        public bool CanSetHyperlink
        {
            get { return true; }
        }

        public void SetHyperlinkData(IHyperlinkData hyperlinkData)
        {
            CharInfos.SetHyperlinkData(hyperlinkData);
        }

        //每个字符都带同一个超链接时为它，否则为 null
        public IHyperlinkData GetHyperlinkData()
        {
            var charInfos = CharInfos;
            IHyperlinkData data = charInfos.Count > 0 ? charInfos[0].hyperlinkInfo.hyperlinkData : null;
            return charInfos.TrueForAll(c => c.hyperlinkInfo.hyperlinkData == data) ? data : null;
        }

        public IHyperlinkCopyData GetCopyHyperlinkData()
        {
            return new HyperlinkCopyData(GetHyperlinkData(), Text);
        }

        public void DeleteHyperlink()
        {
            SetHyperlinkData(null);
        }

        #endregion
    }
}
