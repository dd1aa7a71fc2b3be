/*
 * Reads the process command line into a cached CommandsParam, then opens the named file at the
 * requested page and reports a successful start back to a launcher window. Parse must run before
 * ApplyCacheCommands or SendSetupSuccessMsg, because both read the cached _commandParam. Until
 * then it holds defaults: an empty path, page 0 and a zero handle. Replies go out through the
 * ILauncherSender passed to the constructor, and callers can overwrite the play-mode flag after
 * parsing.
 */
using System;
using UnityEngine;
using System.IO;

namespace EltaTix
{
    public class CommandsParser
    {

        /// <summary>
        /// Snapshot of the parsed switches; Parse assigns it in one step, so a parse that throws
        /// leaves the previous value in place.
        /// </summary>
        public struct CommandsParam
        {
            public string filePath;
            public int pageIndex;
            public bool hide;
            public IntPtr hwnd;
            public bool isOpenWithPlayMode;

            public override string ToString()
            {
                return string.Format("FilePath:{0} PageIndex:{1} Hide:{2} Hwnd:{3} isOpenWithPlayMode：{4}",filePath , pageIndex ,hide ,hwnd,isOpenWithPlayMode);
            }

        }

        /// <summary>
        /// Reply sent to the launcher window after setup; its event_type is the File value 101,
        /// shared with LauncherDataHandler's message types.
        /// </summary>
        private class LauncherMessage : LauncherSendMessage {
             
            public bool launchSuccess; 

            public LauncherMessage() {
                this.event_type = (int)LauncherDataHandler.LauncherMsgType.File;
            }
               
        }

        public class InitMessage : LauncherSendMessage
        {
            public InitMessage()
            {
                this.event_type = 1001;
            }

        }

        private ILauncherSender _sender;

        private CommandsParam _commandParam = new CommandsParam();

        /// <summary>
        /// Copied from the parsed param at the end of Parse, but kept separately so the setter can
        /// change it without touching CommandParam.
        /// </summary>
        private bool _isOpenWithPlayMode = false;

        public CommandsParser( ILauncherSender _sender) { 
            this._sender = _sender;
        }

        /// <summary>
        /// Returns a copy of the struct, so changes made by callers do not reach the cached value.
        /// </summary>
        public CommandsParam CommandParam
        {
            get { return _commandParam; }
        }

        public bool IsOpenWithPlayMode
        {
            get { return _isOpenWithPlayMode; }
            set { _isOpenWithPlayMode = value; }
        }

        public void Parse()
        {
            try
            {
                string[] args = System.Environment.GetCommandLineArgs();
                // With only one argument, the executable itself, nothing is parsed and the cached
                // param keeps its defaults.
                if (args != null && args.Length > 1)
                {
                    for (int index = 0; index < args.Length; index++)
                    {
                        LogHelper.Log(string.Format("CommandLineArgs {0} {1}", index, args[index]));
                    }

                    string _filePath = string.Empty;
                    int _pageIndex = 0;
                    bool _hide = false;
                    int hwnd = 0;
                    bool isOpenWithPlayMode = false;

                    // Branch order matters. An argument starting with "--s" is taken as the
                    // play-mode switch before any other test. Any argument without ".exe" or "="
                    // that does not start with "-p" is taken as the file path, and a later one
                    // overwrites an earlier one. So only "=" style switches such as "--page=3"
                    // reach the later branches.
                    for (int i = 0; i < args.Length; i++)
                    {
                        string arg = args[i];
                        if (!string.IsNullOrEmpty(arg))
                        {
                            if ( arg.StartsWith("--s"))
                            {
                                isOpenWithPlayMode = true;
                            }
                            else if ( !arg.Contains(".exe") && !arg.Contains("=") && !arg.StartsWith("-p"))
                            {
                                _filePath = arg.Trim();
                            }
                            else if (arg.StartsWith("--page"))
                            {
                                // For "--page=3" the split yields "3" and _pageIndex becomes 3; a
                                // missing or non-numeric value throws into the catch below,
                                // leaving _commandParam unchanged.
                                _pageIndex = int.Parse(arg.Split('=')[1].Trim());  //第几页
                            }
                            else if (arg.StartsWith("--mode"))
                            {
                                // "--mode=hide" or "--mode=Hide" sets _hide; any other value
                                // leaves it false.
                                _hide = "hide".Equals(arg.Split('=')[1], StringComparison.OrdinalIgnoreCase);
                            }
                            else if (arg.StartsWith("--hwnd"))
                            {
                                // The handle arrives as a decimal int and is wrapped in an IntPtr
                                // when the param is built.
                                hwnd = int.Parse(arg.Split('=')[1].Trim());
                            }
                        }
                    }

                    _commandParam = new CommandsParam()
                    {
                        filePath = _filePath,
                        pageIndex = _pageIndex,
                        hide = _hide,
                        hwnd = new System.IntPtr(hwnd),
                        isOpenWithPlayMode = isOpenWithPlayMode
                    };

                    _isOpenWithPlayMode = _commandParam.isOpenWithPlayMode;
                }


            }
            catch (Exception ex)
            {
                // Errors are only logged and never rethrown, so a failed parse does not stop the
                // caller.
                LogHelper.LogError(ex, "");
            }
        }

        public void ApplyCacheCommands() {
            ApplyCommands(_commandParam);
        }

        private void ApplyCommands(CommandsParam param)
        {

            // The page index is passed on minus one: "--page=3" passes 2, and the default 0 passes
            // -1. The completion callback clears the cached path, so once it has run, another
            // ApplyCacheCommands call opens nothing.
            if (param.pageIndex >= 0 &&!string.IsNullOrEmpty(param.filePath)) { 
                OpenFile.OpenSync(param.filePath, ()=> {
                    _commandParam.filePath = string.Empty;
                }, param.pageIndex - 1);
            }
             
        }

        public void SendSetupSuccessMsg() {
            //调用setup ppt 实例句柄
            if (_commandParam.hwnd != System.IntPtr.Zero) {
                if (_sender != null) {
                    LauncherMessage msg = new LauncherMessage()
                    {
                        launchSuccess = true
                    };
                    _sender.Send((int)_commandParam.hwnd, msg);
                }     
            }

       

        }

    }


}
