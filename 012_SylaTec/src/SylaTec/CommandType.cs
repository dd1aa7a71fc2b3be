namespace SylaTec
{
    /// <summary>
    /// Kind of command issued to the app.
    /// </summary>
    public enum CommandType
    {
        ShowToast = 0,
        Custom = 1,
    }
}
