using SylaTec;

namespace EltaTix
{
    /// <summary>
    /// 编辑态. The desktop editor does its edit-mode work in AppManager.OnStateTransition, so
    /// the state itself only marks the mode.
    /// </summary>
    public class EditState : FSMState
    {
    }
}
