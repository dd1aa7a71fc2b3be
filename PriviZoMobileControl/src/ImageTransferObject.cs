using System.Collections.Generic;

namespace PriviZo.MobileControl
{
    public class ImageTransferObject : BaseParamObject
    {
        public string fileid { get; set; }
        public string file { get; set; }
    }

    /// <summary>
    /// Wraps the list so it serializes under an "images" key.
    /// </summary>
    public class RootImageListObject : BaseParamObject
    {
        public List<ImageTransferObject> images { get; set; }
    }
}
