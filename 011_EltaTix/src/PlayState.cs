using SylaTec;

namespace EltaTix
{
    /// <summary>
    /// 播放态. The desktop editor starts and ends playback in AppManager.OnStateTransition, so
    /// the state itself only marks the mode.
    /// </summary>
    public class PlayState : FSMState
    {
    }
}
