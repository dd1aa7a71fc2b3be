using System.Collections.Generic;
using GarreLor;
using PriviZo.DataProvider.BaseData;

namespace EltaTix.ResReplacer
{
    /// <summary>
    /// Asks for one file of the target kind, puts it in the resource cache and swaps every item of
    /// the list for an item showing it, as one undo step. A cancelled picker changes nothing.
    /// </summary>
    public class ReplaceResExecuter : IReplaceResExecuter
    {
        private readonly ResReplacerTarget _target;

        public ReplaceResExecuter(ResReplacerTarget target)
        {
            _target = target;
        }

        public List<BaseInstance> ItemList { get; set; }
        public IReplaceResHandler ReplaceResHandler { get; set; }
        public IUndoRedoResReplacerHandler UndoRedoHandler { get; set; }

        public void Execute()
        {
            if (ItemList == null || ItemList.Count == 0 || ReplaceResHandler == null)
                return;
            bool toImage = _target == ResReplacerTarget.Image;
            string file = FilePickerUtility.OpenFilePicker(toImage ? FileExtendHelper.Instance.GetImageFilter() : FileExtendHelper.Instance.GetVideoFilter());
            if (string.IsNullOrEmpty(file))
                return;
            ResFactory.Instance.SaveLocalResourceToCache(file, (Dictionary<string, string> dicRes, string errMsg) =>
            {
                foreach (var pair in dicRes)
                {
                    Replace(toImage, pair.Key, pair.Value);
                    break;
                }
            });
        }

        private void Replace(bool toImage, string resFile, string resPath)
        {
            var oldItems = new List<BaseInstance>(ItemList);
            var newItems = new List<BaseInstance>();
            UndoRedoHandler?.SetOldItems(oldItems);
            foreach (BaseInstance item in oldItems)
            {
                ReplaceResHandler.ItemInstance = item;
                if (toImage)
                    ((IImageConverter)ReplaceResHandler).ConvertToImage(new ConvertImageParam { resFile = resFile, resPath = resPath, isDefaultSize = true }, newItems.Add);
                else
                    ((IVideoConverter)ReplaceResHandler).ConvertToVideo(new ConvertVideoParam { resFile = resFile, resPath = resPath }, newItems.Add);
            }
            UndoRedoHandler?.SetNewItems(newItems);
            UndoRedoHandler?.Record();
        }
    }
}
