namespace EltaTix
{
    /// <summary>
    /// Submenu of "insert cells" in the form context menu: the same vertical menu as the resource
    /// replacement submenu.
    /// </summary>
    class MenuInsertFormCellContainercs : MenuContainerResReplacer
    {
    }
}
