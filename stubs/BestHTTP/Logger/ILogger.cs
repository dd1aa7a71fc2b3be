using System;

namespace BestHTTP.Logger
{
    /// <summary>
    /// Ordered from most to least verbose. None turns logging off.
    /// </summary>
    [Obsolete]
    public enum Loglevels
    {
        All,
        Information,
        Warning,
        Error,
        Exception,
        None
    }

    public interface ILogger
    {
        Loglevels Level { get; set; }

        string FormatVerbose { get; set; }
        string FormatInfo { get; set; }
        string FormatWarn { get; set; }
        string FormatErr { get; set; }
        string FormatEx { get; set; }

        void Verbose(string division, string verb);
        void Information(string division, string info);
        void Warning(string division, string warn);
        void Error(string division, string err);
        void Exception(string division, string msg, Exception ex);
    }
}
