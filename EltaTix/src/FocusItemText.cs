namespace EltaTix
{
    using System.Collections.Generic;
    using Autofac;
    using EltaTix.UndoRedoOperations;
    using GalroRo;
    using PriviZo.Clipboard;
    using PriviZo.DataProvider.BaseData;
    using PriviZo.FlyingText3D;
    using PriviZo.FlyingText3D.ItemText;
    using PriviZo.UndoRedo;
    using SylaTec;

    /// <summary>
    /// Focus handling of a text item. While its input has focus, copy, cut, paste, delete and
    /// select-all act on the edited characters; otherwise they act on the selected items.
    /// </summary>
    public class FocusItemText : FocusItem
    {
        public override void OnCopy()
        {
            if (Text3DInputUtility.Instance.isFocus)
            {
                CopyEditText();
            }
            else
            {
                base.OnCopy();
            }
        }

        public override void OnCut()
        {
            if (Text3DInputUtility.Instance.isFocus)
            {
                CopyEditText();
                Text3DInputUtility.Instance.input.DeleteAndSendValueChange();
            }
            else
            {
                base.OnCut();
            }
        }

        /// <summary>
        /// A copied text item goes in at the caret of the edited text; anything else takes the
        /// clipboard's own paste.
        /// </summary>
        public override void OnPaste()
        {
            List<object> clipboardContent = ClipboardManager.Instance.GetClipboardContent();
            if (Text3DInputUtility.Instance.isFocus && clipboardContent != null && clipboardContent.Count == 1
                && clipboardContent[0] is ItemDataText)
            {
                UndoRedoItemTextModify record = OnStartRecord(DependencyInjection.Container.Resolve<TextSelection>().CollectEditItemText());
                List<Paragraph> paragraphs = ParagraphHelper.CloneListParagraph((clipboardContent[0] as ItemDataText).ParagraphInfo);
                Text3DInputUtility.Instance.input.Append(ParagraphHelper.GetRangeCharInfos(paragraphs, 0, int.MaxValue));
                OnEndRecord(record);
            }
            else
            {
                base.OnPaste();
            }
        }

        // While text is edited, delete keys belong to the input.
        protected override void OnDelete()
        {
            if (!Text3DInputUtility.Instance.isFocus)
            {
                base.OnDelete();
            }
        }

        protected override void OnSelectAll()
        {
            if (Text3DInputUtility.Instance.isFocus)
            {
                Text3DInputUtility.Instance.input.SelectAll();
            }
            else
            {
                base.OnSelectAll();
            }
        }

        /// <summary>
        /// Resets the rich effects of the edited characters under one undo record.
        /// </summary>
        protected virtual void ClearStyle()
        {
            Dictionary<BaseInstance, List<ItemText>> itemTexts = DependencyInjection.Container.Resolve<TextSelection>().CollectEditItemText();
            UndoRedoItemTextModify record = OnStartRecord(itemTexts);
            foreach (List<CharInfo> charInfos in EditItemTextExtension.CollectEditChars(itemTexts))
            {
                ResetAllRichEffect(charInfos);
            }
            OnEndRecord(RichTextTagType.Unknown, itemTexts, record);
            Text3DUtility.onClearTextStyle?.Invoke();
        }

        public void CopyForContextMenu()
        {
            OnCopy();
        }

        public void CutForContextMenu()
        {
            OnCut();
        }

        public void PasteForContextMenu()
        {
            OnPaste();
        }

        /// <summary>
        /// Puts the selected characters of the edited text on the clipboard as a text item.
        /// </summary>
        protected void CopyEditText()
        {
            FlyingText3DInput input = Text3DInputUtility.Instance.input;
            if (input == null || !input.hasSelection)
            {
                return;
            }
            ItemDataText data = new ItemDataText();
            List<CharInfo> chars = input.ParagraphInfo.GetRangeCharInfos(input.selectionAnchorPosition, input.selectionFocusPosition)
                .ConvertAll(c => (CharInfo)c.Clone());
            foreach (List<CharInfo> paragraphChars in ParagraphHelper.SplitParagraph(chars))
            {
                Paragraph paragraph = new Paragraph { index = data.ParagraphInfo.Count };
                paragraph.InsertCharInfo(paragraphChars, 0);
                data.ParagraphInfo.Add(paragraph);
            }
            data.Text = ParagraphHelper.GetText(data.ParagraphInfo);
            ClipboardCopy.Instance.CopyItems(new List<BaseInstance> { new ItemText(data) });
        }

        protected static void ResetAllRichEffect(List<CharInfo> charInfos)
        {
            if (charInfos != null)
            {
                for (int i = 0; i < charInfos.Count; i++)
                {
                    charInfos[i].ResetRichInfo();
                }
            }
        }

        protected UndoRedoItemTextModify OnStartRecord(Dictionary<BaseInstance, List<ItemText>> editItemTexts)
        {
            UndoRedoItemTextModify record = new UndoRedoItemTextModify();
            record.StartRecord(editItemTexts);
            return record;
        }

        protected void OnEndRecord(UndoRedoItemTextModify record)
        {
            record.EndRecord();
            if (record.IsVaild())
            {
                UndoRedoManager.Instance.AddOperation(record);
                if (FileManager.Instance.CurrentFile != null)
                {
                    SnapshotHelper.SnapshotPage(FileManager.Instance.CurrentFile.CurrentPage);
                }
            }
        }

        /// <summary>
        /// Lays the changed texts out again, then closes the record as above.
        /// </summary>
        protected void OnEndRecord(RichTextTagType tagType, Dictionary<BaseInstance, List<ItemText>> editItemTexts, UndoRedoItemTextModify record)
        {
            Text3DUtility.SetFormTagChange(tagType, editItemTexts);
            DependencyInjection.Container.Resolve<TextSelection>().UpdateItemTextConainterAndAutoAdjustBorder(editItemTexts);
            OnEndRecord(record);
        }
    }
}
