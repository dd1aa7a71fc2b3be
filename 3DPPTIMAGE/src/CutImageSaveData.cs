namespace _3DPPT_IMAGE
{
    /// <summary>
    /// The cut of a picture as saved with it: the crop shape's name and the crop rectangle, its
    /// top-left corner relative to the picture's and its size.
    /// </summary>
    public class CutImageSaveData
    {
        public string type;
        public float x;
        public float y;
        public float width;
        public float height;
    }
}
