namespace EltaTix
{
    /// <summary>
    /// Mouse handler of a word cloud: picked and moved as any item.
    /// </summary>
    public sealed class WordCloudHandler : PPTMouseEventHandler
    {
    }
}
