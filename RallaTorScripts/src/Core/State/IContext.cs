namespace RallaTor.Scripts.Core.State
{
    /// <summary>
    /// Moves the login plug-in from one state to the next, and back to the one before.
    /// </summary>
    public interface IContext
    {
        void NextState(IState state);

        void PreviousState();
    }
}
