namespace PriviZo.ActionComponent
{
    /// <summary>
    /// Which sound an action plays.
    /// </summary>
    public enum ActionSoundType
    {
    }
}
