namespace SylaTec.LO
{
    /// <summary>
    /// Paints a slide element with SkiaSharp and gives its PNG bytes (null when it has nothing to
    /// paint).
    /// </summary>
    public interface ISKItemDrawer
    {
        byte[] Draw();
    }
}
