using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using PriviZo.PPTSceneModule;
using SceneMgr;
using UnityEngine;
using Xunit;

namespace PriviZo.Tests.Scene
{
    public class PPTSceneManagerTests
    {
        // A copy of the shipped themes' config and scene infos, so SaveConfig and Release write there.
        private static string CopyThemes()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            string source = Application.streamingAssetsPath + "/PPTScene";
            foreach (string file in Directory.GetFiles(source + "/Scenes", "*", SearchOption.AllDirectories))
            {
                string target = Path.Combine(dir, "Scenes", file.Substring(source.Length + "/Scenes/".Length));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            File.Copy(source + "/PPTSceneConfig.json", Path.Combine(dir, "PPTSceneConfig.json"));
            return dir;
        }

        private static bool Load(string folder, List<string> reports)
        {
            bool? done = null;
            bool started = PPTSceneManager.Instance.LoadScene(folder, item => reports.Add("start " + item.ItemSceneData.Folder),
                (item, isSuccess) => { reports.Add("complete " + item.ItemSceneData.Folder + " " + isSuccess); done = isSuccess; },
                progress => reports.Add("progress " + progress));
            Assert.True(!started || EngineLoop.RunUntil(() => done != null, 5f));
            return started;
        }

        [Fact]
        public void LoadConfigLoadSceneSaveConfigAndRelease()
        {
            EngineLoop.Reset();
            string dir = CopyThemes();
            var manager = PPTSceneManager.Instance;
            var found = new List<string>();
            manager.LoadConfig(dir, Path.Combine(dir, "Scenes"), item => found.Add(item.ItemSceneData.Folder));
            Assert.Equal(new[] { "Harbour", "Lagoon" }, found);
            Assert.Equal("Harbour", manager.GetDefaultSceneDataFolder());
            Assert.Equal("8a1c5e2d-7b3f-4c9a-b1e4-6d0f2a9c3b57", manager.GetSceneByDataFolder("Lagoon").ItemSceneData.Guid);

            var reports = new List<string>();
            Assert.True(Load("Harbour", reports));
            ItemScene harbour = manager.DefaultScene;
            Assert.Equal(3, harbour.ItemSceneGObj.transform.childCount);
            Assert.NotNull(SceneManager.Instance.GetScene(harbour.SceneID));
            Assert.Null(manager.LoadingingScene);

            Assert.True(Load("Lagoon", reports));
            Assert.Null(harbour.SceneID);
            Assert.Equal("Lagoon", manager.GetDefaultSceneDataFolder());
            Assert.Equal("Reef(Clone)", manager.DefaultScene.ItemSceneGObj.transform.GetChild(0).name);
            Assert.Equal(new[] { "start Harbour", "progress 1", "complete Harbour True", "start Lagoon", "progress 1", "complete Lagoon True" }, reports);
            // The scene already shown is not loaded again.
            Assert.False(Load("Lagoon", reports));
            Assert.Equal(6, reports.Count);

            manager.SaveConfig(dir);
            JObject saved = JObject.Parse(File.ReadAllText(Path.Combine(dir, "PPTSceneConfig.json")));
            Assert.Equal("Lagoon", (string)saved["DefaultScene"]["Folder"]);
            Assert.Equal(new[] { "Harbour", "Lagoon" }, saved["Scenes"].Select(s => (string)s["Folder"]));
            Assert.Equal(new[] { "Harbour", "Lagoon" }, saved["Scenes"].Select(s => (string)s["Name"]));

            string sceneId = manager.GetDefaultSceneId();
            manager.Release();
            Assert.Null(manager.DefaultScene);
            Assert.Null(manager.GetSceneByDataFolder("Harbour"));
            Assert.Null(SceneManager.Instance.GetScene(sceneId));
            Assert.Equal(0, AdditivePPTSceneManager.Instance.GetPartNum());
        }

        [Fact]
        public void UnknownFolderIsNotLoaded()
        {
            EngineLoop.Reset();
            string dir = CopyThemes();
            var manager = PPTSceneManager.Instance;
            manager.LoadConfig(dir, Path.Combine(dir, "Scenes"), item => { });
            var reports = new List<string>();

            Assert.False(Load("Nowhere", reports));
            Assert.Empty(reports);
            Assert.Null(manager.DefaultScene.SceneID);
            manager.Release();
        }

        [Fact]
        public void ThemeWithoutASceneCompletesAsFailed()
        {
            EngineLoop.Reset();
            string dir = CopyThemes();
            string reef = Path.Combine(dir, "Scenes", "Reef");
            Directory.CreateDirectory(reef);
            File.WriteAllText(Path.Combine(reef, "SceneInfo.json"), "{\"Guid\":\"0d9e1f2a-3b4c-4d5e-8f60-718293a4b5c6\",\"LoadType\":\"Temporary\"}");
            var manager = PPTSceneManager.Instance;
            manager.LoadConfig(dir, Path.Combine(dir, "Scenes"), item => { });
            Assert.NotNull(manager.AddItemScene(reef));
            var reports = new List<string>();

            Assert.True(Load("Reef", reports));
            Assert.Equal(new[] { "start Reef", "complete Reef False" }, reports);
            Assert.Null(manager.DefaultScene.ItemSceneGObj);
        }

        [Fact]
        public void TemporarySceneIsNotSavedAndReleaseDeletesItsFolder()
        {
            string dir = CopyThemes();
            string temp = Path.Combine(dir, "Scenes", "Upload");
            Directory.CreateDirectory(temp);
            File.WriteAllText(Path.Combine(temp, "SceneInfo.json"), "{\"Guid\":\"5e6f7a8b-9c0d-4e1f-a2b3-c4d5e6f7a8b9\",\"LoadType\":\"Temporary\"}");
            var found = new List<string>();
            var manager = PPTSceneManager.Instance;
            File.WriteAllText(Path.Combine(dir, "PPTSceneConfig.json"), "{\"DefaultScene\":{\"Folder\":\"Upload\"},\"Scenes\":[{\"Folder\":\"Upload\"},{\"Folder\":\"Lagoon\"}]}");

            manager.LoadConfig(dir, Path.Combine(dir, "Scenes"), item => found.Add(item.ItemSceneData.Folder));
            Assert.Equal(new[] { "Upload", "Lagoon" }, found);
            Assert.Equal("Upload", manager.GetDefaultSceneDataFolder());
            manager.SaveConfig(Path.Combine(dir, "PPTSceneConfig.json"));
            JObject saved = JObject.Parse(File.ReadAllText(Path.Combine(dir, "PPTSceneConfig.json")));
            Assert.Equal("Lagoon", (string)saved["DefaultScene"]["Folder"]);
            Assert.Single(saved["Scenes"]);

            manager.Release();
            Assert.False(Directory.Exists(temp));
            Assert.True(Directory.Exists(Path.Combine(dir, "Scenes", "Lagoon")));
        }
    }
}
