using System.Collections.Generic;
using Autofac;
using System.Linq;
using EltaTix.UndoRedoOperations;
using GalroRo;
using PriviZo.DataProvider.BaseData;
using PriviZo.FlyingText3D;
using PriviZo.FlyingText3D.ItemText;
using PriviZo.UndoRedo;
using SylaTec;
using UnityEngine.UI;
using static Autofac.DependencyInjection;

namespace EltaTix
{
    /// <summary>
    /// 段落菜单条: aligns the selected paragraphs (one undo step a click) and opens the paragraph
    /// dialog.
    /// </summary>
    internal sealed class ParagraphMenuBar : MenuBarBase
    {
        private readonly Dictionary<Justify, Button> _btnAligns = new Dictionary<Justify, Button>();
        private Button _btnParagraph;

        protected override void OnInitialise()
        {
            base.OnInitialise();
            _btnAligns[Justify.Left] = BindButton("BtnLeftAlign", () => OnAlign(Justify.Left));
            _btnAligns[Justify.Center] = BindButton("BtnCenterAlign", () => OnAlign(Justify.Center));
            _btnAligns[Justify.Right] = BindButton("BtnRightAlign", () => OnAlign(Justify.Right));
            _btnAligns[Justify.Block] = BindButton("BtnBlockAlign", () => OnAlign(Justify.Block));
            _btnAligns[Justify.Stretch] = BindButton("BtnStretchAlign", () => OnAlign(Justify.Stretch));
            _btnParagraph = BindButton("BtnParagraph", OnParagraph);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            Text3DInputUtility.Instance.AddEnterEditListener(RefreshPanel);
            Text3DInputUtility.Instance.AddEditEndListener(RefreshPanel);
            RefreshPanel();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            Text3DInputUtility.Instance.RemoveEnterEditListener(RefreshPanel);
            Text3DInputUtility.Instance.RemoveEditEndListener(RefreshPanel);
        }

        protected override void RefreshPanel()
        {
            base.RefreshPanel();
            InteractableAll(Container.Resolve<TextSelection>().CollectEditItemText().Count > 0);
        }

        protected override void InteractableAll(bool interactable)
        {
            base.InteractableAll(interactable);
            foreach (var button in _btnAligns.Values)
            {
                Interactable(button, interactable);
            }
            Interactable(_btnParagraph, interactable);
        }

        private void OnAlign(Justify justify)
        {
            Dictionary<BaseInstance, List<ItemText>> editItemTexts = Container.Resolve<TextSelection>().CollectEditItemText();
            List<Paragraph> paragraphs = ParagraphUtility.GetSelectParagraph(editItemTexts.Values.ToList());
            if (paragraphs.Count == 0)
            {
                return;
            }
            UndoRedoItemTextModify undoRedo = new UndoRedoItemTextModify();
            undoRedo.StartRecord(editItemTexts);
            paragraphs.ForEach(p => p.justify = justify);
            Container.Resolve<TextSelection>().UpdateItemTextConainterAndAutoAdjustBorder(editItemTexts);
            undoRedo.EndRecord();
            if (undoRedo.IsVaild())
            {
                UndoRedoManager.Instance.AddOperation(undoRedo);
                if (FileManager.Instance.CurrentFile != null)
                {
                    SnapshotHelper.SnapshotPage(FileManager.Instance.CurrentFile.CurrentPage);
                }
            }
        }

        private void OnParagraph()
        {
            UIManager.Instance.Open<DlgParagraph>();
        }
    }
}
