using System.Collections.Generic;
using System.Linq;
using Common;
using UnityEngine;
using VoiceComponent;
using Xunit;

namespace PriviZo.Tests.Voice
{
    public class SpeechToolTests
    {
        private static List<string> errors = new List<string>();

        static SpeechToolTests()
        {
            Application.logMessageReceived += (condition, stackTrace, type) =>
            {
                if (type == LogType.Error) errors.Add(condition);
            };
        }

        [Fact]
        public void OpenSpeechToolStartsItAndMicrophoneCommandsReachItsWindow()
        {
            EngineLoop.Reset();
            int start = HostRecords.Count;
            ExternalExeModule module = ExternalExeModule.Instance;
            module.Init();
            VoiceCompModule.Instance.voiceSetting.microPhoneEnable = false;

            module.OpenSpeechTool("/opt/Talk.exe");
            module.SpeechShell.SetMicroPhoneEnable(true);
            module.SpeechShell.SetMicroPhoneEnable(false);
            uint pid = module.SpeechShell.ProcessID;
            // The tool's window, as the program learns it, is handed back to close the tool.
            System.IntPtr toolWindow = CommonComponent.Win32.FinWindowHandleWithUD(pid).Single();
            module.SetSpeechToolHWND(toolWindow);
            module.Quit();
            VoiceCompModule.Instance.voiceSetting.microPhoneEnable = true;

            string main = UniReciever.Instance.MainWindowHandle.ToString();
            var lines = HostRecords.Since(start);
            Assert.Equal("StartProcess " + pid + " /opt|Talk.exe|-msgHwnd " + main + " -bIntent 1 -microPhoneEnable 1000", lines[0]);
            // Both commands go to the tool's window, from the main window.
            string window = lines[1].Split(' ')[1];
            Assert.NotEqual(main, window);
            Assert.Equal("SendMessage " + window + " WM_COPYDATA " + main + " 1 1001", lines[1]);
            Assert.Equal("SendMessage " + window + " WM_COPYDATA " + main + " 1 1000", lines[2]);
            Assert.Equal(toolWindow.ToString(), window);
            Assert.Equal("CloseProcess " + pid + " " + window, lines[3]);
            Assert.Equal(4, lines.Count);
        }

        [Fact]
        public void ToolWithoutFolderIsNotStartedAndCommandsFindNoWindow()
        {
            EngineLoop.Reset();
            ExternalExeModule module = ExternalExeModule.Instance;
            module.Init();
            int start = HostRecords.Count;
            errors.Clear();

            module.OpenSpeechTool("Talk.exe");
            module.SpeechShell.SetMicroPhoneEnable(false);
            module.Quit();

            Assert.Equal(0u, module.SpeechShell.ProcessID);
            Assert.Equal(new[] { "CloseProcess 0 0" }, HostRecords.Since(start));
            Assert.Equal(new[] { "SpeechShell SetMicroPhoneEnable :: NatureProcess handle cannot be found!" }, errors);
        }

        [Fact]
        public void QuitBeforeAnyToolClosesNothing()
        {
            EngineLoop.Reset();
            ExternalExeModule module = ExternalExeModule.Instance;
            module.Init();
            int start = HostRecords.Count;

            module.Quit();

            Assert.Null(module.SpeechShell);
            Assert.Empty(HostRecords.Since(start));
        }
    }
}
