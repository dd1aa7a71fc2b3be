namespace PriviZo.ActionComponent
{
    /// <summary>
    /// How strong an action plays.
    /// </summary>
    public enum ActionStrength
    {
        StregLow,
        StregMiddle,
        StregHigh,
    }
}
