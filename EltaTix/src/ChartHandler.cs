namespace EltaTix
{
    /// <summary>
    /// Mouse handler of a chart: picked and moved as any item; its data are edited in its own panel.
    /// </summary>
    public sealed class ChartHandler : PPTMouseEventHandler
    {
    }
}
