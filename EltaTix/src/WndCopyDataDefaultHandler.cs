using System;
using COPYDATASTRUCT = VoiceComponent.COPYDATASTRUCT;

namespace EltaTix
{
    // Passes the copy-data block as it came to the registered callbacks.
    public class WndCopyDataDefaultHandler : IWndCopyDataHandler
    {
        private Action<int, object> _onCopyData;

        public int ExUserID { get; set; }

        public void RegisterCopyDataEvent(Action<int, object> callback)
        {
            _onCopyData += callback;
        }

        public virtual void Excute(int id, COPYDATASTRUCT cds)
        {
            Raise(id, cds);
        }

        protected void Raise(int id, object val)
        {
            if (_onCopyData != null)
            {
                _onCopyData(id, val);
            }
        }

        public void Release()
        {
            _onCopyData = null;
        }
    }
}
