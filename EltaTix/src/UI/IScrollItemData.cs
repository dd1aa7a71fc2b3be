namespace EltaTix.UI
{
    /// <summary>
    /// Data of one row of a CustomScrollList.
    /// </summary>
    public interface IScrollItemData
    {
    }
}
