using System;
using System.Linq;
using NSVGImporter.Data;
using PriviZo.ItemCut;
using PriviZo.ShapeComponent;
using PriviZo.Tests.ShapeComponent;
using SVGImporter;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace PriviZo.Tests.ItemCut
{
    // Cropping a picture with a shape mask, as the image editor does: a crop session on the
    // picture's cut data, UpdateCut while the mask is set, FinishCut to confirm.
    public class ImageCutTests : IDisposable
    {
        private static readonly Color Red = Color.red, Blue = Color.blue, Green = Color.green, Black = Color.black;

        public ImageCutTests()
        {
            EngineLoop.Reset();
            ShapeSession.Restart();
            new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);
        }

        public void Dispose()
        {
            ShapeSession.Restart();
        }

        // A 40 by 20 picture: top right red, top left blue, bottom right green, bottom left black
        // (rows count from the bottom), shown on a 200 by 100 item.
        private static ItemImgCutData Picture(string id, float x)
        {
            var texture = new Texture2D(40, 20);
            for (int py = 0; py < 20; py++)
                for (int px = 0; px < 40; px++)
                    texture.SetPixel(px, py, py >= 10 ? (px >= 20 ? Red : Blue) : (px >= 20 ? Green : Black));
            texture.Apply();
            var item = new GameObject(id);
            var rect = item.AddComponent<RectTransform>();
            rect.sizeDelta = new Vector2(200, 100);
            rect.localPosition = new Vector3(x, 0, 0);
            item.AddComponent<RawImage>().texture = texture;
            item.AddComponent<BoxCollider>();
            new GameObject("frame").transform.SetParent(item.transform, false);
            new GameObject("frame_preview").transform.SetParent(item.transform, false);
            return new ItemImgCutData
            {
                ItemId = id, TransModel = item.transform, ContentType = ItemContentType.IMAGE,
                ImgWidth = 200, ImgHeight = 100, ImgoriginWidth = 200, ImgoriginHeight = 100,
                CutMode = ImageCutMode.Free,
            };
        }

        private static ImageCutInstance Crop(ItemImgCutData data, ShapeBasicType shape, Vector2 size, Vector2 at)
        {
            data.CutShapeId = shape;
            data.CutSize = size;
            data.LocalPos = at;
            var cut = new ImageCutInstance(data);
            Assert.True(cut.UpdateCut());
            cut.FinishCut();
            return cut;
        }

        // The texture pixels the mask shows: its material's offset and scale over the texture.
        private static Color[] Kept(ImageCutInstance cut, out int[] area)
        {
            var fill = cut.CutShape.ModifyProperty.FillProperty.FillData;
            Assert.Equal(FillType.FillTexture, fill.FillType);
            var texture = fill.fillTex;
            var material = cut.CutShape.Root.GetComponentInChildren<SVGImageContent>().material;
            Vector2 offset = Drawn(material, "_MainTex_Offset"), scale = Drawn(material, "_MainTex_Scale");
            area = new[] { Mathf.RoundToInt(offset.x * texture.width), Mathf.RoundToInt(offset.y * texture.height),
                Mathf.RoundToInt(scale.x * texture.width), Mathf.RoundToInt(scale.y * texture.height) };
            return texture.GetPixels(area[0], area[1], area[2], area[3]);
        }

        // What the material was given to draw with (the engine stand-in keeps it; nothing reads it back).
        private static Vector2 Drawn(Material material, string name)
        {
            var values = (System.Collections.IDictionary)typeof(Material)
                .GetField("values", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(material);
            return (Vector2)values[name];
        }

        [Fact]
        public void TheMaskKeepsThePartOfThePictureUnderIt()
        {
            var first = Crop(Picture("img1", -300), ShapeBasicType.rectangle, new Vector2(100, 50), new Vector2(50, 25));
            var second = Crop(Picture("img2", 300), ShapeBasicType.ellipse, new Vector2(100, 100), new Vector2(-50, 0));

            int[] area;
            Color[] kept = Kept(first, out area);
            Assert.Equal(new[] { 20, 10, 20, 10 }, area);
            Assert.All(kept, c => Assert.Equal(Red, c));
            Assert.Equal("Shape2D=img1", first.CutShape.Root.name);
            Assert.Same(first.CutData.TransModel, first.CutShape.Root.transform.parent);
            Assert.Equal(new Vector2(100, 50), ((RectTransform)first.CutShape.Root.transform).sizeDelta);
            Assert.False(first.CutData.TransModel.GetComponent<RawImage>().enabled);
            Assert.True(first.CutData.IsCutted);

            first.CutShape.ChangeShape(ShapeBasicType.ellipse);
            first.CutShape.ChangeShape(ShapeBasicType.line);
            Assert.Equal(ShapeBasicType.ellipse, first.CutShape.ItemDataShape2D.CurrentShape);
            Assert.Contains("<ellipse", ((SVGAssetNew)first.CutShape.CurrentType.SvgAssets).SvgFile);
            Assert.Same(((SVGAssetNew)first.CutShape.CurrentType.SvgAssets).SvgAsset,
                first.CutShape.Root.GetComponent<SVGComponent>().VectorGraphics);

            kept = Kept(second, out area);
            Assert.Equal(new[] { 0, 0, 20, 20 }, area);
            Assert.Equal(200, kept.Count(c => c == Blue));
            Assert.Equal(200, kept.Count(c => c == Black));
        }

        [Fact]
        public void CroppingThePictureAgainLeavesOneMaskUnderIt()
        {
            var data = Picture("img1", 0);
            data.TransModel.SetParent(new GameObject("item").transform, false);
            data.CutShapeId = ShapeBasicType.rectangle;
            data.CutSize = new Vector2(100, 50);
            data.LocalPos = new Vector2(50, 25);
            var cut = new ImageCutInstance(data);
            ImageCutManager.Instance.BeginCutImage(cut);
            ImageCutManager.Instance.ConfirmCutting();
            ImageCutManager.Instance.BeginCutImage(cut);
            ImageCutManager.Instance.ConfirmCutting();
            ImageCutManager.Instance.Release();

            Assert.Same(cut.CutShape.Root.transform, Assert.Single(data.TransModel.Cast<Transform>(), t => t.name == "Shape2D=img1"));
            int[] area;
            Assert.All(Kept(cut, out area), c => Assert.Equal(Red, c));
            Assert.Equal(new[] { 20, 10, 20, 10 }, area);
        }

        [Fact]
        public void AProportionCropTakesTheWidestSixteenByNineAreaAndTheMaskKeepsToIt()
        {
            var data = Picture("img1", 0);
            data.CutMode = ImageCutMode.InProportion;
            data.CutProportion = CutProportionType.InSixteenByNine;
            var cut = Crop(data, ShapeBasicType.rectangle, new Vector2(50, 50), Vector2.zero);

            // The picture's shorter side (100) is the height; the width is 100 * 16 / 9.
            Assert.Equal(100f * 16 / 9, cut.CutData.CutSize.x, 3);
            Assert.Equal(100f, cut.CutData.CutSize.y);
            int[] area;
            Kept(cut, out area);
            Assert.Equal(new[] { 2, 0, 35, 20 }, area);
            var mask = cut.CutShape.Root.GetComponent<ImageCutMask>();
            Assert.False(mask.CanAdjustSide());
            Assert.Equal(90f, mask.GetReultYValue(160f), 3);
            Assert.Equal(new Vector2(30, 30), new Vector2(mask.CutBorder.minWidthValue, mask.CutBorder.minHeightValue));
        }

        [Fact]
        public void APictureWithoutAFrameIsCroppedToo()
        {
            var data = Picture("img1", 0);
            UnityEngine.Object.DestroyImmediate(data.TransModel.Find("frame").gameObject);
            UnityEngine.Object.DestroyImmediate(data.TransModel.Find("frame_preview").gameObject);
            var cut = Crop(data, ShapeBasicType.rectangle, new Vector2(100, 50), new Vector2(50, 25));
            int[] area;
            Color[] kept = Kept(cut, out area);

            Assert.Equal(new[] { 20, 10, 20, 10 }, area);
            Assert.All(kept, c => Assert.Equal(Red, c));
        }

        [Fact]
        public void AMaskOverThePicturesEdgeKeepsOnlyThePictureAndNoPictureIsNotCut()
        {
            var cut = Crop(Picture("img1", 0), ShapeBasicType.rectangle, new Vector2(100, 100), new Vector2(100, 0));
            int[] area;
            Color[] kept = Kept(cut, out area);

            Assert.Equal(new[] { 30, 0, 10, 20 }, area);
            Assert.Equal(100, kept.Count(c => c == Red));
            Assert.Equal(100, kept.Count(c => c == Green));
            Assert.False(new ImageCutInstance(new ItemImgCutData { ItemId = "gone" }).UpdateCut());
        }
    }
}
