namespace EltaTix
{
    /// <summary>
    /// Mouse handler of a table shown as a picture (not a real table item): picked and moved as
    /// any item, without the table's own editing.
    /// </summary>
    public class FormSVGHandler : PPTMouseEventHandler
    {
    }
}
