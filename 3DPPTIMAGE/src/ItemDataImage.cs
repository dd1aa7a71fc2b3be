using PriviZo.DataProvider.BaseData;
using PriviZo.Hyperlink;

namespace _3DPPT_IMAGE
{
    /// <summary>
    /// Data of an image item; the file is the base's AbsolutePath (or its resource id ResFile).
    /// </summary>
    public class ItemDataImage : BaseData, IItemDataImage
    {
        private string frameid = string.Empty;
        public string Frameid
        {
            get
            {
                return this.frameid;
            }
            set
            {
                this.frameid = value;
            }
        }

        /// <summary>
        /// Default frame border factor, as for formulas.
        /// </summary>
        private float framesize = 0.75f;
        public float Framesize
        {
            get
            {
                return framesize;
            }
            set
            {
                framesize = value;
            }
        }

        public float ImageTransparency { get; set; }

        public string BackgroundImagePath { get; set; }

        public IHyperlinkData Hyperlink { get; set; }

        /// <summary>
        /// The picture's cut, serialized and Base64 encoded; empty when it is not cut.
        /// </summary>
        public string CutImageData { get; set; } = string.Empty;

        /// <summary>
        /// The id of the item the cut was first made on.
        /// </summary>
        public string CutImageID { get; set; }

        public CutImageSaveData SaveAsCutImageData { get; set; }
    }
}
