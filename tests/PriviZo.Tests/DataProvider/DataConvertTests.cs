using System.Collections.Generic;
using Newtonsoft.Json;
using PriviZo.DataProvider.BaseData;
using PriviZo.DataProvider.DataConvert;
using PriviZo.ExtendFileData;
using PriviZo.PPTFile;
using UnityEngine;
using Xunit;

namespace PriviZo.Tests.DataProvider
{
    // Test-local data with the attributes that the parts' element classes carry.
    public class MarkedData : BaseData
    {
        public string Name;

        [Regardless]
        public GameObject RuntimeObject;

        [Regardless]
        public bool HasName => Name != null;

        [CloneCopy]
        private Texture preview;

        public BaseData Inner;

        public Texture Preview { get { return preview; } }

        public void SetPreview(Texture texture)
        {
            preview = texture;
        }
    }

    public class DataConvertTests
    {
        [Fact]
        public void FileDataRoundTripsThroughJsonAsTheFactoryReadsIt()
        {
            var data = new FileData { sceneThemeId = "theme-7", imageScenePath = "bg.png", Width = 1280, Height = 720 };
            data.LocalPosition = new Vector3(1f, 2f, 3f);
            data.LocalRotation = new Vector3(0f, 90f, 0f);
            data.historyColors.Add(new Color32(10, 20, 30, 255));

            // CalsaVo writes the data as its BaseData; FileFactory (PriviZoPPTFilePlugin/) reads it back as FileData.
            BaseData asBase = data;
            string json = DataConvertUtility.ConvertInstanceToJsonString(asBase);
            FileData back = DataConvertUtility.ConvertJsonStringToInstance<FileData>(json);

            Assert.Equal(data.Id, back.Id);
            Assert.Equal("theme-7", back.sceneThemeId);
            Assert.Equal(new Vector3(1f, 2f, 3f), back.LocalPosition);
            Assert.Equal(new Vector3(0f, 90f, 0f), back.LocalRotation);
            Assert.Equal(Vector3.one, back.LocalScale);
            Assert.Equal(1280f, back.Width);
            Assert.Equal((byte)20, Assert.Single(back.historyColors).g);
        }

        [Fact]
        public void ClipboardCopyOfElementDataIsADeepCopyOfItsOwnType()
        {
            var data = new ItemDataExtendFile { fileName = "a.txt", AbsolutePath = "/tmp/a.txt" };
            data.ExtraPropDic["rawid"] = "r1";

            // The editor's ClipboardCopy copies an item's data through this helper, which takes Clone.
            var copy = Assert.IsType<ItemDataExtendFile>(SylaTec.DataConvertHelper.CopyTargetObject(data));
            copy.ExtraPropDic.Clear();

            Assert.NotSame(data, copy);
            Assert.Equal("a.txt", copy.fileName);
            Assert.Equal(data.Id, copy.Id);
            Assert.Equal("r1", data.ExtraPropDic["rawid"]);
            Assert.Null(DataConvertUtility.ConvertToInstance(null));
        }

        [Fact]
        public void RegardlessIsLeftOutCloneCopyKeepsTheReferenceAndBaseTypedMembersKeepTheirType()
        {
            var texture = new Texture2D(2, 2);
            var data = new MarkedData { Name = "n", RuntimeObject = new GameObject("runtime"), Inner = new FileData { sceneThemeId = "t" } };

            data.SetPreview(texture);
            string json = DataConvertUtility.ConvertInstanceToJsonString(data);
            Assert.DoesNotContain("RuntimeObject", json);
            Assert.DoesNotContain("HasName", json);

            var copy = (MarkedData)DataConvertUtility.ConvertToInstance(data);
            Assert.Null(copy.RuntimeObject);
            Assert.Same(texture, copy.Preview);
            Assert.Equal("t", Assert.IsType<FileData>(copy.Inner).sceneThemeId);
        }

        [Fact]
        public void BrokenJsonThrowsForTheFactoryCallerToCatch()
        {
            Assert.ThrowsAny<JsonException>(() => DataConvertUtility.ConvertJsonStringToInstance<FileData>("{\"Id\":"));
        }
    }
}
