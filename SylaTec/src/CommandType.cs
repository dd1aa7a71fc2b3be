namespace SylaTec
{
    /// <summary>
    /// Kind of command issued to the app.
    /// </summary>
    public enum CommandType
    {
        ShowToast = 0,
        Custom = 1,

        // The editor's names: a toast text, or a named operation (CustomName)
        Prompt = ShowToast,
        Warning = ShowToast,
        Operation = Custom,
        IO = Custom,
    }
}
