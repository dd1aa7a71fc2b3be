using System;

namespace SylaTec
{
    /// <summary>
    /// The online resource lists of the editors. It keeps no sign-in of its own: Initialize
    /// tells LoginCompleteEvent's listeners and then the caller that the lists can be asked for.
    /// </summary>
    public class OnlineResListManager
    {
        private static OnlineResListManager _instance;

        public static OnlineResListManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new OnlineResListManager();
                }
                return _instance;
            }
        }

        public Action LoginCompleteEvent;

        public void Initialize(Action callback)
        {
            LoginCompleteEvent?.Invoke();
            callback?.Invoke();
        }
    }
}
