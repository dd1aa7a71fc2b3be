using System.Collections.Generic;
using GalroRo;
using PriviZo.PPTFile;
using PriviZo.PPTPage;
using PriviZo.UndoRedo;
using SylaTec;

namespace EltaTix.UndoRedoOperations
{
    /// <summary>
    /// Undo step for a background (scene track) change: redo gives the pages the new track, undo
    /// gives each page back the track it had when the step was made.
    /// </summary>
    public class UndoRedoSceneTrack : UndoRedoOperation
    {
        private FileInstance fileInstance;
        private Dictionary<PageInstance, int> oldTracks = new Dictionary<PageInstance, int>();
        private int newTrackIndex;

        public UndoRedoSceneTrack(FileInstance file, List<PageInstance> pages, int trackIndex)
        {
            fileInstance = file;
            newTrackIndex = trackIndex;
            foreach (PageInstance page in pages)
            {
                if (page != null)
                {
                    oldTracks[page] = page.TrackIndex;
                }
            }
        }

        public override void Undo()
        {
            foreach (var pair in oldTracks)
            {
                SetTrack(pair.Key, pair.Value);
            }
        }

        public override void Redo()
        {
            foreach (PageInstance page in oldTracks.Keys)
            {
                SetTrack(page, newTrackIndex);
            }
        }

        private void SetTrack(PageInstance page, int trackIndex)
        {
            int pageIndex = FileManager.Instance.GetPageIndex(fileInstance, page);
            SceneTrackController.Instance.SetPageSceneTrack(page, pageIndex, trackIndex, -1, page.PanoramaKey);
            SceneTrackController.Instance.SetGObjByPPTPoint(page.Root, SceneTrackController.Instance.GetSceneTrackByPage(page), pageIndex);
        }
    }
}
