// Stand-in for Unity's engine (UnityEngine.dll): an asset bundle read from its JSON view file (see README-views.md); loads finish at once.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public partial class AssetBundle : Object
    {
        static readonly Dictionary<string, AssetBundle> loaded = new Dictionary<string, AssetBundle>();
        AssetView view;
        string key;

        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path))
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            return Open(File.ReadAllText(path), Path.GetFullPath(path));
        }

        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            return Open(System.Text.Encoding.UTF8.GetString(binary), null);
        }

        // As in Unity, a bundle that is already loaded and not unloaded cannot be loaded again.
        static AssetBundle Open(string text, string path)
        {
            var view = AssetView.Read(text);
            if (view == null)
            {
                Debug.LogError("Failed to read data for the AssetBundle " + path);
                return null;
            }
            var bundleName = view.root.ContainsKey("bundle") ? (string)view.root["bundle"] : path;
            if (bundleName != null && loaded.ContainsKey(bundleName))
            {
                Debug.LogError("The AssetBundle '" + bundleName + "' can't be loaded because another AssetBundle with the same files is already loaded.");
                return null;
            }
            var bundle = new AssetBundle { view = view, key = bundleName, name = bundleName != null ? Path.GetFileName(bundleName) : "" };
            if (bundleName != null)
                loaded[bundleName] = bundle;
            return bundle;
        }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            var request = new AssetBundleCreateRequest { assetBundle = LoadFromFile(path) };
            request.SetDone();
            return request;
        }

        public Object mainAsset { get { return view.LoadAll(typeof(Object)).FirstOrDefault(); } }

        public bool Contains(string name)
        {
            return view.Contains(name);
        }

        public Object LoadAsset(string name)
        {
            return view.Load(name, typeof(Object));
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            return (T)view.Load(name, typeof(T));
        }

        public Object[] LoadAllAssets()
        {
            return view.LoadAll(typeof(Object));
        }

        public T[] LoadAllAssets<T>() where T : Object
        {
            return view.LoadAll(typeof(T)).Cast<T>().ToArray();
        }

        public AssetBundleRequest LoadAllAssetsAsync()
        {
            var all = LoadAllAssets();
            var request = new AssetBundleRequest { allAssets = all, asset = all.FirstOrDefault() };
            request.SetDone();
            return request;
        }

        public string[] GetAllScenePaths()
        {
            return AssetView.List(view.root, "scenes").Cast<string>().ToArray();
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (key != null && loaded.ContainsKey(key) && loaded[key] == this)
                loaded.Remove(key);
            // As in Unity, the unloaded bundle object itself is gone (== null from now on).
            m_Destroyed = true;
        }
    }
}
