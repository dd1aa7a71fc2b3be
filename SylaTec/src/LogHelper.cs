using System;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// 日志：写到Unity的Debug，Initialize之后也写到日志目录下的日志文件
/// </summary>
public class LogHelper
{
    public enum LogType
    {
        Log,
        Debug,
        Info,
        INFO,
        Normal,
        Show,
        Important,
        Warning,
        WARNING,
        Warrning,
        Error,
        Exception,
        File,
        Editor,
        EltaTix,
        ContextMenu,
        AutoTest,
        UserOperation,
        WrongOperation,
        NotifyWithSaveLog,
        WriteAndPost,
    }

    private static readonly object locker = new object();
    private static string logDirectory = string.Empty;
    private static string logFile = null;

    /// <summary>
    /// Opens a new log file in logDirectory and keeps only the newest maxFileCount log files there.
    /// </summary>
    public static void Initialize(string executionPath, string logDirectory, int maxFileCount)
    {
        lock (locker)
        {
            Directory.CreateDirectory(logDirectory);
            LogHelper.logDirectory = logDirectory;
            logFile = Path.Combine(logDirectory, DateTime.Now.ToString("yyyyMMdd_HHmmss_fff") + ".log");
            string[] oldFiles = Directory.GetFiles(logDirectory, "*.log").OrderByDescending(f => f).Skip(Math.Max(maxFileCount - 1, 0)).ToArray();
            foreach (string file in oldFiles)
            {
                File.Delete(file);
            }
        }
        Log("Execution path: " + executionPath, LogType.Info);
    }

    public static string GetLogDirectory()
    {
        return logDirectory;
    }

    public static void Log(string message, LogType logType = LogType.Info)
    {
        switch (logType)
        {
            case LogType.Error:
            case LogType.Exception:
                UnityEngine.Debug.LogError(message);
                break;
            case LogType.Warning:
            case LogType.WARNING:
            case LogType.Warrning:
                UnityEngine.Debug.LogWarning(message);
                break;
            default:
                UnityEngine.Debug.Log(message);
                break;
        }
        lock (locker)
        {
            if (logFile != null)
            {
                File.AppendAllText(logFile, string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}{3}", DateTime.Now, logType, message, Environment.NewLine));
            }
        }
    }

    /// <summary>
    /// A timed step: where it ran, what it did and how long it took in seconds.
    /// </summary>
    public static void Log(string assemblyName, string className, string methodName, string message, float timeSpan)
    {
        Log(string.Format("{0} {1}.{2} {3} {4}s", assemblyName, className, methodName, message, timeSpan));
    }

    public static void LogError(string message)
    {
        Log(message, LogType.Error);
    }

    public static void LogError(Exception e, string message = "")
    {
        Log(string.IsNullOrEmpty(message) ? e.ToString() : message + "\r\n" + e, LogType.Exception);
    }
}
