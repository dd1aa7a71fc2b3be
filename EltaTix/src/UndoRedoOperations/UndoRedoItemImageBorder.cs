using System.Collections.Generic;
using System.Linq;
using _3DPPT_IMAGE;
using Autofac;
using PriviZo.UndoRedo;

namespace EltaTix.UndoRedoOperations
{
    /// <summary>
    /// Undo step for image borders: each image's frame id and size when made (StartRecordInfo)
    /// and at EndRecord. An empty frame id means no border.
    /// </summary>
    public class UndoRedoItemImageBorder : UndoRedoOperation
    {
        private List<ItemImageComp> itemImageComps;
        private List<ItemDataImage> endRecordInfo = new List<ItemDataImage>();

        public List<ItemDataImage> StartRecordInfo { get; private set; }

        public UndoRedoItemImageBorder(List<ItemImageComp> comps)
        {
            itemImageComps = new List<ItemImageComp>(comps);
            StartRecordInfo = Record();
        }

        public void EndRecord()
        {
            endRecordInfo = Record();
        }

        public override void Undo()
        {
            Apply(StartRecordInfo);
        }

        public override void Redo()
        {
            Apply(endRecordInfo);
        }

        private List<ItemDataImage> Record()
        {
            return itemImageComps.Select(x => new ItemDataImage { Frameid = x.GetFrameid(), Framesize = x.frame != null ? x.frame.GetBorderFactor() : 0 }).ToList();
        }

        private void Apply(List<ItemDataImage> infos)
        {
            PhotoFrameCtrl photoFrameCtrl = DependencyInjection.Container.Resolve<PhotoFrameCtrl>();
            for (int i = 0; i < itemImageComps.Count && i < infos.Count; i++)
            {
                ItemImageComp comp = itemImageComps[i];
                if (string.IsNullOrEmpty(infos[i].Frameid))
                {
                    if (comp.frame != null)
                    {
                        comp.frame.DeleteComponent();
                    }
                    comp.SetFrameID("");
                }
                else
                {
                    photoFrameCtrl.PerformPhotoFrame(comp, infos[i].Frameid, infos[i].Framesize);
                }
            }
        }
    }
}
