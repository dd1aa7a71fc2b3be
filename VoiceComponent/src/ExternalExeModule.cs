/*
 * Unity singleton that tracks the external programs it started, keyed by executable file name, and
 * treats the speech tool as a special entry. OpenSpeechTool builds arguments from the main window
 * handle and the voice settings, starts a SpeechShell and registers it. A program's window handle
 * is attached later through SetSpeechToolHWND or SetHwndByName, and that shell's Close then uses
 * it. Quit closes the speech tool and uninitializes ExternalExePlugin, and both OnDestroy and
 * OnApplicationQuit call it. The plugin is initialized only through Init, because Start is empty.
 */
using UnityEngine;
using System.Collections.Generic;

using System;
using System.IO;
using Common;

namespace VoiceComponent
{
    /// <summary>
    /// 托管程序列表
    /// </summary>
    public class ExternalExeModule:MonoSingletonBase<ExternalExeModule>
    {
        /// <summary>
        /// Keyed by BaseShell.ExeName. If a second shell with the same name is started, it is not
        /// added and the first one stays registered.
        /// </summary>
        public Dictionary<string, BaseShell> _processDic = new Dictionary<string, BaseShell>();
        /// <summary>
        ///进程名名称
        /// </summary>
        string speechExeName;
        /// <summary>
        /// 托管语音进程
        /// </summary>
        SpeechShell _speechShell;
        public SpeechShell SpeechShell
        {
            get { return _speechShell; }
        }
        void Start()
        {
        }
        public void Init()
        {
            ExternalExePlugin.Init();
        }
        void OnDestroy()
        {
            Quit();
        }

        void OnApplicationQuit()
        {
            Quit();
        }
        /// <summary>
        /// 关闭程序
        /// </summary>
        public void Quit()
        {
            CloseSpeechTool();
            ExternalExePlugin.UnInit();
        }
        /// <summary>
        /// 打开托管语音
        /// </summary>
        public  void OpenSpeechTool(string exePath)
        {
            IntPtr handle = UniReciever.Instance.MainWindowHandle;
            // Example: a handle of 1234 gives "-msgHwnd 1234 -bIntent 1", and the voice settings'
            // arguments are appended directly after it.
            string arg = string.Format("-msgHwnd {0} -bIntent {1}",handle,1);

            if (VoiceCompModule.Instance.voiceSetting != null)
            {
                arg += VoiceCompModule.Instance.voiceSetting.GetCmdArgs();
            }

            _Log.Info(this, "ExternalExeModule :: OpenSpeechTool : args is:" + arg);

            SpeechShell shell=new SpeechShell();
            string path = Path.GetDirectoryName(exePath);
            // Kept so that the speech tool can be found again in _processDic by file name, both to
            // set its handle and to close it.
            speechExeName=(Path.GetFileName(exePath));
            shell.Start(path,speechExeName, arg);
            _speechShell = shell;
            AddProcess(shell);
        }

        public void SetSpeechToolHWND(IntPtr hWnd)
        {
            SetHwndByName(speechExeName, hWnd);
        }

        public  void CloseSpeechTool()
        {
            CloseProcess(speechExeName);
        }

        /// <summary>
        /// 关闭托管的桌面工具（语音程序以外的托管程序）
        /// </summary>
        public void CloseDesktopTool()
        {
            // Keys are copied first because CloseProcess removes entries, and removing entries
            // while enumerating the live dictionary would throw.
            foreach (string name in new List<string>(_processDic.Keys))
            {
                if (name != speechExeName)
                {
                    CloseProcess(name);
                }
            }
        }

        public void SetHwndByName(string name,IntPtr hWnd)
        {
            if (_processDic != null)
            {
                if (_processDic.ContainsKey(name))
                {
                    BaseShell baseShell = _processDic[name];
                    if (baseShell != null)
                    {
                        baseShell.Hwnd = hWnd;
                    }
                }
            }
        }

        /// <summary>
        /// 添加对象
        /// </summary>
        private void AddProcess(BaseShell shell)
        {
            if (shell == null)
                return;

            if (_processDic != null)
            {
                if (!_processDic.ContainsKey(shell.ExeName))
                {
                    _processDic.Add(shell.ExeName, shell);
                }
            }

        }

        /// <summary>
        /// 关闭指定进程
        /// </summary>
        /// <param name="name"></param>
        private  void CloseProcess(string name)
        {
            // Null or empty names, such as speechExeName before OpenSpeechTool has run, are
            // ignored, so Quit does nothing harmful at that point.
            if (string.IsNullOrEmpty(name))
                return;

            if (_processDic != null)
            {
                if (_processDic.ContainsKey(name))
                {
                    BaseShell baseShell = _processDic[name];
                    // Close runs before the entry is removed, so a shell whose Close throws stays
                    // registered.
                    baseShell.Close();
                    _processDic.Remove(name);
                }
            }
        }
        

    }
}
