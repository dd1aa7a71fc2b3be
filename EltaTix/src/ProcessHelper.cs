/*
 * Finds another running instance of this program by process name and logs every instance it finds.
 */
using System;
using System.Diagnostics;

namespace EltaTix
{
    public class ProcessHelper
    {
        /// <summary>
        /// windows平台获取同名进程中cpu执行时间最早的那一个，没有返回空。
        /// </summary>
        /// <param name="processName"></param>
        /// <returns></returns>
        public static Process GetFirstProcess(string processName)
        {
            Process earlierProcess = null;
            if (!UnityEngine.Application.isEditor)
            {
                processName = Process.GetCurrentProcess().ProcessName;
            }
            Process[] ps = Process.GetProcessesByName(processName);
            Process currentProcess = Process.GetCurrentProcess();

            if (ps != null && ps.Length > 1)
            {
                Array.Sort(ps, (p1, p2) => TimeSpan.Compare(p1.TotalProcessorTime, p2.TotalProcessorTime));
                int earlierProcessIndex = ps.Length - 1;
                if (currentProcess.Id != ps[earlierProcessIndex].Id)
                {
                    earlierProcess = ps[earlierProcessIndex];
                    LogHelper.Log(string.Format("process count {0}", ps.Length));
                    if (ps != null)
                    {
                        for(int i = 0 ; i < ps.Length ; i ++)
                        {
                            Process p = ps[i];
                            LogHelper.Log(string.Format("process id {0} TotalProcessorTime {1}", p.Id, p.TotalProcessorTime));
                        }
                    }
                }
            }
            return earlierProcess;
        }
    }
}
