/*
 * Receives launcher requests delivered as Windows copy-data messages and decodes their UTF-8 JSON
 * into LauncherMsg. For File requests it replies to the sender window and opens the given file in
 * a task. Replies are LauncherSendMessage subclasses serialized with JsonUtility and passed to
 * UniSender for the target handle. PPTLauncher connects the pieces: Launch parses the command line
 * through CommandsParser, and HandleData forwards each copy-data struct to LauncherDataHandler. A
 * null property makes the matching call do nothing.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using COPYDATASTRUCT = VoiceComponent.COPYDATASTRUCT;
using System.Text;
using UnityEngine;

namespace EltaTix
{
    /// <summary>
    /// event_type is protected but marked SerializeField, so JsonUtility still writes it alongside
    /// each subclass's public fields.
    /// </summary>
    public class LauncherSendMessage {
        [SerializeField]
        protected int event_type = 0;
    }

    public class LauncherDataHandler
    {

        public class LauncherBackMsg : LauncherSendMessage
        {
            public bool success;

            public LauncherBackMsg()
            {
                this.event_type = (int)LauncherMsgType.Todo;
            }

        }

        /// <summary>
        /// Target of JsonUtility.FromJson: keys missing from the JSON keep their defaults, so a
        /// missing event_type becomes 0, matches no enum member and takes the default branch.
        /// </summary>
        public struct LauncherMsg
        {
            public int event_type;
            public string filepath;
            public int hwnd;
            public bool autoplay;
        }

        public enum LauncherMsgType
        {
            UnKnow = 100,
            File = 101,
            Todo = 102
        }

        public delegate void OnReceiveLauncherDelegate(string msg);

        private ILauncherSender _sender;

        /// <summary>
        /// Holds the last decoded message until HandleFileMsg finishes or a non-File type resets
        /// it.
        /// </summary>
        public LauncherMsg launcherMsg;

        private bool _isOpenWithPlayMode = false;

        public OnReceiveLauncherDelegate OnReceiveLauncherEvent;

        public LauncherDataHandler(ILauncherSender sender)
        {
            this._sender = sender;
        }

        public bool IsOpenWithPlayMode {
            get { return _isOpenWithPlayMode; }
            set { _isOpenWithPlayMode = value; }
        }

        public void Handle(COPYDATASTRUCT cdata)
        {
            try
            {
                int dataLength = cdata.cbData;

                // An empty payload is ignored without logging.
                if (dataLength > 0)
                {
                    byte[] bytes = new byte[dataLength];
                    Marshal.Copy(cdata.lpData, bytes, 0, dataLength);
                    string strCopy = Encoding.UTF8.GetString(bytes);
                    LogHelper.Log(string.Format("LauncherDataHander Handle  msg:{0}", strCopy));

                    if (!string.IsNullOrEmpty(strCopy))
                    {
                        // Play mode and the receive event are applied to every decoded message
                        // before its type is checked, so non-File messages update them too.
                        launcherMsg = JsonUtility.FromJson<LauncherMsg>(strCopy);
                        _isOpenWithPlayMode = launcherMsg.autoplay;

                        if (this.OnReceiveLauncherEvent != null)
                        {
                            this.OnReceiveLauncherEvent(launcherMsg.filepath);
                        }

                        HandleLauncherMsg(launcherMsg); 
                    }
                }
            }
            catch (Exception ex)
            {
                // Malformed JSON or a bad data pointer ends up here and is only logged.
                LogHelper.LogError(ex, "## Uni Error ## Cls:LauncherReceiver Func:OnCopyDataListener");
            }
        }

        private void HandleLauncherMsg(LauncherMsg message) {
            LauncherMsgType type = ((LauncherMsgType)(message.event_type));
            switch (type) {
                case LauncherMsgType.File:
                    // The file request is handed to ND3DPPTCommon.Task as an enumerator instead of
                    // being handled inline.
                    ND3DPPTCommon.Task.CreateTask(HandleFileMsg(message), true);
                    break;
                default: {
                        launcherMsg = new LauncherMsg();
                        }
                    break;
            }
        }

        private System.Collections.IEnumerator HandleFileMsg(LauncherMsg message)
        {
            // Yields once before doing any work; the acknowledgement then goes to the handle named
            // in the message, before the file is opened.
            yield return null;

            if (_sender != null) {
                LauncherBackMsg msg = new LauncherBackMsg()
                {
                    success = true
                };
                _sender.Send(message.hwnd, msg);
            }
  
            // Set again from the message, because the public setter may have changed the flag
            // since Handle ran.
            _isOpenWithPlayMode = message.autoplay;
            if (!string.IsNullOrEmpty(message.filepath))
            {
                OpenFile.Open(message.filepath); 
            }
 
            // Clearing launcherMsg marks the request as consumed.
            this.launcherMsg = new LauncherMsg();
        }

        /// <summary>
        /// 是否是有效的文件类型
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        private bool IsValidExtension(string filePath)
        {
            // Path.GetExtension keeps the dot and the comparison ignores case, so "deck.PPTX"
            // matches ".pptx"; a name with no extension is rejected.
            bool isValidExtension = false;
            if (!string.IsNullOrEmpty(filePath))
            {
                string extension = System.IO.Path.GetExtension(filePath);
                bool is3dpx = ".3dpx".Equals(extension, StringComparison.OrdinalIgnoreCase);
                bool isPpt = ".pptx".Equals(extension, StringComparison.OrdinalIgnoreCase);
                bool isPptNew = ".ppt".Equals(extension, StringComparison.OrdinalIgnoreCase);
                isValidExtension = (is3dpx || isPpt || isPptNew);
            }

            return isValidExtension;
        }

    }
     public class LauncherSender : ILauncherSender
    {
        private PriviZo.UniSender.UniSender _uniSender;

        public LauncherSender()
        {
            _uniSender = new PriviZo.UniSender.UniSender();
        }

        public void Send(int hwnd, LauncherSendMessage message)
        {
            // Nothing is sent for a null message; otherwise the JSON of its serialized fields goes
            // to the window whose handle is given as an int.
            if (_uniSender != null && message != null)
            {
                string msg = JsonUtility.ToJson(message);
                _uniSender.SendDataToHandle(new IntPtr(hwnd), msg);
            }
        }

    }



    public class PPTLauncher
    {
        public CommandsParser CommandsParser { get; set; }

        public LauncherDataHandler LauncherDataHandler { get; set; }

        public void Launch() {
            if (CommandsParser != null) {
                CommandsParser.Parse();
            }
        }

        public void HandleData(COPYDATASTRUCT cdata) {
            if (LauncherDataHandler != null) { 
                LauncherDataHandler.Handle(cdata);
            }
        }
    }

}
