/*
 * A plain set of flags, all false by default, describing what kinds of content a selection holds.
 */
namespace SylaTec
{
    public class SelectedActionStatus
    {
        public bool Has2D = false;
        public bool HasModel = false;
        public bool HasText = false;
    
        public bool Only3D = false;
        public bool OnlyText = false;
        public bool OnlyImage = false;
        public bool OnlyModel = false;
    }
}
