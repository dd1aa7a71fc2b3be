using System;
using System.IO;
using Xunit;

namespace PriviZo.Tests.Core
{
    public class LogHelperTests
    {
        [Fact]
        public void LogsGoToANewFileInTheFolderInitializeNamesKeepingTheNewestFive()
        {
            string logPath = Path.Combine(Path.GetTempPath(), "PriviZoLog-" + Guid.NewGuid().ToString("N"), "Log");
            Directory.CreateDirectory(logPath);
            for (int i = 0; i < 6; i++)
                File.WriteAllText(Path.Combine(logPath, "20200101_00000" + i + "_000.log"), "old");

            // As AppManager.Init_LogModule calls it.
            LogHelper.Initialize(AppDomain.CurrentDomain.BaseDirectory, logPath, 5);
            LogHelper.Log("opened a file", LogHelper.LogType.File);
            LogHelper.LogError(new InvalidOperationException("broken"), "Release");

            Assert.Equal(logPath, LogHelper.GetLogDirectory());
            string[] files = Directory.GetFiles(logPath, "*.log");
            Assert.Equal(5, files.Length);
            Assert.False(File.Exists(Path.Combine(logPath, "20200101_000001_000.log")));
            Assert.True(File.Exists(Path.Combine(logPath, "20200101_000002_000.log")));
            string newest = files[0];
            foreach (string f in files)
                if (string.CompareOrdinal(f, newest) > 0)
                    newest = f;
            string text = File.ReadAllText(newest);
            Assert.Contains("[File] opened a file", text);
            Assert.Contains("[Exception] Release", text);
            Assert.Contains("InvalidOperationException: broken", text);
        }
    }
}
