/*
 * A modal crash dialog that lets the user choose whether to upload an error log with a short note
 * and whether to restart, and then ends the application's processes. OnEnter finds the controls by
 * fixed child paths and wires up the buttons and the log toggle. SetCrashInfo must be called
 * before confirming; otherwise the upload uses an empty stack trace and the time the dialog object
 * was created. Both the close and the confirm buttons finish by killing every process that has the
 * product's name.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Diagnostics;

namespace EltaTix
{
    [UIResInfo(ResPath = "ThirdPlugins/3DPPTEditor/dlgcrashnotify.ab")]
    class DlgCrashNotify : DlgModelBase
    {
        private Button btnClose; //关闭按钮
        private Button btnConfirm; //确认按钮
        private Toggle toggleSendErrorLog;  //发送错误日志的Toggle
        private Toggle toggleRestart;  //是否重新启动一次
        private InputField inputField; //错误信息
        private Text textTitle; //标题文字
        private Text textSendErrorLog;
        private Text textPlaceholder;
        private Text textRestart;
        private Text textConfirm;
        private Text textApologize;
        protected override void OnEnter()
        {
            base.OnEnter();
            //获得关闭按钮
            btnClose = transform.Find("Container/TitleBar/BtnClose").GetComponent<Button>();
            btnClose.onClick.AddListener(OnBtnCloseClick);

            //获得确认按钮
            btnConfirm = transform.Find("Container/BtnConfirm").GetComponent<Button>();
            btnConfirm.onClick.AddListener(OnBtnConfirmClick);

            //获得错误日志Toggle
            toggleSendErrorLog = transform.Find("Container/ToggleSendErrorLog").GetComponent<Toggle>();
            toggleSendErrorLog.onValueChanged.AddListener(OnToggleSendErrorLogValueChanged);

            //获得是否重启Toggle
            toggleRestart = transform.Find("Container/ToggleRestart").GetComponent<Toggle>();

            //错误信息
            inputField = transform.Find("Container/InputField").GetComponent<InputField>();
            inputField.characterLimit = 100;  //字数限定100字

            //致歉文字
            textApologize = transform.Find("Container/TextApologize").GetComponent<Text>();

            //获得标题文字
            textTitle = transform.Find("Container/TitleBar/Text").GetComponent<Text>();
            //获得发送错误日志的标题文字
            textSendErrorLog = toggleSendErrorLog.GetComponentInChildren<Text>();
            //获得输入标题文字
            textPlaceholder = transform.Find("Container/InputField/Placeholder").GetComponent<Text>();
            //获得是否重启Toggle文字
            textRestart = toggleRestart.GetComponentInChildren<Text>();
            //获得确认按钮文字
            textConfirm = btnConfirm.GetComponentInChildren<Text>();
        }

        /// <summary>
        /// The note field can be edited only while sending the log is selected.
        /// </summary>
        private void OnToggleSendErrorLogValueChanged(bool isOn)
        {
            this.inputField.interactable = isOn;
        }

        string carshStackTraceInfo = string.Empty;
        DateTime crashDateTime = DateTime.Now;

        public void SetCrashInfo(string crashStackTrace, DateTime crashDateTime)
        {
            
            this.carshStackTraceInfo = crashStackTrace;
            this.crashDateTime = crashDateTime;
        }


        /// <summary>
        /// 关闭按钮事件
        /// </summary>
        private void OnBtnCloseClick()
        {
            // Closing skips the upload and the restart and goes straight to ending the processes.
            this.KillProcess();
        }

        void OnBtnConfirmClick()
        {
            if(toggleSendErrorLog.isOn)
            {
                // The upload runs only when the log toggle is on and dataPath is not empty. The
                // typed note is sent along with the stack trace and the crash time.
                if(Application.dataPath!=string.Empty)
                {
                    LogHelper.Log(string.Format("DlgCrashNotify do confirm click"), LogHelper.LogType.Info);
                    CrashManager.Instance.UploadCrashFile(this.carshStackTraceInfo, crashDateTime, inputField.text);
                }
                
            }
            // Restart is requested before KillProcess, because killing the current process would
            // end this method before it got this far.
            if(toggleRestart.isOn)
            {
                 CrashManager.Instance.Restart();
            }
            KillProcess();
           
        }

        private void KillProcess()
        {
            // Every process named after Application.productName is matched, this one included.
            // They are killed from the last array entry to the first; when none are found, that is
            // only logged.
            Process[] processes = Process.GetProcessesByName(Application.productName);
            if (processes == null || processes.Length == 0)
            {
                LogHelper.Log(string.Format("Can't find process {0}", Application.productName), LogHelper.LogType.Info);
            }
            else
            {
                for (int i = processes.Length - 1; i >= 0; i--)
                {
                    processes[i].Kill();
                }
            }
        }
    }

}
