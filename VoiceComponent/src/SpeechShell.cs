/*
 * Sends numeric command strings to the windows of the process this shell started, to turn its
 * microphone on or off or to ask how many devices it has. The window handles are found on first
 * use from the inherited _processID and cached in mainHandles. Each handle receives the same
 * command through Sender. If no handle is found, the method logs an error and sends nothing.
 */
using System;
using System.Collections.Generic;
using CommonComponent;
using UnityEngine;


namespace VoiceComponent
{
    public class SpeechShell : BaseShell
    {
        /// <summary>
        /// Records the last value passed to SetMicroPhoneEnable, even when no window receives the
        /// command.
        /// </summary>
        private bool _enabled = true;
        public override void Start(string path, string name, string args)
        {
            base.Start(path, name, args);
        }
        public override void Close()
        {
            base.Close();
        }

        /// <summary>
        /// The search runs only while this is null, so once it holds a list, even an empty one,
        /// later calls reuse it without searching again.
        /// </summary>
        List<IntPtr> mainHandles;

        public void SetMicroPhoneEnable(bool enable)
        {
            _enabled = enable;

            if (mainHandles == null)
            {
                GetMainHandle();
            }
            // Example: enable false sends "1000", true sends "1001".
            string cmd = VoiceSetting.CMD_MICOPHONE_OPEN;
            if (!enable)
            {
                cmd = VoiceSetting.CMD_MICOPHONE_CLOSE;

            }
            if (mainHandles != null && mainHandles.Count > 0)
            {
                for (int i = 0; i < mainHandles.Count; i++)
                {
                    Sender.Instance.SendDataToHandle(mainHandles[i], cmd);
                }
            }
            else
            {
                Common._Log.Error(null, "SpeechShell SetMicroPhoneEnable :: NatureProcess handle cannot be found!");
            }
        }

        public void QueryDeviceNum()
        {
            if (mainHandles == null)
            {
                GetMainHandle();
            }
            string cmd = VoiceSetting.CMD_MICOPHONE_NUM;
            if (mainHandles != null && mainHandles.Count > 0)
            {
                for (int i = 0; i < mainHandles.Count; i++)
                {
                    Sender.Instance.SendDataToHandle(mainHandles[i], cmd);
                }
            }
            else
            {
                Common._Log.Error(null, "SpeechShell QueryDeviceNum :: NatureProcess handle cannot be found!");
            }
        }

        /// <summary>
        /// Depends on _processID having been set by BaseShell.Start; the search result replaces any
        /// earlier list.
        /// </summary>
        private void GetMainHandle()
        {
            mainHandles = Win32.FinWindowHandleWithUD(_processID);
        }
    }
}
