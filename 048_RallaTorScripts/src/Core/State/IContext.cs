namespace RallaTor.Scripts.Core.State
{
    /// <summary>
    /// Moves the login plug-in from one state to the next.
    /// </summary>
    public interface IContext
    {
        void NextState(IState state);
    }
}
