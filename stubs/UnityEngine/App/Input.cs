// Stand-in for Unity's engine (UnityEngine.dll): input as state that the frame loop and tests set, no device is read
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> pressedThisFrame = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> releasedThisFrame = new HashSet<KeyCode>();
        static readonly List<KeyValuePair<KeyCode, bool>> pending = new List<KeyValuePair<KeyCode, bool>>();
        static Vector2 pendingScroll;
        static string pendingText = string.Empty;
        static Touch[] touchList = new Touch[0];

        public static Vector3 mousePosition { get; set; }

        public static Vector2 mouseScrollDelta { get; private set; }

        // The characters typed this frame ('\b' for backspace).
        public static string inputString { get; private set; } = string.Empty;

        public static bool touchSupported { get { return false; } }

        public static int touchCount { get { return touchList.Length; } }

        public static Touch[] touches { get { return (Touch[])touchList.Clone(); } }

        public static Touch GetTouch(int index) { return touchList[index]; }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }

        public static bool GetKeyDown(KeyCode key) { return pressedThisFrame.Contains(key); }

        public static bool GetKeyUp(KeyCode key) { return releasedThisFrame.Contains(key); }

        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }

        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }

        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

        public static bool GetButtonDown(string buttonName)
        {
            switch (buttonName)
            {
                case "Submit": return GetKeyDown(KeyCode.Return) || GetKeyDown(KeyCode.KeypadEnter);
                case "Cancel": return GetKeyDown(KeyCode.Escape);
                default: throw new System.ArgumentException("Input Button " + buttonName + " is not setup.");
            }
        }

        // Not Unity's: SetKey/SetMouseButton/SetScroll queue a change that the next BeginFrame applies (Down/Up then hold for that one frame); mousePosition is set directly, touches by SetTouches.
        public static void SetKey(KeyCode key, bool down)
        {
            lock (pending)
                pending.Add(new KeyValuePair<KeyCode, bool>(key, down));
        }

        public static void SetMouseButton(int button, bool down) { SetKey(KeyCode.Mouse0 + button, down); }

        public static void SetScroll(Vector2 delta) { pendingScroll = delta; }

        // Not Unity's: text typed before the next frame, which gives it as inputString.
        public static void TypeText(string text) { lock (pending) pendingText += text; }

        public static void SetTouches(params Touch[] touches) { touchList = touches ?? new Touch[0]; }

        // Not Unity's: the frame loop calls this at each frame start; it clears last frame's Down/Up flags and scroll, then applies the queued changes.
        public static void BeginFrame()
        {
            pressedThisFrame.Clear();
            releasedThisFrame.Clear();
            mouseScrollDelta = pendingScroll;
            pendingScroll = default(Vector2);
            lock (pending)
            {
                inputString = pendingText;
                pendingText = string.Empty;
                foreach (KeyValuePair<KeyCode, bool> change in pending)
                {
                    if (change.Value && held.Add(change.Key))
                        pressedThisFrame.Add(change.Key);
                    else if (!change.Value && held.Remove(change.Key))
                        releasedThisFrame.Add(change.Key);
                }
                pending.Clear();
            }
        }
    }
}
