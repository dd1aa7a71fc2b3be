using System;

namespace EltaTix
{
    /// <summary>
    /// 崩溃事件参数：崩溃时的托管调用栈与时间
    /// </summary>
    public class CrashExceptionEventArgs : EventArgs
    {
        public string StackTraceInfo { get; set; }
        public DateTime CrashDateTime { get; set; }

        public CrashExceptionEventArgs()
        {
            CrashDateTime = DateTime.Now;
        }
    }
}
