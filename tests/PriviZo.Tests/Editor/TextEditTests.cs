using EltaTix;
using PriviZo.FlyingText3D.ItemText;
using SylaTec;
using UnityEngine;
using Xunit;

namespace PriviZo.Tests.Editor
{
    public class TextEditTests
    {
        [Fact]
        public void TextInsertedFromTheBarTakesTwoTypedLines()
        {
            // The 3D text module has read its font, as at the program's start.
            FlyingText3D.TextTests.StartTextModule();
            using (var session = new EditSession("text"))
            {
                var bar = InsertTests.InsertBar();
                // The keyboard listener that AppManager's 3D text module starts.
                MonoSingleton<ListenTextKeyboard>.Instance.Init();

                EditSession.Click(bar, "InsertPanel/Top/InsertText/BtnInsertText");
                var text = Assert.IsType<ItemText>(Assert.Single(session.File.CurrentPage.ListItems));
                Assert.True(Text3DInputUtility.Instance.isFocus);
                Input.TypeText("Hello\rWorld!\b");
                EngineLoop.RunFor(0.2f);

                Assert.Equal("Hello\nWorld", text.itemDataText.Text);
                Assert.Empty(session.File.GetPage(0).ListItems);
            }
        }
    }
}
