using System;
using Autofac;

namespace RallaTor.Scripts.Core.State
{
    /// <summary>
    /// The plug-in's one state context: entering a state runs its handler at once.
    /// </summary>
    [Register(Singleton = true)]
    public class Context : IContext
    {
        private IState _state;

        public void NextState(IState state)
        {
            if (state == null)
            {
                throw new ArgumentNullException("state");
            }
            _state = state;
            _state.StateHandler(this);
        }
    }
}
