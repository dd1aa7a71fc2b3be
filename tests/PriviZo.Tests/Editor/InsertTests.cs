using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using GalroRo;
using PriviZo.PPTFile;
using PriviZo.PPTPage;
using PriviZo.Tests.Images;
using PriviZo.Tests.Media;
using UnityEngine;
using Xunit;
using static PriviZo.Tests.Editor.EditorRun;
using SColor = System.Drawing.Color;

namespace PriviZo.Tests.Editor
{
    public class InsertTests
    {
        private const string Top = "InsertPanel/Top/";

        // On a new second page, from the main window's insert bar: picks the buttons refuse (a text file as
        // a picture, a picture as a video, a cancelled audio pick), then a picture, a video and a model.
        private static void InsertPickedFiles()
        {
            string dir = ImageFiles.NewDir("insert");
            string png = ImageFiles.Write(Path.Combine(dir, "photo.png"), 300, 200, SColor.Red, SColor.Blue, ImageFormat.Png);
            string mp4 = MediaFiles.WriteMp4("clip.mp4", 3, 640, 360, dir);
            string obj = Path.Combine(dir, "tri.obj"), txt = Path.Combine(dir, "notes.txt");
            File.WriteAllText(obj, "o Tri\nv 0 0 0\nv 1 0 0\nv 0 1 0\nf 1 2 3\n");
            File.WriteAllText(txt, "not a picture");
            FileInstance file = FileManager.Instance.CurrentFile;
            CreatePage(StartMenuBar());
            PageInstance page = file.CurrentPage;
            MonoBehaviour bar = ChartEditTests.InsertBar();
            Application.platform = RuntimePlatform.WindowsPlayer;

            PickFile(txt);
            Click(bar, Top + "InsertImage/BtnInsertImage");
            PickFile(png);
            Click(bar, Top + "InsertVedio/BtnInsertVedio");
            Click(bar, Top + "InsertAudio/BtnInsertAudio");
            EngineLoop.RunFor(1f);
            Set("refused", page.ListItems.Count);

            PickFile(png);
            Click(bar, Top + "InsertImage/BtnInsertImage");
            RunUntil(() => page.ListItems.Count == 1);
            PickFile(mp4);
            Click(bar, Top + "InsertVedio/BtnInsertVedio");
            RunUntil(() => page.ListItems.Count == 2 && page.ListItems[1].Data.Width > 0);
            PickFile(obj);
            Click(bar, Top + "Insert3DModel/BtnInsert3DModel");
            RunUntil(() => page.ListItems.Count == 3);
            string[] sources = { png, mp4, obj };
            Set("kinds", page.ListItems.Select(item => item.GetType().Name).ToArray());
            // The page holds the resource cache's copy of each file, under its resource id.
            Set("copies", page.ListItems.Select((item, i) => item.Data.AbsolutePath != sources[i] && !string.IsNullOrEmpty(item.Data.ResFile)
                && File.ReadAllBytes(item.Data.AbsolutePath).SequenceEqual(File.ReadAllBytes(sources[i]))).ToArray());
            // Each sized to the page in its file's proportions, the picture shown at its size.
            Vector2 shown = page.ListItems[0].Root.GetComponent<RectTransform>().sizeDelta;
            Set("proportions", new[] { page.ListItems[0].Data.Width / page.ListItems[0].Data.Height, shown.x / page.ListItems[0].Data.Width,
                shown.y / page.ListItems[0].Data.Height, page.ListItems[1].Data.Width / page.ListItems[1].Data.Height });
            // The video is placed off the image, which is at the page's centre.
            Set("centred", new[] { page.ListItems[0].Data.LocalPosition == Vector3.zero, page.ListItems[1].Data.LocalPosition == Vector3.zero });
            Set("firstPage", file.GetPage(0).ListItems.Count);
        }

        [Fact]
        public void FilesPickedFromTheInsertBarLandOnTheCurrentPageAndPicksOfAnotherKindInsertNothing()
        {
            Run(InsertPickedFiles, domain =>
            {
                Assert.Equal(0, (int)domain.GetData("refused"));
                Assert.Equal(new[] { "ItemImageComp", "ItemVideo", "ItemModel" }, (string[])domain.GetData("kinds"));
                Assert.Equal(new[] { true, true, true }, (bool[])domain.GetData("copies"));
                Assert.Equal(new[] { 1.5f, 1f, 1f, 1.778f }, ((float[])domain.GetData("proportions")).Select(p => (float)System.Math.Round(p, 3)));
                Assert.Equal(new[] { true, false }, (bool[])domain.GetData("centred"));
                Assert.Equal(0, (int)domain.GetData("firstPage"));
            });
        }
    }
}
