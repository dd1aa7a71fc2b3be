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
    }
}
