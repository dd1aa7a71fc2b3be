namespace PriviZo.ActionComponent
{
    /// <summary>
    /// Whether an action moves along the item's own axes or the view's.
    /// </summary>
    public enum ActionAxis
    {
        AxisLocal,
        AxisView,
    }
}
