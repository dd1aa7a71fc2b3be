using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autofac;
using CalsaVoCommon;
using PriviZo.DataProvider.DataConvert;
using PriviZo.Model;
using RenleNix.TomatoModule;
using Tomato.Modularity;
using UnityEngine;
using Xunit;

namespace PriviZo.Tests.Models
{
    // The 3D model element as the editor makes it: the module of PriviZoModelPlugin/ started by the
    // module loader with the shipped ThirdPlugins/3DModel/assimp.ab, its factory by the key
    // "ItemModel" from the container builds ItemModel (PriviZoModel/), which loads the model file,
    // fits it and raises its import events through ModelEventManager.
    public class ItemModelTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "model-" + Guid.NewGuid().ToString("N"));
        private readonly List<ModelEventArgs> events = new List<ModelEventArgs>();
        private readonly List<string> log = new List<string>();

        public ItemModelTests()
        {
            EngineLoop.Reset();
            Directory.CreateDirectory(dir);
            var catalog = new StaticModuleCatalog();
            catalog.Load();
            ModuleInfo info = catalog.Modules.Single(m => m.ModuleName == "3DPPT_Model3DPlugin");
            var builder = new ContainerBuilder();
            builder.RegisterType(Type.GetType(info.ModuleType, true));
            new StaticLoadModuleInitializer(builder.Build()).Initialize(info, null);
            ModelEventManager.Instance.OnModelEventImport += OnImport;
            Application.logMessageReceived += OnLog;
        }

        public void Dispose()
        {
            ModelEventManager.Instance.OnModelEventImport -= OnImport;
            Application.logMessageReceived -= OnLog;
        }

        private void OnImport(object sender, ModelEventArgs e)
        {
            events.Add(e);
        }

        private void OnLog(string condition, string stackTrace, LogType type)
        {
            log.Add(condition);
        }

        private static IElementFactory Factory
        {
            get { return DependencyInjection.Container.ResolveKeyed<IElementFactory>("ItemModel"); }
        }

        private static string Build(ItemDataModel data)
        {
            return DataConvertUtility.ConvertInstanceToJsonString(data);
        }

        // A base 2 wide, 1 high and 1 deep, and a tower on it up to 4: the whole is 2 x 4 x 1 with
        // its centre at (1, 2, 0.5).
        private string WriteHouse(string name)
        {
            string path = Path.Combine(dir, name);
            File.WriteAllText(path, "o Base\nv 0 0 0\nv 2 0 0\nv 2 1 0\nv 0 1 1\nf 1 2 3 4\n"
                + "o Tower\nv 0 1 0\nv 1 1 0\nv 1 4 1\nf 5 6 7\n");
            return path;
        }

        private string WriteClipBundle(string name, string clip, float length)
        {
            string path = Path.Combine(dir, name);
            File.WriteAllText(path, "{ \"bundle\": \"" + name + "\", \"assets\": [ { \"name\": \"" + clip
                + "\", \"type\": \"AnimationClip\", \"fields\": { \"length\": " + length.ToString(System.Globalization.CultureInfo.InvariantCulture) + " } } ] }");
            return path;
        }

        [Fact]
        public void AnObjModelIsLoadedFittedToThePreviewSizeAndCentred()
        {
            var page = new GameObject("page");
            var data = new ItemDataModel { AbsolutePath = WriteHouse("house.obj"), modelProgres = ItemDataModel.ModelProgres.YES, nTotalNum = 2, extData = "slide 3" };

            var item = (ItemModel)Factory.Create(Build(data), page);

            Transform root = item.Root.transform;
            Assert.Same(page.transform, root.parent);
            Transform model = root.Find("house");
            Assert.Equal(new[] { "Base", "Tower" }, new[] { model.GetChild(0).name, model.GetChild(1).name });
            Assert.Equal(4, model.Find("Base").GetComponent<MeshFilter>().sharedMesh.vertexCount);
            // The longest side, 4, is fitted to 130.
            Assert.Equal(new Vector3(32.5f, 32.5f, 32.5f), root.localScale);
            Assert.Equal(root.localScale, item.ItemModelData.LocalScale);
            var box = root.GetComponent<BoxCollider>();
            Assert.Equal(new Vector3(2f, 4f, 1f), box.size);
            Assert.Equal(Vector3.zero, box.center);
            Assert.Equal(new Vector3(-1f, -2f, -0.5f), model.localPosition);
            Assert.NotNull(root.GetComponent<AnimationPlayer>());
            Assert.Equal(new[] { ImportTypeEnum.StartImport, ImportTypeEnum.Success }, events.ConvertAll(e => e.ImportType).ToArray());
            Assert.Equal(2, events[0].nTotalNum);
            Assert.Equal("slide 3", events[1].extData);
        }

        [Fact]
        public void ASavedScaleIsKeptAndTheBoxFollowsTheFile()
        {
            var page = new GameObject("page");
            string path = Path.Combine(dir, "Flat.OBJ");
            File.WriteAllText(path, "v -3 0 0\nv 3 0 0\nv 3 1 0\nv -3 1 0\nf 1 2 3 4\n");
            var data = new ItemDataModel { AbsolutePath = path, LocalScale = new Vector3(2f, 2f, 2f), LocalPosition = new Vector3(5f, 0f, 0f) };

            var item = (ItemModel)Factory.Create(Build(data), page);

            Transform root = item.Root.transform;
            Assert.Equal(new Vector3(2f, 2f, 2f), root.localScale);
            Assert.Equal(new Vector3(5f, 0f, 0f), root.localPosition);
            var box = root.GetComponent<BoxCollider>();
            Assert.Equal(new Vector3(6f, 1f, 0f), box.size);
            Assert.Equal(Vector3.zero, box.center);
            Assert.Equal(new Vector3(0f, -0.5f, 0f), root.Find("Flat").localPosition);
            Assert.Equal(ImportTypeEnum.Success, events[0].ImportType);
        }

        [Fact]
        public void EachItemOfABundleModelGetsItsOwnCopy()
        {
            var page = new GameObject("page");
            string path = Path.Combine(dir, "car.ab");
            File.WriteAllText(path, "{ \"bundle\": \"car.ab\", \"assets\": [ { \"name\": \"Paint\", \"type\": \"Texture2D\" },"
                + " { \"name\": \"Car\", \"type\": \"GameObject\", \"children\": [ { \"name\": \"Body\" }, { \"name\": \"Wheel\" } ] } ] }");

            var first = (ItemModel)Factory.Create(Build(new ItemDataModel { AbsolutePath = path }), page);
            var second = (ItemModel)Factory.Create(Build(new ItemDataModel { AbsolutePath = path }), page);
            EngineLoop.Frames(3);

            Transform car = first.Root.transform.GetChild(0);
            Assert.Equal(2, car.childCount);
            Assert.Equal("Wheel", car.GetChild(1).name);
            Assert.True(car.gameObject.activeInHierarchy);
            Assert.NotSame(car, second.Root.transform.GetChild(0));
            Assert.Equal(2, events.FindAll(e => e.ImportType == ImportTypeEnum.Success && e.FilePath == path).Count);
        }

        [Fact]
        public void AMissingModelFileRaisesFailAndLeavesAnEmptyItem()
        {
            var page = new GameObject("page");
            var data = new ItemDataModel { AbsolutePath = Path.Combine(dir, "gone.obj"), extData = "slide 1" };

            var item = (ItemModel)Factory.Create(Build(data), page);

            Assert.Equal(0, item.Root.transform.childCount);
            Assert.Single(events);
            Assert.Equal(ImportTypeEnum.Fail, events[0].ImportType);
            Assert.Equal("slide 1", events[0].extData);
        }

        [Fact]
        public void AMissingBundleCompletesAsFailWithItsPath()
        {
            var page = new GameObject("page");
            string path = Path.Combine(dir, "gone.ab");

            Factory.Create(Build(new ItemDataModel { AbsolutePath = path }), page);

            Assert.Single(events);
            Assert.Equal(ImportTypeEnum.Fail, events[0].ImportType);
            Assert.Equal(path, events[0].FilePath);
        }

        [Fact]
        public void ABundleWithoutAModelRaisesFailEachTimeItIsLoaded()
        {
            var page = new GameObject("page");
            string path = Path.Combine(dir, "paint.ab");
            File.WriteAllText(path, "{ \"bundle\": \"paint.ab\", \"assets\": [ { \"name\": \"Paint\", \"type\": \"Texture2D\" } ] }");

            Factory.Create(Build(new ItemDataModel { AbsolutePath = path }), page);
            EngineLoop.Frames(3);
            Factory.Create(Build(new ItemDataModel { AbsolutePath = path }), page);
            EngineLoop.Frames(3);

            Assert.Equal(2, events.FindAll(e => e.ImportType == ImportTypeEnum.Fail && e.FilePath == path).Count);
        }

        [Fact]
        public void AFileThatIsNoBundleRaisesFail()
        {
            var page = new GameObject("page");
            string path = Path.Combine(dir, "house.stl");
            File.WriteAllText(path, "solid house\nendsolid house\n");

            Factory.Create(Build(new ItemDataModel { AbsolutePath = path }), page);
            EngineLoop.Frames(3);

            Assert.Single(events);
            Assert.Equal(ImportTypeEnum.Fail, events[0].ImportType);
        }

        [Fact]
        public void TheFactoryRefusesAnEmptyBuildStringAndAMissingParent()
        {
            Assert.Throws<ArgumentNullException>(() => Factory.Create(string.Empty, new GameObject("page")));
            Assert.Throws<ArgumentNullException>(() => Factory.Create(Build(new ItemDataModel()), null));
        }

        [Fact]
        public void TheModelsClipsLoadAndPlayInTheGivenOrder()
        {
            var page = new GameObject("page");
            var walk = new ThreeDModelAnimItemInfo { title = "Walk", identifier = "walk", physicPath = "file://" + WriteClipBundle("walk.ab", "WalkClip", 0.5f) };
            var wave = new ThreeDModelAnimItemInfo { title = "Wave", identifier = "wave", physicPath = WriteClipBundle("wave.ab", "WaveClip", 0.25f) };
            var anim = new ThreeDModelAnimInfo("house", "House") { defaultAnimItem = walk };
            anim.animItems.Add(walk);
            anim.animItems.Add(wave);
            var data = new ItemDataModel { AbsolutePath = WriteHouse("house.obj"), model3DAnimInfo = anim };

            var item = (ItemModel)Factory.Create(Build(data), page);
            var player = item.Root.GetComponent<AnimationPlayer>();
            EngineLoop.Frames(5);
            bool done = false;
            float start = Time.time;
            player.PlayAnims(new List<ThreeDModelAnimItemInfo> { wave, new ThreeDModelAnimItemInfo { title = "Jump", identifier = "jump" }, walk }, () => done = true);

            Assert.True(EngineLoop.RunUntil(() => done, 5f));
            Assert.True(Time.time - start >= 0.75f);
            Assert.Equal(new[] { "play animation:Wave", "Model does not has this animation:Jump", "play animation:Walk" },
                log.FindAll(l => l.StartsWith("play animation") || l.StartsWith("Model does not")));
        }

        [Fact]
        public void StoppingASequenceEndsItWithoutItsCallback()
        {
            var page = new GameObject("page");
            var walk = new ThreeDModelAnimItemInfo { title = "Walk", identifier = "walk", physicPath = WriteClipBundle("walk.ab", "WalkClip", 1f) };
            var wave = new ThreeDModelAnimItemInfo { title = "Wave", identifier = "wave", physicPath = WriteClipBundle("wave.ab", "WaveClip", 1f) };
            var anim = new ThreeDModelAnimInfo("house", "House") { defaultAnimItem = walk };
            anim.animItems.Add(walk);
            anim.animItems.Add(wave);
            var item = (ItemModel)Factory.Create(Build(new ItemDataModel { AbsolutePath = WriteHouse("house.obj"), model3DAnimInfo = anim }), page);
            var player = item.Root.GetComponent<AnimationPlayer>();
            EngineLoop.Frames(5);
            bool done = false;

            player.PlayAnims(new List<ThreeDModelAnimItemInfo> { walk, wave }, () => done = true);
            EngineLoop.RunFor(0.5f);
            player.Stop();
            EngineLoop.RunFor(2f);

            Assert.False(done);
            Assert.Equal(new[] { "play animation:Walk" }, log.FindAll(l => l.StartsWith("play animation")));
        }
    }
}
