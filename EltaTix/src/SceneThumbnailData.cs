/*
 * Thumbnail entry holding one image path and its carousel page index.
 */
using SylaTec;

namespace EltaTix
{
    public class SceneThumbnailData : SelectedLoopData
    {
        public string Icon;
        public int Index;
    }
}
