namespace PriviZo.ActionComponent
{
    /// <summary>
    /// The animation templates.
    /// </summary>
    public enum ActionTypeID
    {
        None
    }
}
