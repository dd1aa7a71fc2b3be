using System.Linq;
using EmojiPanelComponent;
using PriviZo.Tests.FlyingText3D;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace PriviZo.Tests.EmojiPanel
{
    public class EmojiPanelTests
    {
        // The panel as its view holds it: two page buttons and the icon template.
        private static EmojiPanelComponent.EmojiPanel CreatePanel()
        {
            TextTests.StartTextModule();
            var root = new GameObject("EmojiPanel");
            root.SetActive(false);
            root.AddComponent<RectTransform>().sizeDelta = new Vector2(320, 200);
            foreach (var name in new[] { "BtnPrev", "BtnNext" })
            {
                var button = new GameObject(name);
                button.transform.SetParent(root.transform, false);
                button.AddComponent<Button>();
            }
            var icons = new GameObject("Icons");
            icons.transform.SetParent(root.transform, false);
            var icon = new GameObject("IconPrefab");
            icon.transform.SetParent(icons.transform, false);
            icon.AddComponent<RawImage>();
            icon.AddComponent<Button>();
            var panel = root.AddComponent<EmojiPanelComponent.EmojiPanel>();
            root.SetActive(true);
            return panel;
        }

        private static RawImage[] Shown(Component panel)
        {
            return panel.transform.Find("Icons").GetComponentsInChildren<RawImage>().ToArray();
        }

        [Fact]
        public void DialogShowsTheAtlasIconsAPageAtATime()
        {
            EngineLoop.Reset();
            var panel = CreatePanel();
            var prev = panel.transform.Find("BtnPrev").GetComponent<Button>();
            var next = panel.transform.Find("BtnNext").GetComponent<Button>();

            panel.ShowDialog();

            // 45 emoji in the atlas: a full first page of 40 icons on the atlas texture.
            var icons = Shown(panel);
            Assert.Equal(40, icons.Length);
            Assert.All(icons, i => Assert.Equal("EmojiTexture", i.texture.name));
            Assert.Equal("1f600", icons[0].name);
            Assert.Equal(new Rect(0.125f, 0.875f, 0.125f, 0.125f), icons[1].uvRect);
            Assert.False(prev.interactable);
            Assert.True(next.interactable);

            next.onClick.Invoke();
            icons = Shown(panel);
            Assert.Equal(new[] { "1f628", "1f629", "1f62a", "1f62b", "1f62c" }, icons.Select(i => i.name));
            Assert.True(prev.interactable);
            Assert.False(next.interactable);
            // There is no third page: the panel stays on the second.
            next.onClick.Invoke();
            Assert.Equal(5, Shown(panel).Length);

            panel.CloseDialog();
            Assert.All(panel.transform.Find("Icons").GetComponentsInChildren<RawImage>(true), i => Assert.Null(i.texture));
        }

        [Fact]
        public void ExportPanelSitsAboveItsAnchorAndHideMovesItAway()
        {
            EngineLoop.Reset();
            var panel = CreatePanel();
            var anchor = new GameObject("Anchor").AddComponent<RectTransform>();
            anchor.sizeDelta = new Vector2(100, 40);
            anchor.position = new Vector3(300, 50, 0);

            panel.ShowExportPanel(anchor);

            var rect = panel.GetComponent<RectTransform>();
            // The anchor's top-right corner, raised by the panel's height.
            Assert.Equal(new Vector2(350, 270), rect.anchoredPosition);
            Assert.Equal(40, Shown(panel).Length);

            panel.Hide();
            Assert.Equal(new Vector2(0, -70), rect.anchoredPosition);
        }
    }
}
