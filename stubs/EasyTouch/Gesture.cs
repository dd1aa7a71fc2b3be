// Stand-in for EasyTouch (HedgehogTeam.EasyTouch): the data a gesture event hands its listeners.
namespace HedgehogTeam.EasyTouch
{
    public class Gesture
    {
        // The direction of a swipe, from where the finger went down to where it is.
        public EasyTouch.SwipeDirection swipe;

        // How much the distance between the two pinching fingers changed since the last frame, in pixels.
        public float deltaPinch;
    }
}
