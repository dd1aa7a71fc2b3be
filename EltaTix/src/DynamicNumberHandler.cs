namespace EltaTix
{
    /// <summary>
    /// Mouse handler of a dynamic number: picked and moved as any item.
    /// </summary>
    public sealed class DynamicNumberHandler : PPTMouseEventHandler
    {
    }
}
