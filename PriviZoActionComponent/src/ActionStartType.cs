namespace PriviZo.ActionComponent
{
    /// <summary>
    /// How an action starts: the first of a group on a mouse click, the others with it.
    /// </summary>
    public enum ActionStartType
    {
        Mouse,
        MultiMouse
    }
}
