namespace SylaTec.FSM
{
    /// <summary>
    /// 编辑态. A shell that does its edit-mode work in its OnStateTransitionChanged handlers
    /// (the desktop AppManager) registers this state, which only marks the mode.
    /// </summary>
    public class EditState : FSMState
    {
    }
}
