using PriviZo.MediaComponent;
using PriviZo.UndoRedo;

namespace EltaTix.UndoRedoOperations
{
    /// <summary>
    /// Undo step for an audio item's play settings (start type, loop, across pages, hide when
    /// playing), taken before (StartRecord) and after (EndRecord) the change.
    /// </summary>
    public class UndoRedoItemAudio : UndoRedoOperation
    {
        private struct AudioSetting
        {
            public AudioStartType StartType;
            public bool IsLoop;
            public bool IsCrossPPTPlay;
            public bool IsHideWhenPlay;
        }

        private ItemAudio itemAudio;
        private AudioSetting oldSetting;
        private AudioSetting newSetting;

        public void StartRecord(ItemAudio audio)
        {
            itemAudio = audio;
            oldSetting = Read(audio);
        }

        public void EndRecord(ItemAudio audio)
        {
            newSetting = Read(audio);
        }

        /// <summary>
        /// Valid when a setting changed.
        /// </summary>
        public bool IsVaild()
        {
            return itemAudio != null && !oldSetting.Equals(newSetting);
        }

        public override void Undo()
        {
            Write(oldSetting);
        }

        public override void Redo()
        {
            Write(newSetting);
        }

        private static AudioSetting Read(ItemAudio audio)
        {
            return new AudioSetting
            {
                StartType = audio.StartType,
                IsLoop = audio.IsLoop,
                IsCrossPPTPlay = audio.IsCrossPPTPlay,
                IsHideWhenPlay = audio.IsHideWhenPlay
            };
        }

        private void Write(AudioSetting setting)
        {
            itemAudio.StartType = setting.StartType;
            itemAudio.IsLoop = setting.IsLoop;
            itemAudio.IsCrossPPTPlay = setting.IsCrossPPTPlay;
            itemAudio.IsHideWhenPlay = setting.IsHideWhenPlay;
        }
    }
}
