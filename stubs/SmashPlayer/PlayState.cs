// Stand-in for SmashPlayer (SmashPlayer.Src.UnityComponent): the states of a player.
namespace SmashPlayer.Src.UnityComponent
{
    public enum PlayState
    {
        None,
        Playing,
        Paused,
        Stopped,
        Complete,
    }
}
