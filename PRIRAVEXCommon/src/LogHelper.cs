namespace PRIRAVEXCommon
{
    /// <summary>
    /// The project's LogHelper under this namespace's name.
    /// </summary>
    public class LogHelper : global::LogHelper
    {
    }
}
