using System.Drawing.Imaging;
using System.IO;
using _3DPPT_IMAGE;
using PriviZo.MediaComponent;
using PriviZo.Tests.Images;
using PriviZo.Tests.Media;
using UnityEngine;
using Xunit;
using SColor = System.Drawing.Color;

namespace PriviZo.Tests.Editor
{
    public class InsertTests
    {
        private const string Top = "InsertPanel/Top/";

        // The insert bar as the main window's view holds it (dlgmain.ab's InsertMenuBar).
        internal static Component InsertBar()
        {
            return EditSession.Bar("InsertMenuBar", new[]
            {
                Top + "InsertText/BtnInsertText", Top + "InsertText/BtnMoreText", Top + "InsertImage/BtnInsertImage",
                Top + "InsertImage/BtnMoreImage", Top + "InsertVedio/BtnInsertVedio", Top + "InsertAudio/BtnInsertAudio",
                Top + "InsertShape/BtnInsertShape", Top + "Insert3DModel/BtnInsert3DModel", Top + "Insert3DChart/BtnInsert3DChart",
                Top + "InsertTable/BtnInsertTable", Top + "InsertMath/BtnInsertMath", Top + "InsertHyperlink/BtnInsertHyperlink",
                "InsertPanel/Second/WordCloud/InsertWordCloud", "InsertPanel/Second/ThreeModelResources/BtnModelResources",
                "InsertPanel/Second/ThreeModelResources/BtnMoreModel", "InsertPanel/Second/InsertDynamicNumber/BtnInsertDynamicNumber",
                "RightContainer/BtnTransition", "RightContainer/EditBackgroundPanelInInsertMenubar", "RightContainer/BtnDisplayTemplatePanel"
            }, new[]
            {
                Top + "InsertText/BtnMoreText/Text", Top + "InsertImage/BtnMoreImage/Text", Top + "InsertVedio/BtnMoreVedio/Text",
                Top + "InsertAudio/BtnMoreAudio/Text", Top + "InsertShape/BtnMoreShape/Text", Top + "Insert3DModel/BtnInsert3DModel/Text",
                Top + "Insert3DChart/BtnInsert3DChart/Text/Text", Top + "InsertTable/BtnInsertTable/Text", Top + "InsertMath/BtnMoreMath/Text",
                Top + "InsertHyperlink/BtnMoreHyperlink/Text", "InsertPanel/Second/WordCloud/InsertWordCloud/Text",
                "InsertPanel/Second/ThreeModelResources/BtnMoreModel/Text", "RightContainer/BtnDisplayTemplatePanel/Text"
            });
        }

        [Fact]
        public void ImageAndVideoPickedFromFilesLandOnTheCurrentPageWithTheirSizesAndPaths()
        {
            using (var session = new EditSession("insert"))
            {
                var bar = InsertBar();
                string png = ImageFiles.Write(Path.Combine(session.Dir, "photo.png"), 300, 200, SColor.Red, SColor.Blue, ImageFormat.Png);
                string mp4 = MediaFiles.WriteMp4("clip.mp4", 3, 640, 360, session.Dir);
                var page = session.File.CurrentPage;

                EditSession.Pick(png);
                EditSession.Click(bar, Top + "InsertImage/BtnInsertImage");
                Assert.True(EngineLoop.RunUntil(() => page.ListItems.Count == 1, 5f));
                EditSession.Pick(mp4);
                EditSession.Click(bar, Top + "InsertVedio/BtnInsertVedio");
                Assert.True(EngineLoop.RunUntil(() => page.ListItems.Count == 2 && page.ListItems[1].Data.Width > 0, 5f));

                Assert.Empty(session.File.GetPage(0).ListItems);
                var image = Assert.IsType<ItemImageComp>(page.ListItems[0]);
                var imageData = (ItemDataImage)image.Data;
                // The page holds the resource cache's copy of the file, under its resource id.
                Assert.NotEqual(png, imageData.AbsolutePath);
                Assert.Equal(File.ReadAllBytes(png), File.ReadAllBytes(imageData.AbsolutePath));
                Assert.False(string.IsNullOrEmpty(imageData.ResFile));
                Assert.Equal(new Vector2(300, 200), new Vector2(imageData.Width, imageData.Height));
                Assert.Equal(new Vector2(300, 200), image.Root.GetComponent<RectTransform>().sizeDelta);

                var video = Assert.IsType<ItemVideo>(page.ListItems[1]);
                var videoData = (ItemDataVideo)video.Data;
                Assert.Equal(File.ReadAllBytes(mp4), File.ReadAllBytes(videoData.AbsolutePath));
                Assert.Equal(new Vector2(640, 360), new Vector2(videoData.Width, videoData.Height));
                // Placed off the image, which is at the page's centre.
                Assert.Equal(Vector3.zero, imageData.LocalPosition);
                Assert.NotEqual(Vector3.zero, videoData.LocalPosition);
            }
        }

        [Fact]
        public void PickedFileOfAnotherKindOrCancelledPickInsertsNothing()
        {
            using (var session = new EditSession("refuse"))
            {
                var bar = InsertBar();
                string txt = Path.Combine(session.Dir, "notes.txt");
                File.WriteAllText(txt, "not a picture");
                string png = ImageFiles.Write(Path.Combine(session.Dir, "photo.png"), 8, 8, SColor.Red, SColor.Red, ImageFormat.Png);

                EditSession.Pick(txt);
                EditSession.Click(bar, Top + "InsertImage/BtnInsertImage");
                EditSession.Pick(png);
                EditSession.Click(bar, Top + "InsertVedio/BtnInsertVedio");
                EditSession.Click(bar, Top + "InsertAudio/BtnInsertAudio");
                EngineLoop.RunFor(1f);

                Assert.Empty(session.File.CurrentPage.ListItems);
            }
        }

        [Fact]
        public void ModelPickedFromAFileLandsOnTheCurrentPage()
        {
            using (var session = new EditSession("model"))
            {
                var bar = InsertBar();
                string obj = Path.Combine(session.Dir, "tri.obj");
                File.WriteAllText(obj, "o Tri\nv 0 0 0\nv 1 0 0\nv 0 1 0\nf 1 2 3\n");
                var page = session.File.CurrentPage;

                EditSession.Pick(obj);
                EditSession.Click(bar, Top + "Insert3DModel/BtnInsert3DModel");
                Assert.True(EngineLoop.RunUntil(() => page.ListItems.Count == 1, 5f));

                var model = Assert.IsType<PriviZo.Model.ItemModel>(page.ListItems[0]);
                var data = (PriviZo.Model.ItemDataModel)model.Data;
                Assert.Equal(File.ReadAllText(obj), File.ReadAllText(data.AbsolutePath));
                Assert.False(string.IsNullOrEmpty(data.ResFile));
                Assert.Empty(session.File.GetPage(0).ListItems);
            }
        }
    }
}
