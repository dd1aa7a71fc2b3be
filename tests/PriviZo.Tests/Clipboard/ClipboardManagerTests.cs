using System;
using System.Collections.Generic;
using PriviZo.Clipboard;
using Xunit;

namespace PriviZo.Tests.Clipboard
{
    public class ClipboardManagerTests
    {
        private readonly List<string> raised = new List<string>();
        private List<object> pasted;

        private void OnCopy(object sender, EventArgs e) { raised.Add("copy"); }
        private void OnCut(object sender, EventArgs e) { raised.Add("cut"); }
        private void OnChanged(object sender, EventArgs e) { raised.Add("changed"); }
        private void OnPaste(object sender, ClipboardPasteEventArgs e) { raised.Add("paste"); pasted = e.ClipboardObjects; }

        private ClipboardManager Listen()
        {
            ClipboardManager clipboard = ClipboardManager.Instance;
            clipboard.Initialize(IntPtr.Zero);
            clipboard.Clear();
            clipboard.OnCopy += OnCopy;
            clipboard.OnCut += OnCut;
            clipboard.OnContentChanged += OnChanged;
            clipboard.OnPaste += OnPaste;
            return clipboard;
        }

        private void Unlisten(ClipboardManager clipboard)
        {
            clipboard.OnCopy -= OnCopy;
            clipboard.OnCut -= OnCut;
            clipboard.OnContentChanged -= OnChanged;
            clipboard.OnPaste -= OnPaste;
            clipboard.Clear();
        }

        [Fact]
        public void CopyCutAndPasteCarryTextImageAndFileData()
        {
            ClipboardManager clipboard = Listen();
            try
            {
                var text = new ClipboardTextData { Content = "第一段 text" };
                var image = new ClipboardImageData { Content = new byte[] { 0x89, 0x50, 0x4E, 0x47 } };
                var files = new ClipboardFileData();
                files.Content.Add("/home/user/a.txt");
                files.Content.Add("/home/user/b.png");

                clipboard.InvokeCopy();
                clipboard.Add(new List<object> { text, image, files });
                clipboard.InvokeCut();
                clipboard.InvokePaste();

                Assert.Equal(new[] { "copy", "changed", "cut", "paste" }, raised);
                Assert.Equal(3, pasted.Count);
                Assert.Equal("第一段 text", ((ClipboardTextData)pasted[0]).Content);
                Assert.Equal(new byte[] { 0x89, 0x50, 0x4E, 0x47 }, ((ClipboardImageData)pasted[1]).Content);
                Assert.Equal(new[] { "/home/user/a.txt", "/home/user/b.png" }, ((ClipboardFileData)pasted[2]).Content);
                Assert.True(clipboard.IsClipboardContain<ClipboardFileData>());
                Assert.True(clipboard.IsClipboardContain<ClipboardData>());

                // The paste handlers got a copy: changing it leaves the clipboard as it was.
                pasted.Clear();
                Assert.Equal(3, clipboard.GetClipboardContent().Count);
            }
            finally
            {
                Unlisten(clipboard);
            }
        }

        [Fact]
        public void AnEmptyAddChangesNothingAndAnEmptyClipboardPastesNothing()
        {
            ClipboardManager clipboard = Listen();
            try
            {
                raised.Clear();
                clipboard.Add(new List<object>());
                clipboard.Add(null);
                clipboard.InvokePaste();
                Assert.Empty(raised);
                Assert.True(clipboard.IsClipboardEmpty());

                // A second Add replaces the first instead of adding to it.
                clipboard.Add(new List<object> { new ClipboardTextData { Content = "one" }, new ClipboardTextData { Content = "two" } });
                clipboard.Add(new List<object> { new ClipboardTextData { Content = "three" } });
                clipboard.InvokePaste();
                Assert.Equal("three", ((ClipboardTextData)Assert.Single(pasted)).Content);
                Assert.False(clipboard.IsClipboardContain<ClipboardImageData>());
            }
            finally
            {
                Unlisten(clipboard);
            }
        }
    }
}
