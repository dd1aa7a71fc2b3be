using System;
using System.Runtime.InteropServices;
using _3DPPT_IMAGE_PLUGIN;
using Autofac;
using GalroRo;
using PriviZo.PPTFile;
using PriviZo.Tests.Document;
using PriviZo.Tests.Images;
using PriviZo.Tests.Plugins;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace PriviZo.Tests.Editor
{
    // The editor as the insert and edit jobs find it: a Windows player (its file picker and host calls go to
    // stubs/WindowsHost), the plug-in modules started, and one open file of two pages, the second current.
    internal sealed class EditSession : IDisposable
    {
        [DllImport("Comdlg32.dll", CharSet = CharSet.Unicode)]
        private static extern void HostStandIn_PickFile(string path);

        public readonly FileInstance File;
        public readonly string Dir;

        public EditSession(string name)
        {
            Assert.NotNull(ModuleLoaderTests.Started);
            EngineLoop.Reset();
            Application.platform = RuntimePlatform.WindowsPlayer;
            Dir = ImageFiles.NewDir("edit-" + name);
            _ = FileManagerTests.s_Initialized.Value;
            DependencyInjection.Container.Resolve<ImageModule>().SetCachePath(Dir);
            FileManager.Instance.Create(true);
            File = FileManager.Instance.CurrentFile;
            FileManager.Instance.CreateBlankPage(File);
            FileManager.Instance.SwitchCurrentPage(File, 1);
        }

        // The user's choice in the next open dialog.
        public static void Pick(string path)
        {
            HostStandIn_PickFile(path);
        }

        // A child at the path under root (made as needed), with the components.
        public static GameObject Node(Transform root, string path, params Type[] components)
        {
            Transform t = root;
            foreach (string name in path.Split('/'))
            {
                Transform child = t.Find(name);
                if (child == null)
                {
                    child = new GameObject(name, typeof(RectTransform)).transform;
                    child.SetParent(t, false);
                }
                t = child;
            }
            foreach (Type type in components)
            {
                if (t.gameObject.GetComponent(type) == null)
                    t.gameObject.AddComponent(type);
            }
            return t.gameObject;
        }

        // The menu bar of the main window's view at root, with its component added as DlgMain's BindMenuBar adds it.
        public static Component Bar(string typeName, string[] buttons, string[] texts)
        {
            var root = new GameObject(typeName, typeof(RectTransform));
            foreach (string path in buttons)
                Node(root.transform, path, typeof(Image), typeof(Button));
            foreach (string path in texts)
                Node(root.transform, path, typeof(Text));
            return root.AddComponent(Type.GetType("EltaTix." + typeName + ", PriviZo", true));
        }

        public static void Click(Component bar, string path)
        {
            ExecuteEvents.Execute(bar.transform.Find(path).gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
        }

        public void Dispose()
        {
            Application.platform = RuntimePlatform.LinuxPlayer;
            FileManager.Instance.CloseFile(File);
        }
    }
}
