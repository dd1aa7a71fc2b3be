using SylaTec;

namespace EltaTix
{
    /// <summary>
    /// An item's control for the editor states: it leaves the old state before it enters the new
    /// one.
    /// </summary>
    public interface IBaseControl
    {
        void Quit(FSMStateEnum state);
        void Enter(FSMStateEnum state);
    }
}
