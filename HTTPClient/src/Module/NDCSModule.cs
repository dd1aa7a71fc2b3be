using System;
using LordeMex;

namespace HTTPClient.Module
{
    /// <summary>
    /// Hands work from other threads to the main loop, in order, through the program's dispatcher
    /// (Loom, made on the main thread at start).
    /// </summary>
    public class NDCSModule
    {
        private static readonly NDCSModule m_Instance = new NDCSModule();

        public static NDCSModule Instance
        {
            get { return m_Instance; }
        }

        public void en(Action action)
        {
            Loom.QueueOnMainThread(action);
        }
    }
}
