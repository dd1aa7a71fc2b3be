using _3DPPT_IMAGE;
using PriviZo.ItemCut;

namespace EltaTix.UndoRedoOperations
{
    /// <summary>
    /// Undo step for adding a cut frame to an image; restored like a crop.
    /// </summary>
    public class UndoRedoCutFrameAdd : UndoRedoItemImageCut
    {
        public UndoRedoCutFrameAdd(ItemImageComp item, ImageCutInstance instance, bool isInit)
            : base(item, instance, isInit)
        {
        }
    }
}
