namespace _3DPPT_IMAGE
{
    /// <summary>
    /// The clipping a formula image is saved with; the files read none of its values.
    /// </summary>
    public class ImageClipParam
    {
    }
}
