namespace PriviZo.ActionComponent
{
    /// <summary>
    /// The axis a model action turns about.
    /// </summary>
    public enum ActionRotateAxis
    {
        ForwardAxis,
        AntiForwardAxis,
        RightAxis,
        AntiRightAxis,
        UpAxis,
        AntiUpAxis,
    }
}
