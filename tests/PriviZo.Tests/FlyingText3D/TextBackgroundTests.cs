using Autofac;
using CalsaVoCommon;
using PriviZo.DataProvider.DataConvert;
using PriviZo.FlyingText3D;
using PriviZo.FlyingText3D.ItemText;
using PriviZo.TextBackground;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace PriviZo.Tests.FlyingText3D
{
    public class TextBackgroundTests
    {
        private static bool _hooked;

        private static ItemText Create(ItemTextBackImageType type, TextBackImageData style)
        {
            TextTests.StartTextModule();
            if (!_hooked)
            {
                TextBackground.TextBackground.Init(Application.streamingAssetsPath + "/ThirdPlugins/TextBackground/textbackground.ab");
                _hooked = true;
            }
            var data = new ItemDataText { Text = "Title", BackgroundImageType = type, BackImageData = style, Width = 300, Height = 100 };
            var factory = DependencyInjection.Container.ResolveKeyed<IElementFactory>("ItemText");
            return (ItemText)factory.Create(DataConvertUtility.ConvertInstanceToJsonString(data), new GameObject("Page"));
        }

        [Fact]
        public void TwoDimensionalBackgroundTakesTheStyleSpriteAndAtLeastItsMinimumSize()
        {
            EngineLoop.Reset();
            var item = Create(ItemTextBackImageType.BG2D, new TextBackImageData { path = "Bubble", min_width = 600, min_height = 50 });

            var bg = item.Root.transform.Find(TextBackground.TextBackground.BG_2D_NAME);
            Assert.Equal("Bubble", bg.GetComponent<Image>().sprite.name);
            Assert.Equal(new Vector2(600, item.Height), bg.GetComponent<RectTransform>().sizeDelta);
            // The text box grows to the style's minimum width.
            Assert.Equal(600, item.Width);
            Assert.Equal(new Vector2(600, 50), item.MinSize);

            // A style whose sprite the bundle lacks leaves the background without a sprite.
            item.BackImageData.path = "NoSuchSprite";
            TextBackground.TextBackground.CreateOrUpdate(item);
            Assert.Null(bg.GetComponent<Image>().sprite);
            // The loaded bundle is let go a few frames later.
            EngineLoop.Frames(10);
        }

        [Fact]
        public void ThreeDimensionalBackgroundStretchesItsMiddleSliceAndSwitchingTypeReplacesIt()
        {
            EngineLoop.Reset();
            var style = new TextBackImageData { path = "Frame3D", min_width = 200, min_height = 100, padding_left = 40, padding_right = 40, padding_top = 10, padding_bottom = 10, scale = 2 };
            var item = Create(ItemTextBackImageType.BG3D, style);

            var bg = item.Root.transform.Find(TextBackground.TextBackground.BG_3D_NAME);
            Assert.Equal(Vector3.one * 2, bg.localScale);
            var width = Mathf.Max(item.Width, 200);
            var middle = bg.Find("Content/Middle");
            // Inner size without the padding, in the model's scale: the middle slice takes it all.
            Assert.Equal((width - 80) / 2, middle.localScale.x, 3);
            // The right column moves out by half the growth.
            Assert.Equal(((width - 80) / 2 - 1) / 2, bg.Find("Content/MiddleRight").localPosition.x, 3);

            item.itemDataText.BackgroundImageType = ItemTextBackImageType.BG2D;
            item.itemDataText.BackImageData = new TextBackImageData { path = "Bubble" };
            item.UpdateText(false);
            Assert.Null(item.Root.transform.Find(TextBackground.TextBackground.BG_3D_NAME));
            Assert.NotNull(item.Root.transform.Find(TextBackground.TextBackground.BG_2D_NAME));
            EngineLoop.Frames(10);
        }

        [Fact]
        public void ThreeDimensionalStyleWhoseModelTheBundleLacksShowsNoBackground()
        {
            EngineLoop.Reset();
            var item = Create(ItemTextBackImageType.BG3D, new TextBackImageData { path = "NoSuchModel", scale = 1 });
            Assert.Null(item.Root.transform.Find(TextBackground.TextBackground.BG_3D_NAME));
            EngineLoop.Frames(10);
        }
    }
}
