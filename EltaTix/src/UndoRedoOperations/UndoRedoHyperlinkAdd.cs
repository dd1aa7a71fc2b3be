using PriviZo.Hyperlink;
using PriviZo.UndoRedo;

namespace EltaTix.UndoRedoOperations
{
    /// <summary>
    /// Undo step for setting an item's hyperlink: made before the change, it keeps the link the
    /// item has then; undo puts it back, redo sets the new one (null removes the link).
    /// </summary>
    public class UndoRedoHyperlinkAdd : UndoRedoOperation
    {
        private IHyperlinkInstance hyperlinkItem;
        private IHyperlinkData oldData;
        private IHyperlinkData newData;

        public UndoRedoHyperlinkAdd(IHyperlinkInstance item, IHyperlinkData data)
        {
            hyperlinkItem = item;
            oldData = item.GetHyperlinkData();
            newData = data;
        }

        public override void Undo()
        {
            hyperlinkItem.SetHyperlinkData(oldData);
        }

        public override void Redo()
        {
            hyperlinkItem.SetHyperlinkData(newData);
        }
    }
}
