using System;
using System.IO;
using System.Linq;
using System.Text;
using Autofac;
using CalsaVoCommon;
using PriviZo.DataProvider.BaseData;
using PriviZo.DataProvider.DataConvert;
using PriviZo.MediaComponent;
using RenleNix.TomatoModule;
using UnityEngine;

namespace PriviZo.Tests.Media
{
    // Media files made by the tests, and the media module and factories as the program reaches them.
    internal static class MediaFiles
    {
        internal static readonly string Dir = Path.Combine(Path.GetTempPath(), "privizo-media-" + System.Diagnostics.Process.GetCurrentProcess().Id);

        // An MP4's boxes as the player reads them: the movie header's duration, a video track of
        // width x height (none when 0) and a sound track.
        internal static string WriteMp4(string name, double seconds, int width, int height, string dir = null)
        {
            var mvhd = new byte[100];
            Put(mvhd, 12, 1000);
            Put(mvhd, 16, (uint)(seconds * 1000));
            var tkhd = new byte[84];
            Put(tkhd, 76, (uint)width << 16);
            Put(tkhd, 80, (uint)height << 16);
            var moov = Box("moov", Box("mvhd", mvhd),
                Box("trak", Box("tkhd", tkhd), Box("mdia", Box("hdlr", Hdlr(width > 0 ? "vide" : "soun")))),
                Box("trak", Box("tkhd", new byte[84]), Box("mdia", Box("hdlr", Hdlr("soun")))));
            string path = Path.Combine(dir ?? Dir, name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, Box("ftyp", Encoding.ASCII.GetBytes("isom\0\0\0\0")).Concat(moov).ToArray());
            return path;
        }

        internal static string WriteText(string name, string text)
        {
            Directory.CreateDirectory(Dir);
            string path = Path.Combine(Dir, name);
            File.WriteAllText(path, text);
            return path;
        }

        private static byte[] Hdlr(string handler)
        {
            return new byte[8].Concat(Encoding.ASCII.GetBytes(handler)).Concat(new byte[13]).ToArray();
        }

        private static byte[] Box(string type, params byte[][] payload)
        {
            var body = payload.SelectMany(p => p).ToArray();
            var box = new byte[8 + body.Length];
            Put(box, 0, (uint)box.Length);
            Encoding.ASCII.GetBytes(type).CopyTo(box, 4);
            body.CopyTo(box, 8);
            return box;
        }

        private static void Put(byte[] b, int at, uint v)
        {
            b[at] = (byte)(v >> 24);
            b[at + 1] = (byte)(v >> 16);
            b[at + 2] = (byte)(v >> 8);
            b[at + 3] = (byte)v;
        }

        internal static string WritePng(string name, int width, int height)
        {
            Directory.CreateDirectory(Dir);
            string path = Path.Combine(Dir, name);
            using (var bitmap = new System.Drawing.Bitmap(width, height))
                bitmap.Save(path, System.Drawing.Imaging.ImageFormat.Png);
            return path;
        }

        // A program start: the engine reset, and the media hubs and lists without the items of
        // the tests before.
        internal static void FreshStart()
        {
            EngineLoop.Reset();
            ItemManager.Instance.DicItemVideo.Clear();
            ItemManager.Instance.DicItemAudio.Clear();
            MediaModuleEvent.OnEnterEditEvent.RemoveAllListeners();
            MediaModuleEvent.OnEnterPlayEvent.RemoveAllListeners();
            MediaModuleEvent.OnKeyBoardEvent.RemoveAllListeners();
            MediaModuleEvent.OnMouseEvent.RemoveAllListeners();
            MediaModuleEvent.OnCustomGizmoOprateStartEvent.RemoveAllListeners();
            MediaModuleEvent.OnCustomGizmoOprateEndEvent.RemoveAllListeners();
            MediaModule.Instance.CurPPTState = PPT_MODE.EDIT_MODE;
            LoadMediaModule();
        }

        // The loader starts the media plug-in module by its name, as the shell does with its modules.
        internal static void LoadMediaModule()
        {
            var catalog = new StaticModuleCatalog();
            catalog.Load();
            var manager = new StaticLoadModuleManager(new StaticLoadModuleInitializer(DependencyInjection.Container), catalog);
            manager.LoadModule("3DPPT_MEDIA_PLUGIN", null);
        }

        // CalsaVo's way to an element: the factory registered under the element's tag.
        internal static T Create<T>(string key, BaseData data, GameObject page) where T : BaseInstance
        {
            var factory = DependencyInjection.Container.ResolveKeyed<IElementFactory>(key);
            return (T)factory.Create(DataConvertUtility.ConvertInstanceToJsonString(data), page);
        }
    }
}
