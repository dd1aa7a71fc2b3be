// Stand-in for Unity's engine (UnityEngine.dll): not a Unity type; the player loop that the Launcher and the tests drive.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        private sealed class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public double time;
        }

        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static readonly List<MonoBehaviour> s_PendingStart = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static readonly List<Func<bool>> s_PendingLoads = new List<Func<bool>>();
        private static readonly List<Invocation> s_Invokes = new List<Invocation>();
        private static readonly List<KeyValuePair<Object, double>> s_PendingDestroys = new List<KeyValuePair<Object, double>>();
        private static readonly Stopwatch s_Clock = Stopwatch.StartNew();
        private static double s_Unscaled;
        private static double s_FrameStart;

        // When > 0 each frame advances game time by exactly this many seconds, else by the real time elapsed.
        public static float FixedStep;

        public static bool QuitRequested { get; private set; }

        internal static double RealTime
        {
            get { return FixedStep > 0f ? s_Unscaled : s_Unscaled + s_Clock.Elapsed.TotalSeconds - s_FrameStart; }
        }

        public static void RegisterScene(string name, Action build)
        {
            SceneManager.s_Registered.Add(new KeyValuePair<string, Action>(name, build));
        }

        // Runs the [RuntimeInitializeOnLoadMethod] methods: BeforeSceneLoad ones, then the first registered
        // scene is loaded, then the rest.
        public static void Start()
        {
            List<KeyValuePair<MethodInfo, RuntimeInitializeLoadType>> methods = new List<KeyValuePair<MethodInfo, RuntimeInitializeLoadType>>();
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (a.IsDynamic || !a.GetReferencedAssemblies().Any(n => n.Name == "UnityEngine"))
                    continue;
                Type[] types;
                try { types = a.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                foreach (Type t in types)
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        RuntimeInitializeOnLoadMethodAttribute attr = (RuntimeInitializeOnLoadMethodAttribute)m.GetCustomAttributes(typeof(RuntimeInitializeOnLoadMethodAttribute), false).FirstOrDefault();
                        if (attr != null)
                            methods.Add(new KeyValuePair<MethodInfo, RuntimeInitializeLoadType>(m, attr.loadType));
                    }
            }
            foreach (KeyValuePair<MethodInfo, RuntimeInitializeLoadType> m in methods)
                if (m.Value != RuntimeInitializeLoadType.AfterSceneLoad)
                    Run(m.Key);
            if (SceneManager.s_Registered.Count > 0)
                SceneManager.LoadNow(0, LoadSceneMode.Single);
            foreach (KeyValuePair<MethodInfo, RuntimeInitializeLoadType> m in methods)
                if (m.Value == RuntimeInitializeLoadType.AfterSceneLoad)
                    Run(m.Key);
        }

        private static void Run(MethodInfo m)
        {
            try
            {
                m.Invoke(null, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        public static void Frame()
        {
            double step = FixedStep;
            if (step <= 0)
            {
                // Real time, at most 100 frames a second so the loop does not spin.
                double wait = s_FrameStart + 0.01 - s_Clock.Elapsed.TotalSeconds;
                if (wait > 0)
                    System.Threading.Thread.Sleep((int)(wait * 1000) + 1);
                double now = s_Clock.Elapsed.TotalSeconds;
                step = now - s_FrameStart;
                s_FrameStart = now;
            }
            s_Unscaled += step;
            Time.s_DeltaTime = (float)(step * Time.timeScale);
            Time.s_Time += Time.s_DeltaTime;
            Time.frameCount++;
            Input.BeginFrame();

            foreach (Func<bool> load in s_PendingLoads.ToArray())
                if (load())
                    s_PendingLoads.Remove(load);
            RunStarts();

            // Fixed steps catch up with game time, a few at most per frame.
            if (Time.s_Time - Time.s_FixedTime > Time.fixedDeltaTime * 8)
                Time.s_FixedTime = Time.s_Time - Time.fixedDeltaTime * 8;
            while (Time.s_FixedTime + Time.fixedDeltaTime <= Time.s_Time + 1e-6)
            {
                Time.s_FixedTime += Time.fixedDeltaTime;
                Time.s_InFixedStep = true;
                try
                {
                    CallAll("FixedUpdate");
                    StepCoroutines(Coroutine.Phase.Fixed);
                }
                finally
                {
                    Time.s_InFixedStep = false;
                }
            }

            CallAll("Update");
            foreach (Invocation i in s_Invokes.ToArray())
                if (i.time <= Time.s_Time)
                {
                    s_Invokes.Remove(i);
                    if (i.owner)
                        i.owner.Call(i.method);
                }
            StepCoroutines(Coroutine.Phase.Update);
            RunStarts();
            CallAll("LateUpdate");
            StepCoroutines(Coroutine.Phase.EndOfFrame);

            foreach (KeyValuePair<Object, double> d in s_PendingDestroys.ToArray())
                if (d.Value <= Time.s_Time)
                {
                    s_PendingDestroys.Remove(d);
                    if (d.Key)
                        d.Key.DestroyNow();
                }
            // Before rendering, as Unity's canvas update: after the frame's destroys.
            UI.LayoutRebuilder.RebuildChanged();
        }

        public static void Frames(int n)
        {
            for (int i = 0; i < n && !QuitRequested; i++)
                Frame();
        }

        // Runs frames until done() is true or maxSeconds of unscaled time have passed; returns done().
        public static bool RunUntil(Func<bool> done, float maxSeconds)
        {
            double end = s_Unscaled + maxSeconds;
            while (!done())
            {
                if (s_Unscaled >= end || QuitRequested)
                    return done();
                Frame();
            }
            return true;
        }

        public static void RunFor(float seconds)
        {
            double end = s_Unscaled + seconds;
            while (s_Unscaled < end && !QuitRequested)
                Frame();
        }

        // A Quit made while quitting (from an OnApplicationQuit) does nothing, as in Unity.
        public static void Quit()
        {
            if (QuitRequested)
                return;
            QuitRequested = true;
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (mb && mb.gameObject.m_Active)
                    mb.Call("OnApplicationQuit");
        }

        // Destroys every object, forgets scenes, coroutines and timers, and sets time back to zero.
        public static void Reset()
        {
            foreach (GameObject go in GameObject.s_All.ToArray())
                if (!go.m_Destroyed && go.transform.m_Parent == null)
                    go.DestroyNow();
            foreach (ScriptableObject so in ScriptableObject.s_All.ToArray())
                so.DestroyNow();
            // What the OnDestroy handlers made goes too, without further callbacks.
            foreach (GameObject go in GameObject.s_All)
                go.m_Destroyed = true;
            GameObject.s_All.Clear();
            ScriptableObject.s_All.Clear();
            s_Behaviours.Clear();
            s_PendingStart.Clear();
            s_Coroutines.Clear();
            s_PendingLoads.Clear();
            s_Invokes.Clear();
            s_PendingDestroys.Clear();
            SceneManager.Reset();
            Resources.Reset();
            Time.Reset();
            s_Unscaled = 0;
            s_Clock.Restart();
            s_FrameStart = 0;
            QuitRequested = false;
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            s_PendingDestroys.Add(new KeyValuePair<Object, double>(obj, Time.s_Time + t));
        }

        internal static void Invoke(MonoBehaviour owner, string method, float time)
        {
            s_Invokes.Add(new Invocation { owner = owner, method = method, time = Time.s_Time + time });
        }

        internal static void StopCoroutines(MonoBehaviour owner, System.Collections.IEnumerator routine)
        {
            foreach (Coroutine c in s_Coroutines)
                if (c.m_Owner == owner && (routine == null || c.m_Routine == routine))
                    c.m_Done = true;
        }

        private static void RunStarts()
        {
            while (s_PendingStart.Count > 0)
            {
                MonoBehaviour[] batch = s_PendingStart.ToArray();
                s_PendingStart.Clear();
                foreach (MonoBehaviour mb in batch)
                    if (mb && !mb.m_Started && mb.isActiveAndEnabled)
                    {
                        mb.m_Started = true;
                        mb.Call("Start");
                    }
            }
        }

        private static void CallAll(string method)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (mb.m_Started && !mb.m_Destroyed && mb.isActiveAndEnabled && MonoBehaviour.FindMethod(mb.GetType(), method) != null)
                    mb.Call(method);
        }

        private static void StepCoroutines(Coroutine.Phase phase)
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (!c.m_Owner || !c.m_Owner.gameObject.m_Active)
                    c.m_Done = true;
                if (c.Ready(phase))
                    c.Step();
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
        }
    }
}
