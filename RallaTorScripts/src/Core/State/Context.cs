using System;
using System.Collections.Generic;
using Autofac;

namespace RallaTor.Scripts.Core.State
{
    /// <summary>
    /// The plug-in's one state context: entering a state runs its handler at once; going back
    /// runs the state before it again.
    /// </summary>
    [Register(Singleton = true)]
    public class Context : IContext
    {
        private readonly Stack<IState> _states = new Stack<IState>();

        public void NextState(IState state)
        {
            if (state == null)
            {
                throw new ArgumentNullException("state");
            }
            _states.Push(state);
            state.StateHandler(this);
        }

        public void PreviousState()
        {
            if (_states.Count > 1)
            {
                _states.Pop();
                _states.Peek().StateHandler(this);
            }
        }
    }
}
