using System.Collections.Generic;
using System.IO;
using _3DPPT_IMAGE;
using GifPlugin.FreeImage;
using LordeMex;
using SQLitePlugin;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using SColor = System.Drawing.Color;

namespace PriviZo.Tests.Images
{
    public class GifTests
    {
        private static readonly SColor[] Frames = { SColor.Red, SColor.Lime, SColor.Blue };

        // The colours the RawImage shows, one entry for each change.
        private static List<Color32> Watch(RawImage image, int changes, float seconds = 20f)
        {
            var seen = new List<Color32>();
            EngineLoop.RunUntil(() =>
            {
                var tex = image.texture as Texture2D;
                if (tex != null && tex.width == 48)
                {
                    Color32 c = tex.GetPixel(10, 10);
                    if (seen.Count == 0 || !seen[seen.Count - 1].Equals(c))
                        seen.Add(c);
                }
                return seen.Count >= changes;
            }, seconds);
            return seen;
        }

        // Each frame shows for half a second: the player's thread hands frames to the main thread in real time,
        // and a shorter delay lets a busy machine show two in one engine frame, so that a colour is never seen.
        [Fact]
        public void GifItemPlaysItsFramesInFileOrderAndLoops()
        {
            string dir = ImageItemTests.StartImageModule("gif");
            Loom _ = Loom.Current;
            var data = new ItemDataImage
            {
                AbsolutePath = ImageFiles.WriteGif(Path.Combine(dir, "anim.gif"), 48, 48, Frames, 50),
                Width = 96, Height = 96
            };

            var item = (ItemImageComp)ImageItemTests.Build("ItemImageComp", data, new GameObject("page"));
            var seen = Watch(item.Root.GetComponent<RawImage>(), 6);

            Assert.NotNull(item.GifCompl);
            Assert.Equal(new Vector2(96, 96), item.Root.GetComponent<RectTransform>().sizeDelta);
            Assert.Equal(new[] { "ff0000", "00ff00", "0000ff", "ff0000", "00ff00", "0000ff" },
                seen.ConvertAll(c => c.r.ToString("x2") + c.g.ToString("x2") + c.b.ToString("x2")).ToArray());
            item.Destroy();
            EngineLoop.Frame();
        }

        [Fact]
        public void GifAskedForItsFirstFrameOnlyKeepsShowingIt()
        {
            EngineLoop.Reset();
            string dir = ImageFiles.NewDir("gif-first");
            Loom _ = Loom.Current;
            ImageFiles.WriteGif(Path.Combine(dir, "anim.gif"), 48, 48, Frames, 50);
            var go = new GameObject("gif", typeof(RectTransform), typeof(RawImage));
            var gif = go.AddComponent<UniGifComponent>();
            gif.Init(dir + "/", "anim.gif", true, true, true, dir);

            var seen = Watch(go.GetComponent<RawImage>(), 2, 3f);

            Assert.Equal(new[] { "ff0000" },
                seen.ConvertAll(c => c.r.ToString("x2") + c.g.ToString("x2") + c.b.ToString("x2")).ToArray());
            Object.Destroy(go);
            EngineLoop.Frame();
        }

        [Fact]
        public void MissingGifIsReportedThroughTheErrorCallback()
        {
            EngineLoop.Reset();
            string dir = ImageFiles.NewDir("gif-missing");
            var go = new GameObject("gif", typeof(RectTransform), typeof(RawImage));
            string error = null;
            var gif = go.AddComponent<UniGifComponent>();
            gif.Init(dir + "/", "none.gif", true, false, true, dir, null, e => error = e);
            Assert.Equal("fullPath not Exists", error);
        }

        [Fact]
        public void ImageDbReturnsFramesByNumberAndReplacesAStaleFile()
        {
            string dir = ImageFiles.NewDir("imagedb");
            var stale = SQLitePlugin.SQLitePlugin.CreateDB(dir, "frames.db");
            Assert.True(SQLitePlugin.SQLitePlugin.CreateTable(stale, "ImgTable", new[] { "iframe", "frameData" }, new[] { "integer", "blob" }));
            Assert.True(SQLitePlugin.SQLitePlugin.InsertData(stale, "ImgTable", new[] { "iframe", "frameData" }, new[] { "integer", "blob" }, new object[] { 1, new byte[] { 9 } }));
            SQLitePlugin.SQLitePlugin.ReleaseDB(stale);

            var db = new ImageDB();
            db.Init(dir, "frames.db", "ImgTable");
            db.CacheImageData(1, 4, 2, 100, new byte[] { 1, 1 });
            db.CacheImageData(2, 6, 3, 100, new byte[] { 2, 2, 2 });

            Assert.Equal(new byte[] { 1, 1 }, db.GetCacheImgData(1));
            Assert.Equal(new byte[] { 2, 2, 2 }, db.GetCacheImgData(2));
            Assert.Equal(6, db.GetCacheImgWidth(2));
            Assert.Equal(3, db.GetCacheImgHeight(2));
            Assert.Null(db.GetCacheImgData(3));
            Assert.Null(db.GetCacheImgData(-1));
            Assert.Equal(-1, db.GetCacheImgWidth(3));
            db.Release();
            Assert.False(File.Exists(Path.Combine(dir, "frames.db")));
        }

        // Rows of other layouts than the image cache's: a blob in the first column, no blob at all, and text of
        // characters of more than one byte, in table name and value.
        [Fact]
        public void InsertStoresRowsWhereverTheBlobIsOrWithoutOneAndWithTextOfAnyCharacters()
        {
            string dir = ImageFiles.NewDir("imagedb-layouts");
            var db = SQLitePlugin.SQLitePlugin.CreateDB(dir, "frames.db");
            Assert.True(SQLitePlugin.SQLitePlugin.CreateTable(db, "BlobFirst", new[] { "frameData", "iframe" }, new[] { "blob", "integer" }));
            Assert.True(SQLitePlugin.SQLitePlugin.InsertData(db, "BlobFirst", new[] { "frameData", "iframe" }, new[] { "blob", "integer" }, new object[] { new byte[] { 7, 8 }, 1 }));
            Assert.Equal(new byte[] { 7, 8 }, SQLitePlugin.SQLitePlugin.GetCachingBlobData(db, "BlobFirst", 1, 0));

            Assert.True(SQLitePlugin.SQLitePlugin.CreateTable(db, "NoBlob", new[] { "iframe", "frameWidth" }, new[] { "integer", "integer" }));
            Assert.True(SQLitePlugin.SQLitePlugin.InsertData(db, "NoBlob", new[] { "iframe", "frameWidth" }, new[] { "integer", "integer" }, new object[] { 1, 64 }));
            Assert.Equal(64, SQLitePlugin.SQLitePlugin.GetCachingData(db, "NoBlob", 1, 1));

            Assert.True(SQLitePlugin.SQLitePlugin.CreateTable(db, "Bildtabelle_ä", new[] { "iframe", "frameName" }, new[] { "integer", "text" }));
            Assert.True(SQLitePlugin.SQLitePlugin.InsertData(db, "Bildtabelle_ä", new[] { "iframe", "frameName" }, new[] { "integer", "text" }, new object[] { 1, "Zoë" }));
            Assert.Equal(1, SQLitePlugin.SQLitePlugin.GetCachingData(db, "Bildtabelle_ä", 1, 0));
            SQLitePlugin.SQLitePlugin.ReleaseDB(db, dir, "frames.db");
        }

        [Fact]
        public void ImageDbThatCannotBeOpenedGivesNoHandle()
        {
            string missing = Path.Combine(ImageFiles.NewDir("imagedb-missing"), "gone");
            Assert.Equal(System.IntPtr.Zero, SQLitePlugin.SQLitePlugin.CreateDB(missing, "frames.db"));
        }
    }
}
