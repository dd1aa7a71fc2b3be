using System;
using System.Globalization;
using FrameworkShell;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Launcher
{
    /// <summary>
    /// The program's start. It does Unity's part: it sets the engine stand-in going, builds the
    /// scenes and runs frames until Application.Quit. The arguments reach the code through
    /// Environment.GetCommandLineArgs, which under Mono gives the exe's path and then them, as a
    /// player's does.
    /// </summary>
    public static class Program
    {
        // Seconds to run before quitting, for a run with nobody to close it; unset runs until Quit.
        private const string RunSecondsVariable = "LAUNCHER_RUN_SECONDS";

        private static int Main(string[] args)
        {
            // A player has loaded the scripts before the [RuntimeInitializeOnLoadMethod] hooks run.
            AppDomain.CurrentDomain.Load(typeof(FrameworkShellBehaviour).Assembly.GetName());
            RegisterScenes();
            EngineLoop.Start();

            string seconds = Environment.GetEnvironmentVariable(RunSecondsVariable);
            if (string.IsNullOrEmpty(seconds))
            {
                while (!EngineLoop.QuitRequested)
                    EngineLoop.Frame();
            }
            else
            {
                EngineLoop.RunFor(float.Parse(seconds, CultureInfo.InvariantCulture));
                if (!EngineLoop.QuitRequested)
                    Application.Quit();
            }
            return 0;
        }

        /// <summary>
        /// The player, a Windows player as the editor was built for (its host calls go to
        /// stubs/WindowsHost), and the scenes in build order: the splash, which Start loads first,
        /// then "Main".
        /// </summary>
        public static void RegisterScenes()
        {
            Application.platform = RuntimePlatform.WindowsPlayer;
            EngineLoop.RegisterScene("Splash", BuildSplash);
            EngineLoop.RegisterScene("Main", BuildMain);
        }

        private static void BuildSplash()
        {
            new GameObject("Splash").AddComponent<FrameworkSplahBehaviour>();
        }

        // The scene's objects come before the shell, whose Awake looks them up.
        private static void BuildMain()
        {
            GameObject canvas = new GameObject("Canvas", typeof(Canvas), typeof(CanvasScaler), typeof(GraphicRaycaster));
            canvas.tag = "MainCanvas";
            // The UI camera faces the canvas, whose objects stand at their screen pixels, so a point of
            // the UI maps through it to the same point of the screen.
            Camera uiCamera = new GameObject("UICamera", typeof(Camera)).GetComponent<Camera>();
            uiCamera.orthographic = true;
            uiCamera.orthographicSize = Screen.height / 2f;
            uiCamera.transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, -1000f);
            // The page camera reports the 3D items under the pointer to the input module (its objTarget).
            new GameObject("Main Camera", typeof(Camera), typeof(PhysicsRaycaster)).tag = "MainCamera";
            // The editor's input module, which hands the mouse and keys to its MouseManager and KeyboardManager.
            new GameObject("EventSystem", typeof(EventSystem), typeof(PriviZo.InputEvent.StandaloneInputModuleEx));
            new GameObject("FrameworkShell").AddComponent<FrameworkShellBehaviour>();
        }
    }
}
