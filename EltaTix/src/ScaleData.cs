namespace EltaTix
{
    /// <summary>
    /// Shared by the resize handles of the note panel: the corner the last resize kept fixed.
    /// </summary>
    public class ScaleData
    {
        public ScaleDirection LastPivot;
    }
}
