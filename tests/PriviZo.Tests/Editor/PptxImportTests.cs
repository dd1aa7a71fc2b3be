using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using _3DPPT_IMAGE;
using GalroRo;
using ND3DPPTCommon;
using Newtonsoft.Json;
using Justify = PriviZo.FlyingText3D.Justify;
using PriviZo.FlyingText3D.ItemText;
using PriviZo.Hyperlink;
using PriviZo.PPTFile;
using PriviZo.PPTPage;
using PriviZo.PPTParse;
using PriviZo.Tests.Document;
using PriviZo.Tests.FlyingText3D;
using PriviZo.Tests.Images;
using SylaTec.LO;
using UnityEngine;
using Xunit;

namespace PriviZo.Tests.Editor
{
    public class PptxImportTests : IDisposable
    {
        // The editor's start (AppManager.Init_LOModule) sets the parser up once, after the file manager.
        private static readonly Lazy<bool> s_Initialized = new Lazy<bool>(() =>
        {
            _ = FileManagerTests.s_Initialized.Value;
            LOParseManager.Instance.Initialize(DocumentTests.TempPath("lo"));
            return true;
        });

        private readonly List<string> _completedPages = new List<string>();
        private int _completed;
        private int _broken;

        private void Start()
        {
            // The text and image modules as the program's loader starts them
            TextTests.StartTextModule();
            ImageItemTests.StartImageModule("pptx");
            _ = s_Initialized.Value;
            // The engine's reset ended the render loop of an earlier test's file; a closed file stops it so.
            LORenderManager.Instance.StopRenderTask();
            // The editor's start makes the main-thread dispatcher before any work is queued.
            _ = Loom.Current;
            LOParseManager.Instance.OnParsePageCompletedEvent += OnPageCompleted;
            LOParseManager.Instance.OnParseCompletedEvent += OnCompleted;
            LOParseManager.Instance.OnFileBrokenEvent += OnBroken;
        }

        private void OnPageCompleted(string fileId, string pageId) { _completedPages.Add(pageId); }
        private void OnCompleted(object sender, EventArgs e) { _completed++; }
        private void OnBroken(object sender, EventArgs e) { _broken++; }

        public void Dispose()
        {
            LOParseManager.Instance.OnParsePageCompletedEvent -= OnPageCompleted;
            LOParseManager.Instance.OnParseCompletedEvent -= OnCompleted;
            LOParseManager.Instance.OnFileBrokenEvent -= OnBroken;
        }

        private static Vector3 Center(float x, float y, float width, float height)
        {
            // Page coordinates of a 960 x 540 slide, from its centre, y up
            return new Vector3(x + width / 2 - 480f, 270f - (y + height / 2), 0f);
        }

        [Fact]
        public void APptxOpensAsANewFileWithAPageASlideAndItsTextPictureAndShapeAsItems()
        {
            Start();
            string path = DocumentTests.TempPath("deck.pptx");
            PptxDeck.Write(path);
            int filesBefore = FileManager.Instance.FileCount;

            Assert.Equal(string.Empty, EltaTix.OpenFile.Open(path));
            Assert.True(EngineLoop.RunUntil(() => _completed > 0, 10f));

            FileInstance file = FileManager.Instance.CurrentFile;
            // It shows its first page
            Assert.Equal(0, file.CurrentPageIndex);
            Assert.Equal(filesBefore + 1, FileManager.Instance.FileCount);
            Assert.Equal(Path.GetFileNameWithoutExtension(path), file.FileName);
            Assert.Equal(2, file.PageCount);
            Assert.Equal(new[] { file.GetPage(0).PageID, file.GetPage(1).PageID }, _completedPages);
            Assert.Equal(new[] { 960f, 540f }, new[] { file.GetPage(0).Data.Width, file.GetPage(0).Data.Height });

            // Slide 1: the title (its box from the layout), the picture, and the rectangle drawn as a picture.
            ItemText title = Assert.Single(file.GetPage(0).ListItems.OfType<ItemText>());
            Assert.Equal("Quarterly Report", title.Text);
            Assert.Equal(Center(36, 18, 888, 90).x, title.Data.LocalPosition.x, 2);
            Assert.Equal(Center(36, 18, 888, 90).y, title.Data.LocalPosition.y, 2);
            Assert.Equal(Justify.Center, title.ParagraphInfo[0].justify);
            Assert.Equal(44f, title.ParagraphInfo[0].charInfos[0].richInfo.size);
            Assert.True(title.ParagraphInfo[0].charInfos[0].richInfo.isBold);
            Assert.Equal(new Color32(192, 0, 0, 255), title.ParagraphInfo[0].charInfos[0].richInfo.textFilling.color);

            List<ItemImageComp> images = file.GetPage(0).ListItems.OfType<ItemImageComp>().ToList();
            Assert.Equal(2, images.Count);
            ItemImageComp picture = images.Single(i => i.Data.Width == 320f);
            Assert.Equal(Center(100, 150, 320, 240).x, picture.Data.LocalPosition.x, 2);
            Assert.Equal(Center(100, 150, 320, 240).y, picture.Data.LocalPosition.y, 2);
            Assert.Equal(PptxDeck.PictureBytes(), File.ReadAllBytes(picture.Data.AbsolutePath));
            ItemImageComp rectangle = images.Single(i => i.Data.Width != 320f);
            Assert.Equal(Center(500, 200, 200, 100).x, rectangle.Data.LocalPosition.x, 2);
            using (var drawn = new System.Drawing.Bitmap(rectangle.Data.AbsolutePath))
            {
                System.Drawing.Color middle = drawn.GetPixel(drawn.Width / 2, drawn.Height / 2);
                Assert.Equal(new[] { 0x00, 0xB0, 0x50 }, new int[] { middle.R, middle.G, middle.B });
            }

            // Slide 2: one text box of two paragraphs, the first a jump to slide 1, the second centred and in italics.
            ItemText text = Assert.IsType<ItemText>(Assert.Single(file.GetPage(1).ListItems));
            Assert.Equal("Second page\nLine two", text.Text);
            Assert.Equal(2, text.ParagraphInfo.Count);
            Assert.Equal(24f, text.ParagraphInfo[0].charInfos[0].richInfo.size);
            Assert.Equal(0, Assert.IsType<HyperlinkSwitchPageData>(text.ParagraphInfo[0].charInfos[0].hyperlinkInfo.hyperlinkData).PageIndex);
            Assert.True(text.ParagraphInfo[1].charInfos[0].richInfo.isItalic);
            Assert.Equal(Center(80, 300, 400, 60).y, text.Data.LocalPosition.y, 2);
            Assert.Equal(0, _broken);
        }

        // A table's picture comes from the render SDK (stubs/WindowsHost's stand-in), which a Windows player's start
        // loads (LORenderManager.Init); its page is done once the picture is back.
        [Fact]
        public void APageHoldingATableIsDoneWithTheTablesItemAndAPictureOfItsSize()
        {
            Start();
            Application.platform = RuntimePlatform.WindowsPlayer;
            RenderSdkApi.Load();
            Application.platform = RuntimePlatform.LinuxPlayer;
            // Real time: the picture comes back from the SDK's own thread.
            EngineLoop.FixedStep = 0f;
            string path = DocumentTests.TempPath("table.pptx");
            PptxDeck.WriteWithTable(path, 2, 3, 100, 400, 300, 90);

            Assert.Equal(string.Empty, EltaTix.OpenFile.Open(path));
            Assert.True(EngineLoop.RunUntil(() => _completed > 0, 10f), "not done");
            PageInstance page = FileManager.Instance.CurrentFile.GetPage(0);
            Assert.Contains(page.PageID, _completedPages);
            var table = Assert.Single(page.ListItems.OfType<PriviZo.Form.ItemFormComp>());
            Assert.Contains("viewBox=\"0 0 300 90\"", table.itemDataForm.svgContent);
        }

        [Fact]
        public void ACorruptPptxIsReportedBrokenAndNothingIsOpened()
        {
            Start();
            string path = DocumentTests.TempPath("broken.pptx");
            File.WriteAllText(path, "not a package");
            int filesBefore = FileManager.Instance.FileCount;

            Assert.Equal(string.Empty, EltaTix.OpenFile.Open(path));
            Assert.True(EngineLoop.RunUntil(() => _broken > 0, 10f));
            EngineLoop.RunFor(0.5f);

            Assert.Equal(1, _broken);
            Assert.Equal(0, _completed);
            Assert.Equal(filesBefore, FileManager.Instance.FileCount);
        }
    
        private static LOSlideTextData TextBox(string text, float size, bool bold, string color, float x, float y)
        {
            var charAttr = new CharAttrSet { startIndex = 0, endIndex = text.Length, size = size, isBold = bold, textPosition = "0%" };
            charAttr.FillInfo.type = NSVGImporter.Data.FillType.Color;
            charAttr.FillInfo.colorInfo.color = color;
            var paragraph = new TextParagraphInfo { startIndex = 0, endIndex = text.Length - 1, adjust = "start" };
            paragraph.charAttrSetList.Add(charAttr);
            var textInfo = new TextStandardInfo { textContent = text, textFontSize = size, textColor = color };
            textInfo.textParagraphInfoList.Add(paragraph);
            var textData = new LOSlideTextData { xmlId = "2", TextInfo = textInfo, rect = new SlideRect { x = x, y = y, width = 300f, height = 50f } };
            textData.LineInfo.type = LineInfo.LineType.No;
            return textData;
        }

        // LOSaveFactory.SaveFile hands the file data to the parser's Save; its answer reaches the editor as
        // the current file's save.
        [Fact]
        public void SavedSlidesAreWrittenAsAPptxThatOpensAgainAndAFailedSaveIsReported()
        {
            Start();
            if (FileManager.Instance.CurrentFile == null)
            {
                FileManager.Instance.Create(true);
            }
            string picture = DocumentTests.TempPath("picture.png");
            File.WriteAllBytes(picture, PptxDeck.PictureBytes());
            string saved = DocumentTests.TempPath("saved.pptx");
            var data = new PPTParseModule.SaveData { fileId = Guid.NewGuid().ToString(), savePath = saved };
            data.slideList.Add(new LOSlideData { PageData = new LOSlidePageData { Width = 720f, Height = 540f } });
            data.slideList[0].ItemList.Add(TextBox("Agenda", 32f, true, "#1F4E79", 60f, 40f));
            data.slideList[0].ItemList.Add(new LOSlideImageData { xmlId = "3", imagePath = picture, IsValid = true, rect = new SlideRect { x = 200f, y = 150f, width = 160f, height = 120f } });
            data.slideList.Add(new LOSlideData { PageData = new LOSlidePageData { Width = 720f, Height = 540f } });
            data.slideList[1].ItemList.Add(TextBox("Thanks", 28f, false, "#000000", 100f, 300f));

            using (var events = new FileManagerEvents())
            {
                PPTParseModule.Instance.Save(JsonConvert.SerializeObject(data, PPTParseModule.SaveDataSettings));
                Assert.True(EngineLoop.RunUntil(() => events.Saved.Count > 0, 10f));
                Assert.True(events.Saved[0].Result);
                Assert.Equal(saved, events.Saved[0].FilePath);

                data.fileId = Guid.NewGuid().ToString();
                data.savePath = Path.Combine(DocumentTests.TempPath("missing"), "saved.pptx");
                PPTParseModule.Instance.Save(JsonConvert.SerializeObject(data, PPTParseModule.SaveDataSettings));
                Assert.True(EngineLoop.RunUntil(() => events.Saved.Count > 1, 10f));
                Assert.False(events.Saved[1].Result);
            }

            Assert.Equal(string.Empty, EltaTix.OpenFile.Open(saved));
            Assert.True(EngineLoop.RunUntil(() => _completed > 0, 10f));
            FileInstance file = FileManager.Instance.CurrentFile;
            Assert.Equal(2, file.PageCount);
            Assert.Equal(720f, file.GetPage(0).Data.Width);
            ItemText agenda = Assert.Single(file.GetPage(0).ListItems.OfType<ItemText>());
            Assert.Equal("Agenda", agenda.Text);
            Assert.True(agenda.ParagraphInfo[0].charInfos[0].richInfo.isBold);
            Assert.Equal(32f, agenda.ParagraphInfo[0].charInfos[0].richInfo.size);
            Assert.Equal(new Color32(0x1F, 0x4E, 0x79, 255), agenda.ParagraphInfo[0].charInfos[0].richInfo.textFilling.color);
            ItemImageComp image = Assert.Single(file.GetPage(0).ListItems.OfType<ItemImageComp>());
            Assert.Equal(PptxDeck.PictureBytes(), File.ReadAllBytes(image.Data.AbsolutePath));
            Assert.Equal(new Vector3(280f - 360f, 270f - 210f, 0f).x, image.Data.LocalPosition.x, 2);
            Assert.Equal("Thanks", Assert.IsType<ItemText>(Assert.Single(file.GetPage(1).ListItems)).Text);
        }
    }
}
