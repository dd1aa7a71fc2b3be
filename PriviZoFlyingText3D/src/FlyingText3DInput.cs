using System.Collections.Generic;
using PriviZo.Hyperlink;
using UnityEngine;
using UnityEngine.Events;

namespace PriviZo.FlyingText3D
{
    /// <summary>
    /// 3D文字的输入框：选区为全文字符序号 selectionAnchorPosition 到 selectionFocusPosition；
    /// 失去输入时组件停用
    /// </summary>
    public class FlyingText3DInput : MonoBehaviour
    {
        public class EndEditEvent : UnityEvent<string> { }

        public class ValueChangeEvent : UnityEvent<Transform, string> { }

        public class CaretPositionChangeEvent : UnityEvent<int> { }

        public class SelectChangeEvent : UnityEvent<int, int> { }

        public EndEditEvent onEndEdit = new EndEditEvent();
        public ValueChangeEvent onValueChange = new ValueChangeEvent();
        public UnityEvent onEnterEdit = new UnityEvent();
        public CaretPositionChangeEvent onCaretPositionChange = new CaretPositionChangeEvent();
        public SelectChangeEvent onSelectChange = new SelectChangeEvent();

        //编辑的文字元素（没有时只改输入框自己的段落）
        public ItemText.ItemText itemText;
        private TextDirection _textDirection;

        //排版方向，设置时同时改编辑的文字元素
        public TextDirection textDirection
        {
            get { return itemText != null ? itemText.TextDirection : _textDirection; }
            set
            {
                _textDirection = value;
                if (itemText != null)
                {
                    itemText.TextDirection = value;
                }
            }
        }

        //编辑时有焦点，结束编辑时失去焦点
        public bool IsFocus { get; private set; }

        //为 false 时输入不改变文字颜色
        public static bool NeedChangeColor = true;
        public static Color32 caretColor = Text3DSetting.FontColor;

        public List<Paragraph> ParagraphInfo = new List<Paragraph>();
        public int selectionAnchorPosition;
        public int selectionFocusPosition;

        public bool hasSelection
        {
            get { return selectionAnchorPosition != selectionFocusPosition; }
        }

        public bool CanHyperlink
        {
            get { return hasSelection; }
        }

        public bool HasHyperlink
        {
            get { return HyperlinkData != null; }
        }

        /// <summary>
        /// 选区里第一个带超链接字符的超链接
        /// </summary>
        public IHyperlinkData HyperlinkData
        {
            get
            {
                foreach (var charInfo in SelectedChars())
                {
                    if (charInfo.hasHyperlink)
                    {
                        return charInfo.hyperlinkInfo.hyperlinkData;
                    }
                }
                return null;
            }
        }

        public void SetHyperlinkData(IHyperlinkData hyperlinkData, string hyperlinkName)
        {
            hyperlinkData.HyperlinkName = hyperlinkName;
            foreach (var charInfo in SelectedChars())
            {
                charInfo.hyperlinkInfo = new CharHyperlinkInfo { hyperlinkData = hyperlinkData };
            }
        }

        /// <summary>
        /// 光标处（选区终点前）带超链接的字符，没有时为 null
        /// </summary>
        public CharInfo GetChooseHyperlinkCharInfo()
        {
            var chars = ParagraphHelper.GetRangeCharInfos(ParagraphInfo, 0, selectionFocusPosition);
            if (chars.Count > 0 && chars[chars.Count - 1].hasHyperlink)
            {
                return chars[chars.Count - 1];
            }
            return null;
        }

        public void DeactivateInputField()
        {
            selectionAnchorPosition = selectionFocusPosition;
            bool wasFocus = IsFocus;
            IsFocus = false;
            enabled = false;
            if (wasFocus)
            {
                onEndEdit.Invoke(text);
            }
        }

        public string text
        {
            get { return ParagraphHelper.GetText(ParagraphInfo); }
        }

        //排版结果所在的文字物体
        public TextObjectInfo textInfo
        {
            get { return GetComponentInChildren<TextObjectInfo>(); }
        }

        /// <summary>
        /// 光标处（选区终点）的字符排版信息，光标在末尾时为最后一个字符
        /// </summary>
        public WordInfo CaretWordInfo
        {
            get
            {
                var info = textInfo;
                WordInfo last = null;
                int index = 0;
                if (info != null)
                {
                    foreach (var lineInfo in info.lineInfos)
                    {
                        foreach (var wordInfo in lineInfo.wordInfos)
                        {
                            if (index++ == selectionFocusPosition)
                            {
                                return wordInfo;
                            }
                            last = wordInfo;
                        }
                    }
                }
                return last;
            }
        }

        public void ActivateInputField()
        {
            enabled = true;
            if (!IsFocus)
            {
                //开始编辑时光标在文字末尾
                SetSelection(text.Length, text.Length);
                IsFocus = true;
                onEnterEdit.Invoke();
            }
        }

        public void SelectAll()
        {
            SetSelection(0, text.Length);
        }

        //光标移到开头，shift 为 true 时保留选区起点
        public void MoveTextStart(bool shift)
        {
            SetSelection(shift ? selectionAnchorPosition : 0, 0);
        }

        //左右方向键移动光标，按住 shift 时保留选区起点（选中字符）
        private void Update()
        {
            int step = Input.GetKeyDown(KeyCode.LeftArrow) ? -1 : (Input.GetKeyDown(KeyCode.RightArrow) ? 1 : 0);
            if (IsFocus && step != 0)
            {
                bool shift = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);
                int focus = Mathf.Clamp(selectionFocusPosition + step, 0, text.Length);
                SetSelection(shift ? selectionAnchorPosition : focus, focus);
                GenerateHightlight();
            }
        }

        //文字被外部改过后，把选区限制在文字长度内
        public void RefreshTextString()
        {
            int length = text.Length;
            SetSelection(Mathf.Min(selectionAnchorPosition, length), Mathf.Min(selectionFocusPosition, length));
        }

        /// <summary>
        /// 在光标处输入文字（先删去选区），样式沿用光标前的字符
        /// </summary>
        public void Append(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return;
            }
            var style = ParagraphHelper.GetCaretCharInfo(ParagraphInfo, Mathf.Min(selectionAnchorPosition, selectionFocusPosition));
            var infos = new List<CharInfo>();
            foreach (char c in input)
            {
                var charInfo = new CharInfo { charStr = c };
                if (style != null)
                {
                    charInfo.richInfo = (RichInfo)style.richInfo.Clone();
                }
                infos.Add(charInfo);
            }
            Append(infos);
        }

        public void Append(List<CharInfo> infos)
        {
            var chars = DeleteSelection();
            int caret = Mathf.Min(selectionFocusPosition, chars.Count);
            chars.InsertRange(caret, infos);
            SetChars(chars);
            SetSelection(caret + infos.Count, caret + infos.Count);
            SendOnValueChangedAndUpdateLabel();
        }

        //退格：有选区时删去选区，否则删去光标前的字符
        public void DoBackspaceDelete()
        {
            if (hasSelection)
            {
                DeleteAndSendValueChange();
                return;
            }
            var chars = ParagraphHelper.GetRangeCharInfos(ParagraphInfo, 0, int.MaxValue);
            int caret = Mathf.Min(selectionFocusPosition, chars.Count);
            if (caret > 0)
            {
                chars.RemoveAt(caret - 1);
                SetChars(chars);
                SetSelection(caret - 1, caret - 1);
                SendOnValueChangedAndUpdateLabel();
            }
        }

        public void DeleteAndSendValueChange()
        {
            if (hasSelection)
            {
                SetChars(DeleteSelection());
                SendOnValueChangedAndUpdateLabel();
            }
        }

        public void SendOnValueChangedAndUpdateLabel()
        {
            var info = textInfo;
            onValueChange.Invoke(info == null ? transform : info.transform, text);
            GenerateHightlight();
        }

        /// <summary>
        /// 选区的高亮：子物体 "Hightlight" 上每个选中字符一个矩形
        /// </summary>
        public void GenerateHightlight()
        {
            var info = textInfo;
            Transform highlight = info == null ? null : info.transform.Find("Hightlight");
            if (info == null || !hasSelection)
            {
                if (highlight != null)
                {
                    highlight.gameObject.SetActive(false);
                }
                return;
            }
            if (highlight == null)
            {
                highlight = new GameObject("Hightlight").transform;
                highlight.SetParent(info.transform, false);
                highlight.gameObject.AddComponent<MeshFilter>();
                highlight.gameObject.AddComponent<MeshRenderer>();
            }
            highlight.gameObject.SetActive(true);
            int start = Mathf.Min(selectionAnchorPosition, selectionFocusPosition);
            int end = Mathf.Max(selectionAnchorPosition, selectionFocusPosition);
            var vertices = new List<Vector3>();
            var triangles = new List<int>();
            int index = 0;
            foreach (var lineInfo in info.lineInfos)
            {
                foreach (var wordInfo in lineInfo.wordInfos)
                {
                    if (index >= start && index < end)
                    {
                        Vector3 min = info.addPos + new Vector3(wordInfo.positionX + wordInfo.meshOffset.x, wordInfo.positionY + wordInfo.meshOffset.y, -Text3DSetting.HightlightZOffset);
                        int n = vertices.Count;
                        vertices.Add(min);
                        vertices.Add(min + new Vector3(0, wordInfo.height, 0));
                        vertices.Add(min + new Vector3(wordInfo.width, wordInfo.height, 0));
                        vertices.Add(min + new Vector3(wordInfo.width, 0, 0));
                        triangles.AddRange(new[] { n, n + 1, n + 2, n, n + 2, n + 3 });
                    }
                    index++;
                }
            }
            var mesh = new Mesh { name = "Hightlight" };
            mesh.vertices = vertices.ToArray();
            mesh.triangles = triangles.ToArray();
            highlight.GetComponent<MeshFilter>().mesh = mesh;
        }

        private void SetSelection(int anchor, int focus)
        {
            bool caretMoved = focus != selectionFocusPosition;
            bool selectChanged = anchor != selectionAnchorPosition || caretMoved;
            selectionAnchorPosition = anchor;
            selectionFocusPosition = focus;
            if (caretMoved)
            {
                onCaretPositionChange.Invoke(focus);
            }
            if (selectChanged)
            {
                onSelectChange.Invoke(anchor, focus);
            }
        }

        //全部字符去掉选区后的列表，光标移到选区起点
        private List<CharInfo> DeleteSelection()
        {
            var chars = ParagraphHelper.GetRangeCharInfos(ParagraphInfo, 0, int.MaxValue);
            if (hasSelection)
            {
                int start = Mathf.Min(selectionAnchorPosition, selectionFocusPosition);
                int end = Mathf.Min(Mathf.Max(selectionAnchorPosition, selectionFocusPosition), chars.Count);
                chars.RemoveRange(start, Mathf.Max(0, end - start));
                SetSelection(start, start);
            }
            return chars;
        }

        //按换行符重新分段，段落格式按段落序号沿用
        private void SetChars(List<CharInfo> chars)
        {
            var extends = ParagraphInfo.ConvertAll(p => p.paragraphExtend);
            var split = ParagraphHelper.SplitParagraph(chars);
            ParagraphInfo.Clear();
            for (int i = 0; i < split.Count; i++)
            {
                var paragraph = new Paragraph { index = i };
                if (i < extends.Count)
                {
                    paragraph.paragraphExtend = extends[i];
                }
                else if (extends.Count > 0)
                {
                    paragraph.paragraphExtend = (ParagraphExtend)extends[extends.Count - 1].Clone();
                }
                paragraph.charInfos.AddRange(split[i]);
                ParagraphInfo.Add(paragraph);
            }
        }

        private List<CharInfo> SelectedChars()
        {
            return ParagraphHelper.GetRangeCharInfos(ParagraphInfo, selectionAnchorPosition, selectionFocusPosition);
        }
    }
}
