using PriviZo.MediaComponent;
using PriviZo.UndoRedo;

namespace EltaTix.UndoRedoOperations
{
    /// <summary>
    /// Undo step for an audio item's volume.
    /// </summary>
    public class UndoRedoItemAudioVolume : UndoRedoOperation
    {
        private ItemAudio itemAudio;
        private float oldVolume;
        private float newVolume;

        public UndoRedoItemAudioVolume(ItemAudio audio, float oldValue, float newValue)
        {
            itemAudio = audio;
            oldVolume = oldValue;
            newVolume = newValue;
        }

        public override void Undo()
        {
            itemAudio.ItemDataAudio.volume = oldVolume;
        }

        public override void Redo()
        {
            itemAudio.ItemDataAudio.volume = newVolume;
        }
    }
}
