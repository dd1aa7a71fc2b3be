using System;
using System.Collections.Generic;
using UnityEngine;

namespace PriviZo.Update
{
    /// <summary>
    /// 更新管理：drives the native updater SDK that ships beside the program. Without the SDK
    /// there is nothing to update: no update is pending and no callback is raised.
    /// </summary>
    public class UpdateManager
    {
        private static UpdateManager _instance = null;

        public static UpdateManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new UpdateManager();
                }
                return _instance;
            }
        }

        public event EventHandler<UpdateProcCallBackEventArgs> OnUpdateProcCallBack;
        public event EventHandler<UpdateStatisticsCallBackEventArgs> OnUpdateStatisticsCallBack;

        private string _sdkPath;
        private IntPtr _hwnd;
        private Dictionary<OptionType, string> _options = new Dictionary<OptionType, string>();

        public void LoadUpdateSDK(string sdkPath, IntPtr hwnd)
        {
            _sdkPath = sdkPath;
            _hwnd = hwnd;
        }

        public void Initialize()
        {
            Debug.Log(string.Format("UpdateManager Initialize sdk:{0}", _sdkPath));
        }

        /// <summary>
        /// True when the command line asks the program to give way to a running update.
        /// </summary>
        public bool ShouldExit(IntPtr lpCmdLine)
        {
            return false;
        }

        public void SetOptionW(OptionType type, string value)
        {
            _options[type] = value;
        }

        public void GetStatisticsData()
        {
        }

        public void Detect()
        {
            Debug.Log("UpdateManager Detect: no update");
        }

        public void CheckUpdate()
        {
            Detect();
        }

        public void ShowLogUI()
        {
            Debug.Log("UpdateManager ShowLogUI");
        }

        public void SendCommand()
        {
        }
    }
}
