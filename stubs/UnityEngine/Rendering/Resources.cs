// Stand-in for Unity's engine (UnityEngine.dll): assets under Resources/ beside the program, each path a JSON view file
// (Resources/<path>.json, or the file at <path> itself) whose first asset of the asked type is returned.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static partial class Resources
    {
        // Each file is read once, so a path gives the same objects every time, as in Unity.
        static readonly Dictionary<string, AssetView> views = new Dictionary<string, AssetView>();
        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        static Object Load(string path, Type type)
        {
            var file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources") + "/" + path;
            file = File.Exists(file + ".json") ? file + ".json" : file;
            if (!File.Exists(file))
                return null;
            AssetView view;
            if (!views.TryGetValue(file, out view))
                views[file] = view = AssetView.Read(File.ReadAllText(file));
            if (view == null)
                return null;
            foreach (var o in view.LoadAll(type))
                return o;
            return null;
        }

        // A reset player loads its assets anew.
        internal static void Reset()
        {
            views.Clear();
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            var operation = new AsyncOperation();
            operation.SetDone();
            return operation;
        }
    }
}
