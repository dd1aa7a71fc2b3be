using UnityEngine;

namespace ValsaRo
{
    /// <summary>
    /// Shows or hides Android's status bar (the activity window's full-screen flag) and dims it.
    /// Elsewhere it only keeps the state.
    /// </summary>
    public static class AndroidStatusBar
    {
        public enum States
        {
            Unknown,
            Visible,
            Hidden,
        }

        // android.view.WindowManager.LayoutParams.FLAG_FULLSCREEN
        private const int FlagFullscreen = 0x00000400;
        // android.view.View.SYSTEM_UI_FLAG_LOW_PROFILE
        private const int SystemUiFlagLowProfile = 0x00000001;

        private static States _statusBarState = States.Unknown;
        private static bool _dimmed;

        public static States statusBarState
        {
            get { return _statusBarState; }
            set
            {
                _statusBarState = value;
                Apply();
            }
        }

        public static bool dimmed
        {
            get { return _dimmed; }
            set
            {
                _dimmed = value;
                Apply();
            }
        }

        private static void Apply()
        {
            if (Application.platform != RuntimePlatform.Android)
            {
                return;
            }
            using (var playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (var activity = playerClass.GetStatic<AndroidJavaObject>("currentActivity"))
            using (var window = activity.Call<AndroidJavaObject>("getWindow"))
            {
                if (_statusBarState == States.Hidden)
                {
                    window.Call("addFlags", FlagFullscreen);
                }
                else if (_statusBarState == States.Visible)
                {
                    window.Call("clearFlags", FlagFullscreen);
                }
                using (var view = window.Call<AndroidJavaObject>("getDecorView"))
                {
                    view.Call("setSystemUiVisibility", _dimmed ? SystemUiFlagLowProfile : 0);
                }
            }
        }
    }
}
