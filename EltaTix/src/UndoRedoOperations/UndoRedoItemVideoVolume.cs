using PriviZo.MediaComponent;
using PriviZo.UndoRedo;

namespace EltaTix.UndoRedoOperations
{
    /// <summary>
    /// Undo step for a video item's volume.
    /// </summary>
    public class UndoRedoItemVideoVolume : UndoRedoOperation
    {
        private ItemVideo itemVideo;
        private float oldVolume;
        private float newVolume;

        public UndoRedoItemVideoVolume(ItemVideo video, float oldValue, float newValue)
        {
            itemVideo = video;
            oldVolume = oldValue;
            newVolume = newValue;
        }

        public override void Undo()
        {
            itemVideo.SetMediaVolume(oldVolume);
        }

        public override void Redo()
        {
            itemVideo.SetMediaVolume(newVolume);
        }
    }
}
