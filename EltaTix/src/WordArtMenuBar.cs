using System.Collections.Generic;
using Autofac;

using SylaTec;
using PriviZo.DataProvider.BaseData;
using PriviZo.FlyingText3D;
using PriviZo.FlyingText3D.ItemText;
using UnityEngine;
using UnityEngine.UI;
using static Autofac.DependencyInjection;

namespace EltaTix
{
    /// <summary>
    /// 艺术字菜单条: opens the word-art panel under its button; a previewed style is shown on the
    /// edited text and taken back on cancel, a chosen one is applied as one undo step.
    /// </summary>
    internal sealed class WordArtMenuBar : MenuBarBase
    {
        private Button _btnWordArt;
        private List<TextPreviewHelper.RecordInfo> _previewRecord;

        protected override void OnInitialise()
        {
            base.OnInitialise();
            _btnWordArt = BindButton("BtnWordArt", OnWordArt);
        }

        protected override void RefreshPanel()
        {
            base.RefreshPanel();
            InteractableAll(Container.Resolve<TextSelection>().CollectEditItemText().Count > 0);
        }

        protected override void InteractableAll(bool interactable)
        {
            base.InteractableAll(interactable);
            Interactable(_btnWordArt, interactable);
        }

        private void OnWordArt()
        {
            Vector3[] corners = new Vector3[4];
            (_btnWordArt.transform as RectTransform).GetWorldCorners(corners);
            Vector2 position = RectTransformUtility.WorldToScreenPoint(CameraManager.UICamera, corners[0]);
            // Measured from the top edge, as the other drop panels of the bar.
            position.y -= Screen.height + 2;
            DlgWordArt dlg = UIManager.Instance.Open<DlgWordArt>();
            dlg.onWordArtChange.RemoveListener(OnWordArtChange);
            dlg.onWordArtChange.AddListener(OnWordArtChange);
            dlg.SetWordArtPanel(position, CurrentTextSetting.WordArtType);
        }

        private void OnWordArtChange(DlgWordArt.State state, WordArtJsonInfo info)
        {
            if (_previewRecord != null)
            {
                TextPreviewHelper.RestorePreviewText(_previewRecord, state != DlgWordArt.State.Set);
                _previewRecord = null;
            }
            if (info == null || state == DlgWordArt.State.Cancel || state == DlgWordArt.State.CancelAndClosePanel)
            {
                return;
            }
            if (state == DlgWordArt.State.Preview)
            {
                _previewRecord = TextPreviewHelper.RecordPreviewText();
            }
            Dictionary<BaseInstance, List<ItemText>> editItemTexts = Container.Resolve<TextSelection>().CollectEditItemText();
            var undoRedo = state == DlgWordArt.State.Set ? new UndoRedoOperations.UndoRedoItemTextModify() : null;
            undoRedo?.StartRecord(editItemTexts);
            Container.Resolve<RichText>().RichEffect(editItemTexts, RichTextTagType.Wordart, ((int)info.wordArtType).ToString());
            Container.Resolve<TextSelection>().UpdateItemTextConainterAndAutoAdjustBorder(editItemTexts);
            if (undoRedo != null)
            {
                undoRedo.EndRecord();
                if (undoRedo.IsVaild())
                {
                    PriviZo.UndoRedo.UndoRedoManager.Instance.AddOperation(undoRedo);
                }
                CurrentTextSetting.WordArtType = info.wordArtType;
            }
        }
    }
}
