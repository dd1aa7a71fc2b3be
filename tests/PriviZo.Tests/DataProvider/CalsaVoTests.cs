using System.Collections.Generic;
using Autofac;
using CalsaVoCommon;
using PriviZo.DataProvider.BaseData;
using PriviZo.DataProvider.DataConvert;
using PriviZo.ExtendFileData;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace PriviZo.Tests.DataProvider
{
    // Test-local element, factory and resource list under one tag, as the plug-ins register
    // theirs.
    public class TestElement : BaseInstance
    {
        public override void Create(GameObject parent)
        {
            Root = new GameObject("TestElement");
            base.Create(parent);
        }
    }

    [Register(Singleton = true, As = typeof(IElementFactory), Key = "TestElement")]
    public class TestElementFactory : IElementFactory
    {
        public BaseInstance Create(string buildParam, GameObject parent)
        {
            var element = new TestElement { Data = buildParam.ConvertJsonStringToInstance<BaseData>() };
            element.Create(parent);
            return element;
        }
    }

    [Register(Singleton = true, As = typeof(IResourceElement), Key = "TestElement")]
    public class TestElementResources : IResourceElement
    {
        public List<string> GetElementRes(BaseData itemData)
        {
            return new List<string> { itemData.ResFile, "extra-res" };
        }
    }

    public class CalsaVoTests
    {
        private static GameObject Load(string buildParam, out bool ok)
        {
            bool success = false;
            GameObject node = null;
            CalsaVo.CalsaVo.Instance.Load(buildParam, (done, go) => { success = done; node = go; }, null, null);
            ok = success;
            return node;
        }

        [Fact]
        public void LoadBuildsTheElementFromTagAndJsonThroughTheKeyedFactory()
        {
            EngineLoop.Reset();
            BaseInstanceTests.LoadItemTemplate();
            var data = new ItemDataExtendFile { fileName = "notes.txt", LocalPosition = new Vector3(4f, 5f, 6f) };
            string param = "ItemExtendFile|" + DataConvertUtility.ConvertInstanceToJsonString(data);

            GameObject node = Load(param, out bool ok);

            Assert.True(ok);
            var com = node.GetComponent<CalsaVo.SceneNodeDataComponent>();
            var item = Assert.IsType<ItemExtendFile>(com.Instance);
            Assert.Equal("ItemExtendFile", com.DataTag);
            Assert.Equal(data.Id, com.Data.Id);
            Assert.Same(node.transform, item.Root.transform.parent);
            Assert.Equal(new Vector3(4f, 5f, 6f), item.Root.transform.localPosition);
            Assert.Equal("notes.txt", item.Root.transform.Find("FileName").GetComponent<Text>().text);
            // Saving writes back the build string it was loaded from.
            Assert.Equal(param, CalsaVo.CalsaVo.Instance.GetBuildParam(node));
            Assert.Empty(CalsaVo.CalsaVo.Instance.GetDependResourceIDs(node));
        }

        [Fact]
        public void ResourceIdsComeFromTheResourceElementOfTheTag()
        {
            EngineLoop.Reset();
            string param = "TestElement|" + DataConvertUtility.ConvertInstanceToJsonString(new BaseData { ResFile = "res-1" });

            GameObject node = Load(param, out bool ok);

            Assert.True(ok);
            Assert.Equal(new List<string> { "res-1", "extra-res" }, CalsaVo.CalsaVo.Instance.GetDependResourceIDs(node));
        }

        [Fact]
        public void AnUnregisteredTagOrAParamWithoutBarReportsFailure()
        {
            EngineLoop.Reset();
            Assert.Null(Load("NoSuchItem|{}", out bool unknownOk));
            Assert.False(unknownOk);
            Assert.Null(Load("ItemExtendFile", out bool bareOk));
            Assert.False(bareOk);
        }

        [Fact]
        public void ElementDataThatIsNoJsonReportsFailure()
        {
            EngineLoop.Reset();
            Assert.Null(Load("ItemExtendFile|notes.txt", out bool ok));
            Assert.False(ok);
        }
    }
}
