namespace SylaTec.FSM
{
    /// <summary>
    /// 播放态. A shell that does its play-mode work in its OnStateTransitionChanged handlers
    /// (the desktop AppManager) registers this state, which only marks the mode.
    /// </summary>
    public class PlayState : FSMState
    {
    }
}
