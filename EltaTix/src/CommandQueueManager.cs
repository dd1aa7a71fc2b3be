using System;
using System.Collections.Generic;
using SylaTec;

namespace EltaTix
{
    /// <summary>
    /// 命令队列：commands queued from any thread are handed to OnDealCallback one by one in the
    /// frame loop.
    /// </summary>
    public class CommandQueueManager : MonoSingleton<CommandQueueManager>
    {
        public event Action<CommandBody> OnDealCallback;

        private Queue<CommandBody> _commands = new Queue<CommandBody>();

        public void Enqueue(CommandBody command)
        {
            lock (_commands)
            {
                _commands.Enqueue(command);
            }
        }

        void Update()
        {
            while (true)
            {
                CommandBody command;
                lock (_commands)
                {
                    if (_commands.Count == 0)
                    {
                        return;
                    }
                    command = _commands.Dequeue();
                }
                try
                {
                    if (OnDealCallback != null)
                    {
                        OnDealCallback(command);
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.LogError(ex, "");
                }
            }
        }
    }
}
