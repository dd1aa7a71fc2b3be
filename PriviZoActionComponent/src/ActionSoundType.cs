namespace PriviZo.ActionComponent
{
    /// <summary>
    /// Which sound an action plays: the template's own, or another file (soundId/soundPath).
    /// </summary>
    public enum ActionSoundType
    {
        Default,
        Other
    }
}
