/*
 * Wraps one external executable. Start records its name and the process id returned by
 * ExternalExeHelper.StartExe. Close passes that id and the window handle, which callers set
 * separately through Hwnd, to ExternalExeHelper.CloseExe.
 */
using System;

namespace VoiceComponent
{
    public class BaseShell
    {
        string _exeName;
        protected uint _processID;
        public IntPtr _hwnd;

        public string ExeName
        {
            get { return _exeName; }
            set { _exeName = value; }
        }
        public uint ProcessID
        {
            get { return _processID; }
            set { _processID = value; }
        }
        public IntPtr Hwnd
        {
            get { return _hwnd; }
            set { _hwnd = value; }
        }
        public virtual void Start(string path, string name, string args)
        {
            _exeName = name;
            _processID = ExternalExeHelper.StartExe(path, name, args);
        }
        public virtual void Close()
        {
            // If Hwnd was never set, IntPtr.Zero is passed as the handle.
            ExternalExeHelper.CloseExe(_processID, _hwnd);
        }
    }
}
