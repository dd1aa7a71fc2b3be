namespace PriviZo.ActionComponent
{
    /// <summary>
    /// How an action starts: the first of a group on a mouse click, the others with it, or after
    /// the previous one. The callers' other names of one start share its value.
    /// </summary>
    public enum ActionStartType
    {
        Mouse,
        MultiMouse,
        After,

        Default = Mouse,
        Click = Mouse,
        OnClick = Mouse,
        StartByClick = Mouse,
        StartWithClick = Mouse,
        With = MultiMouse,
        WithPrevious = MultiMouse,
        StartWithPrevAction = MultiMouse,
        JoinGroup = MultiMouse,
        afterprevious = After,
        StartAfterPrevAction = After,
    }
}
