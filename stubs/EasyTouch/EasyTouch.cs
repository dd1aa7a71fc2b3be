// Stand-in for EasyTouch (HedgehogTeam.EasyTouch): the gesture component. Each frame it reads the engine stand-in's
// Input (its touches, else the left mouse button as one finger) and raises the tap, double tap, swipe and pinch events.
using UnityEngine;

namespace HedgehogTeam.EasyTouch
{
    public class EasyTouch : MonoBehaviour
    {
        public delegate void SimpleTapHandler(Gesture gesture);
        public delegate void DoubleTapHandler(Gesture gesture);
        public delegate void SwipeStartHandler(Gesture gesture);
        public delegate void SwipeEndHandler(Gesture gesture);
        public delegate void PinchInHandler(Gesture gesture);
        public delegate void PinchOutHandler(Gesture gesture);

        public enum SwipeDirection { None, Left, Right, Up, Down, UpLeft, UpRight, DownLeft, DownRight }

        public static event SimpleTapHandler On_SimpleTap;
        public static event DoubleTapHandler On_DoubleTap;
        public static event SwipeStartHandler On_SwipeStart;
        public static event SwipeEndHandler On_SwipeEnd;
        public static event PinchInHandler On_PinchIn;
        public static event PinchOutHandler On_PinchOut;

        // Swipes are sent whatever the touch is over; no object is picked here, so this changes nothing.
        public bool alwaysSendSwipe;

        private const float StationaryTolerance = 15f;
        private const float LongTapTime = 1f;
        private const float DoubleTapTime = 0.3f;
        private const float SwipeTolerance = 0.85f;

        // The first finger down: where and when it started, where it is, and what it has become.
        private bool down;
        private bool swiping;
        private bool pinched;
        private Vector2 startPosition;
        private Vector2 position;
        private float startTime;
        private float pinchLength;

        // A tap waits for the double tap time before it counts as a simple tap.
        private bool tapPending;
        private float tapTime;
        private Vector2 tapPosition;

        private void Update()
        {
            float now = Time.realtimeSinceStartup;
            Vector2[] fingers = Fingers();
            if (fingers.Length > 1)
                Pinch(Vector2.Distance(fingers[0], fingers[1]));
            else
                pinchLength = 0;

            if (fingers.Length > 0)
            {
                position = fingers[0];
                if (!down)
                {
                    down = true;
                    swiping = false;
                    pinched = false;
                    startPosition = position;
                    startTime = now;
                }
                pinched |= fingers.Length > 1;
                if (!swiping && !pinched && Vector2.Distance(position, startPosition) > StationaryTolerance)
                {
                    swiping = true;
                    if (On_SwipeStart != null)
                        On_SwipeStart(new Gesture { swipe = Direction(position - startPosition) });
                }
            }
            else if (down)
            {
                down = false;
                Release(now);
            }

            if (tapPending && now - tapTime > DoubleTapTime)
            {
                tapPending = false;
                if (On_SimpleTap != null)
                    On_SimpleTap(new Gesture());
            }
        }

        private void Release(float now)
        {
            if (pinched)
                return;
            if (swiping)
            {
                if (On_SwipeEnd != null)
                    On_SwipeEnd(new Gesture { swipe = Direction(position - startPosition) });
            }
            else if (now - startTime < LongTapTime)
            {
                if (tapPending && now - tapTime <= DoubleTapTime && Vector2.Distance(position, tapPosition) <= StationaryTolerance)
                {
                    tapPending = false;
                    if (On_DoubleTap != null)
                        On_DoubleTap(new Gesture());
                }
                else
                {
                    tapPending = true;
                    tapTime = now;
                    tapPosition = position;
                }
            }
        }

        private void Pinch(float length)
        {
            float delta = pinchLength > 0 ? length - pinchLength : 0;
            pinchLength = length;
            if (delta < 0 && On_PinchIn != null)
                On_PinchIn(new Gesture { deltaPinch = -delta });
            else if (delta > 0 && On_PinchOut != null)
                On_PinchOut(new Gesture { deltaPinch = delta });
        }

        // The fingers on the screen: the touches still down, else the mouse while its left button is held.
        private static Vector2[] Fingers()
        {
            if (Input.touchCount == 0)
                return Input.GetMouseButton(0) ? new Vector2[] { Input.mousePosition } : new Vector2[0];
            var fingers = new System.Collections.Generic.List<Vector2>();
            foreach (Touch touch in Input.touches)
                if (touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled)
                    fingers.Add(touch.position);
            return fingers.ToArray();
        }

        // A swipe close enough to an axis goes that way; the others are diagonals.
        private static SwipeDirection Direction(Vector2 delta)
        {
            Vector2 d = delta.normalized;
            if (d.x >= SwipeTolerance)
                return SwipeDirection.Right;
            if (d.x <= -SwipeTolerance)
                return SwipeDirection.Left;
            if (d.y >= SwipeTolerance)
                return SwipeDirection.Up;
            if (d.y <= -SwipeTolerance)
                return SwipeDirection.Down;
            if (d.y > 0)
                return d.x > 0 ? SwipeDirection.UpRight : SwipeDirection.UpLeft;
            return d.x > 0 ? SwipeDirection.DownRight : SwipeDirection.DownLeft;
        }
    }
}
