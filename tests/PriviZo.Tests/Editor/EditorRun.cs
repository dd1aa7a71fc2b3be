using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using EltaTix;
using GalroRo;
using PriviZo.DataProvider.BaseData;
using PriviZo.ExtendFileData;
using PriviZo.PPTFile;
using PriviZo.PPTPage;
using UnityEngine;
using UnityEngine.UI;

namespace PriviZo.Tests.Editor
{
    // Starts the program as the Launcher does, in an application domain of its own (a start of the
    // program is a process of its own: the editor's singletons take one start), runs a job there once
    // the editor has initialised, and quits the program. What the job sets with Set is read with
    // domain.GetData after.
    internal static class EditorRun
    {
        [DllImport("Comdlg32.dll", CharSet = CharSet.Unicode)]
        private static extern void HostStandIn_PickFile(string path);

        [DllImport("Shell32.dll", CharSet = CharSet.Unicode)]
        private static extern void HostStandIn_PickFolder(string path);

        private static readonly List<string> s_Log = new List<string>();

        // Runs the job in a started editor, then checks what it set in the domain. The editor's
        // single-instance mutex is a locked file in the host's temp folder (stubs/WindowsHost): a
        // folder of the run's own keeps a start that never quit (another test's, another process's)
        // from holding it. The roaming folder is the run's own too: by default that of a user who has
        // been through the start guides, else the one given (a first start, while it is empty). The player's
        // persistent data folder (download records and the like) is kept under the roaming folder, not the user's.
        // The domain is not unloaded, here or in the tests that make their own: after Mono unloaded domains that
        // had run the program, later domains crashed the test host in generic code they shared (the reactive
        // extensions, the snapshot's weak events). A quit start's domain stays until the test run ends, and so
        // does its background work on the process's thread pool: the pool makes new threads at once, not one by
        // one, so that later tests' work is not kept waiting behind it.
        internal static void Run(CrossAppDomainDelegate job, Action<AppDomain> check, string roaming = null)
        {
            System.Threading.ThreadPool.SetMinThreads(128, 128);
            string tmp = Environment.GetEnvironmentVariable("TMPDIR");
            string config = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            string persistent = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
            string dir = TempPath("host");
            Directory.CreateDirectory(dir);
            if (roaming == null)
            {
                roaming = TempPath("roaming");
                string guide = Directory.CreateDirectory(Path.Combine(roaming, "PriviZo", "Config", "Guide")).FullName;
                File.WriteAllText(Path.Combine(guide, "GuideConfig.json"), "{\"CoreFeatureIntro\": false, \"OperationIntro\": false}");
                File.WriteAllText(Path.Combine(guide, "DetailGuideConfig.json"), "{\"DetailGuide\": {\"ScenePreivew\": true, \"Transition\": true}, " +
                    "\"BasicOperationGuide\": {\"RotateX\": true, \"RotateY\": true, \"RoteteZ\": true, \"MoveStep\": true}}");
            }
            Environment.SetEnvironmentVariable("TMPDIR", dir);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", roaming);
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(roaming, "unity3d"));
            AppDomain domain = AppDomain.CreateDomain("editor", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                domain.SetData("job", job);
                domain.DoCallBack(StartAndRunJob);
                check(domain);
            }
            finally
            {
                Environment.SetEnvironmentVariable("TMPDIR", tmp);
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
                Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", persistent);
            }
        }

        private static void StartAndRunJob()
        {
            try
            {
                Application.logMessageReceived += (condition, stackTrace, type) => s_Log.Add(condition);
                bool initComplete = false;
                AppManager.OnInitComplete += () => initComplete = true;
                EngineLoop.FixedStep = 0.1f;
                Launcher.Program.RegisterScenes();
                EngineLoop.Start();
                if (!RunUntil(() => initComplete))
                    throw new Exception("The editor did not initialise.");
                ((CrossAppDomainDelegate)AppDomain.CurrentDomain.GetData("job"))();
            }
            catch (Exception e)
            {
                // The job's failure, with what the program logged, as an exception every domain can read.
                throw new Exception(e + "\n--- log:\n" + string.Join("\n", s_Log.Skip(Math.Max(0, s_Log.Count - 60))));
            }
            finally
            {
                Application.Quit();
            }
        }

        // Frames until the outcome, however many it takes: the start and some jobs hand work to threads
        // (the window's restyle after a pause, file reads), which a loaded machine runs late. The ceiling
        // is two minutes.
        internal static bool RunUntil(Func<bool> done)
        {
            System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
            EngineLoop.RunUntil(() => done() || clock.Elapsed.TotalMinutes > 2, float.MaxValue);
            return done();
        }

        internal static void Set(string name, object value)
        {
            AppDomain.CurrentDomain.SetData(name, value);
        }

        internal static List<string> Log { get { return s_Log; } }

        internal static Type EditorType(string name)
        {
            return typeof(AppManager).Assembly.GetType("EltaTix." + name, true);
        }

        internal static string TempPath(string name)
        {
            return Path.Combine(Path.GetTempPath(), "privizo-editor-" + Guid.NewGuid().ToString("N") + "-" + name);
        }

        // The next open or save dialog answers with this path, as the user's pick.
        internal static void PickFile(string path)
        {
            HostStandIn_PickFile(path);
        }

        // The next folder browser answers with this folder, as the user's pick.
        internal static void PickFolder(string path)
        {
            HostStandIn_PickFolder(path);
        }

        private static Transform Canvas { get { return GameObject.FindGameObjectWithTag("MainCanvas").transform; } }

        // The start bar as the main window binds it from its view (shown at the start).
        internal static MonoBehaviour StartMenuBar()
        {
            return UIManager.Instance.GetExistDlg<DlgMain>().transform.Find("EditPanelMask/EditPanel/StartMenuBar").GetComponents<MonoBehaviour>().First(b => b.GetType() == EditorType("StartMenuBar"));
        }

        // The start bar's create button: a blank page after the current one.
        internal static void CreatePage(MonoBehaviour startBar)
        {
            Click(startBar, "LeftContainer/EditCommonPanel/BtnCreatePanel/BtnCreate");
        }

        internal static void Click(MonoBehaviour owner, string path)
        {
            Transform button = owner.transform.Find(path);
            if (button == null)
                throw new Exception(path + " is not under " + owner.name);
            Click(button);
        }

        internal static void Click(Transform button)
        {
            button.GetComponent<Button>().onClick.Invoke();
            EngineLoop.Frame();
        }

        // The title bar's tab list, as the main window's files panel binds it: one tab a file, cloned from its hidden "FileTab".
        internal static MonoBehaviour FileTabList()
        {
            return Canvas.GetComponentsInChildren<MonoBehaviour>().First(b => b.GetType() == EditorType("FileTabList"));
        }

        // The file's tab, found by its shown name.
        internal static Transform Tab(MonoBehaviour tabList, FileInstance file)
        {
            return tabList.transform.Cast<Transform>().First(t => t.gameObject.activeSelf && t.Find("Name").GetComponent<Text>().text == file.FileName);
        }

        // A context menu of the given items, as the editor opens one on a right click.
        internal static void ContextMenu(params object[] items)
        {
            DlgBase menu = UIManager.Instance.Open(EditorType("DlgContextMenu"));
            Type elementType = EditorType("MenuElement");
            var list = (System.Collections.IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elementType));
            foreach (object item in items)
                list.Add(item);
            menu.GetType().GetMethod("CreateMenu").Invoke(menu, new object[] { list });
        }

        internal static object MenuItem(string name, params object[] args)
        {
            return Activator.CreateInstance(EditorType(name), args);
        }

        // Moves the mouse onto the object (a rect's centre, whatever its pivot) and clicks it with the button, through the editor's input module.
        internal static void MouseClick(Transform target, int button = 0)
        {
            var corners = new Vector3[4];
            if (target is RectTransform)
                ((RectTransform)target).GetWorldCorners(corners);
            Input.mousePosition = RectTransformUtility.WorldToScreenPoint(null, target is RectTransform ? (corners[0] + corners[2]) / 2 : target.position);
            EngineLoop.Frame();
            Input.SetMouseButton(button, true);
            EngineLoop.Frame();
            Input.SetMouseButton(button, false);
            EngineLoop.Frame();
        }

        // The open context menu's row showing the text (a split line shows none).
        internal static Transform MenuRow(string text)
        {
            DlgBase menu = UIManager.Instance.GetExistDlg(EditorType("DlgContextMenu"));
            return menu.transform.Cast<Transform>().First(row => row.Find("Container/Name") != null && row.Find("Container/Name").GetComponent<Text>().text == text);
        }

        // The open context menu's row at the index.
        internal static Transform MenuRow(int index)
        {
            return UIManager.Instance.GetExistDlg(EditorType("DlgContextMenu")).transform.GetChild(index);
        }

        internal static void Keys(params KeyCode[] keys)
        {
            foreach (KeyCode key in keys)
                Input.SetKey(key, true);
            EngineLoop.Frame();
            foreach (KeyCode key in keys)
                Input.SetKey(key, false);
            EngineLoop.Frame();
        }

        internal static BaseInstance ExtendFile(string name)
        {
            return new ItemExtendFile(new ItemDataExtendFile { fileName = name });
        }

        // Each page's items, by their file names.
        internal static string[][] Items(FileInstance file)
        {
            var pages = new List<string[]>();
            for (int i = 0; i < file.PageCount; i++)
                pages.Add(file.GetPage(i).ListItems.Select(item => ((ItemDataExtendFile)item.Data).fileName).ToArray());
            return pages.ToArray();
        }

        internal static string[] PageIds(FileInstance file)
        {
            var ids = new List<string>();
            for (int i = 0; i < file.PageCount; i++)
                ids.Add(file.GetPage(i).PageID);
            return ids.ToArray();
        }
    }
}
