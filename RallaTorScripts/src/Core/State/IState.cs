namespace RallaTor.Scripts.Core.State
{
    /// <summary>
    /// One state of the login plug-in's windows (login, register, welcome, logout); it runs when
    /// the context enters it.
    /// </summary>
    public interface IState
    {
        void StateHandler(IContext context);
    }
}
