namespace PriviZo.ActionComponent
{
    /// <summary>
    /// How fast an action plays.
    /// </summary>
    public enum ActionSpeedType
    {
    }
}
