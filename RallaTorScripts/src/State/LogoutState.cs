/*
 * Logout state whose handler only rejects a null context and otherwise does nothing.
 */
using System;
using RallaTor.Scripts.Core.State;

namespace RallaTor.Scripts.State
{
    public class LogoutState : IState
    {
        public void StateHandler(IContext context)
        {
            if (context == null) throw new ArgumentNullException("context");
        }
    }
}
