using _3DPPT_IMAGE;
using Autofac;
using PriviZo.ItemCut;
using PriviZo.UndoRedo;

namespace EltaTix.UndoRedoOperations
{
    /// <summary>
    /// Undo step for cropping an image: the cut instance before the change and at EndRecord, each
    /// applied back to the image through the cut controller as an undo or redo cut.
    /// </summary>
    public class UndoRedoItemImageCut : UndoRedoOperation
    {
        protected ItemImageComp itemImage;
        protected ImageCutInstance oldInstance;
        protected ImageCutInstance newInstance;

        public UndoRedoItemImageCut(ItemImageComp item, ImageCutInstance instance, bool isInit)
        {
            itemImage = item;
            oldInstance = instance;
        }

        /// <summary>
        /// A null item keeps the one given when the step was made.
        /// </summary>
        public void EndRecord(ItemImageComp item, ImageCutInstance instance, bool isExit = false)
        {
            if (item != null)
            {
                itemImage = item;
            }
            newInstance = instance;
        }

        public override void Undo()
        {
            Apply(oldInstance, ImageCutEditController.CutOperateType.Undo);
        }

        public override void Redo()
        {
            Apply(newInstance, ImageCutEditController.CutOperateType.Redo);
        }

        private void Apply(ImageCutInstance instance, ImageCutEditController.CutOperateType operateType)
        {
            if (instance == null || instance.CutData == null || itemImage == null)
            {
                return;
            }
            ImageCutEditController controller = DependencyInjection.Container.Resolve<ImageCutEditController>();
            ImageCutInstance temp = instance.Clone();
            if (controller.ItemCutInvoke(temp.CutData, itemImage, operateType))
            {
                controller.ConfirmCut(operateType);
            }
        }
    }
}
