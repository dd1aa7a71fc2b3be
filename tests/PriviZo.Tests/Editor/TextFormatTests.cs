using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using _3DPPT_IMAGE;
using Autofac;
using EltaTix;
using GalroRo;
using PriviZo.DataProvider.BaseData;
using PriviZo.FlyingText3D;
using PriviZo.FlyingText3D.ItemText;
using PriviZo.MediaComponent;
using PriviZo.Tests.Images;
using PriviZo.Tests.Media;
using ItemSelection = SylaTec.ItemSelection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using SColor = System.Drawing.Color;

namespace PriviZo.Tests.Editor
{
    public class TextFormatTests
    {
        // A text typed after the insert bar's text button, then selected: the main window shows its format bar.
        internal static ItemText TypedAndSelectedText(DlgMain dlgMain, string typed)
        {
            dlgMain.transform.Find("ToggleMenuPanel/InsertToggle").GetComponent<Toggle>().isOn = true;
            EngineLoop.Frame();
            EditorRun.Click(dlgMain.transform.Find("EditPanelMask/EditPanel/InsertMenuBar/InsertPanel/Top/InsertText/BtnInsertText"));
            var text = (ItemText)FileManager.Instance.CurrentFile.CurrentPage.ListItems.Last();
            Input.TypeText(typed);
            EngineLoop.RunFor(0.2f);
            // The edit ends (as a click beside the text ends it) and the text is selected.
            Text3DInputUtility.Instance.DeactivateInput();
            DependencyInjection.Container.Resolve<ItemSelection>().Select(new List<BaseInstance> { text });
            EngineLoop.Frame();
            return text;
        }

        // The shown format bar's object of the name.
        internal static Transform Format(DlgMain dlgMain, string name)
        {
            return dlgMain.transform.Find("EditPanelMask/EditPanel/FormatMenuBar").GetComponentsInChildren<Transform>().First(t => t.name == name);
        }

        private static List<CharInfo> Chars(ItemText text)
        {
            return text.ParagraphInfo.SelectMany(p => p.charInfos).ToList();
        }

        private static void StyleJob()
        {
            DlgMain dlgMain = UIManager.Instance.GetExistDlg<DlgMain>();
            ItemText text = TypedAndSelectedText(dlgMain, "Hello");
            Assert.Equal("Hello", text.itemDataText.Text);
            float width = text.Root.GetComponent<MeshFilter>().mesh.bounds.size.x;
            EditorRun.MouseClick(Format(dlgMain, "BtnBold"));
            EditorRun.Click(Format(dlgMain, "BtnItalic"));
            EditorRun.Click(Format(dlgMain, "BtnUnderline"));
            Assert.All(Chars(text), c => Assert.True(c.richInfo.isBold && c.richInfo.isItalic && c.richInfo.isUnderline));
            Assert.True(Format(dlgMain, "BtnBold").Find("Frame").gameObject.activeSelf);
            float size = Chars(text)[0].size;
            EditorRun.Click(Format(dlgMain, "BtnIncreaseFontSize"));
            Assert.True(Chars(text)[0].size > size);
            Assert.True(text.Root.GetComponent<MeshFilter>().mesh.bounds.size.x > width);
            EditorRun.Click(Format(dlgMain, "BtnDecreaseFontSize"));
            Assert.Equal(size, Chars(text)[0].size);

            InputField input = Format(dlgMain, "UITextFontSize").Find("InputField").GetComponent<InputField>();
            ExecuteEvents.Execute(input.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
            input.text = "40";
            EventSystem.current.SetSelectedGameObject(null);
            EngineLoop.Frame();
            Assert.All(Chars(text), c => Assert.Equal(40, c.size));

            EditorRun.Click(Format(dlgMain, "SelectColor"));
            DlgColorEdit colors = UIManager.Instance.GetExistDlg<DlgColorEdit>();
            EditorRun.Click(colors.transform.Find("Colors/Red"));
            Assert.All(Chars(text), c => Assert.Equal(new Color32(255, 0, 0, 255), c.richInfo.color));
            Assert.Null(UIManager.Instance.GetExistDlg<DlgColorEdit>());
        }

        [Fact]
        public void TheTextFormatBarStylesSizesAndColoursTheSelectedText()
        {
            EditorRun.Run(StyleJob, domain => { });
        }

        private static void ParagraphJob()
        {
            DlgMain dlgMain = UIManager.Instance.GetExistDlg<DlgMain>();
            ItemText text = TypedAndSelectedText(dlgMain, "Hello");
            EditorRun.Click(Format(dlgMain, "BtnCenterAlign"));
            Assert.Equal(Justify.Center, text.ParagraphInfo[0].justify);

            // The paragraph dialog: 6 pt more before the paragraph, confirmed.
            EditorRun.Click(Format(dlgMain, "BtnParagraph"));
            Transform paragraph = UIManager.Instance.GetExistDlg<DlgParagraph>().transform;
            EditorRun.Click(paragraph.Find("Container/SetupPanel/Spacing/Options/Option0/InputField/BtnAdd"));
            EditorRun.Click(paragraph.Find("Container/BottomBar/BtnOk"));
            Assert.Equal(SylaTec.LO.ParagraphUnitConverter.PoundToPixel(6f), text.ParagraphInfo[0].paragraphExtend.beforeParagraphLineSpacing, 3);
            Assert.Null(UIManager.Instance.GetExistDlg<DlgParagraph>());

            // Word art: the panel lists the configured styles; a click sets one on the text.
            EditorRun.Click(Format(dlgMain, "BtnWordArt"));
            Transform magma = UIManager.Instance.GetExistDlg<DlgWordArt>().GetComponentsInChildren<WordArtItem>().First(i => i.wordArtType == WordArtType.Magma).transform;
            ExecuteEvents.Execute(magma.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
            Assert.All(Chars(text), c => Assert.Equal(WordArtType.Magma, c.richInfo.wordArtType));

            // The text background panel, as the text's context menu opens it: a 2D, then a 3D background.
            UIManager.Instance.Open<DlgTextBackground>();
            EditorRun.Click(UIManager.Instance.GetExistDlg<DlgTextBackground>().transform.Find("Container/Items/BG2D"));
            Assert.Equal(ItemTextBackImageType.BG2D, text.BackgroundImageType);
            Assert.Equal("Bubble", text.Root.transform.Find("TextBG2D").GetComponent<Image>().sprite.name);
            Assert.True(text.Width >= 200);
            UIManager.Instance.Open<DlgTextBackground>();
            EditorRun.Click(UIManager.Instance.GetExistDlg<DlgTextBackground>().transform.Find("Container/Items/BG3D"));
            Assert.Equal(ItemTextBackImageType.BG3D, text.BackgroundImageType);
            Assert.NotNull(text.Root.transform.Find("TextBG3D/Content/Middle"));
            Assert.Null(text.Root.transform.Find("TextBG2D"));
        }

        [Fact]
        public void AlignmentParagraphWordArtAndBackgroundsComeOnTheSelectedText()
        {
            EditorRun.Run(ParagraphJob, domain => { });
        }

        private static void InsertJob()
        {
            DlgMain dlgMain = UIManager.Instance.GetExistDlg<DlgMain>();
            var page = FileManager.Instance.CurrentFile.CurrentPage;
            Transform shortcut = dlgMain.GetComponentsInChildren<Transform>().First(t => t.name.StartsWith("shortcutinsertmenubar"));
            // Each text typed into, as an empty one is removed when it leaves the selection.
            EditorRun.Click(shortcut.Find("InsertText/BtnInsertText"));
            Input.TypeText("a");
            EditorRun.Click(shortcut.Find("InsertText/BtnMoreText"));
            EditorRun.Click(UIManager.Instance.GetExistDlg(EditorRun.EditorType("DlgMoreText")).transform.Find("container/items/BtnVerticalText"));
            Input.TypeText("b");
            EngineLoop.RunFor(0.2f);
            Assert.Null(UIManager.Instance.GetExistDlg(EditorRun.EditorType("DlgMoreText")));
            Assert.Equal(new[] { TextDirection.Horizontal, TextDirection.Vertical }, page.ListItems.Cast<ItemText>().Select(t => t.TextDirection).ToArray());

            // The text format bar's more-text button, on the selected text.
            ItemText text = TypedAndSelectedText(dlgMain, "Hello");
            EditorRun.Click(Format(dlgMain, "BtnMoreText"));
            EditorRun.Click(UIManager.Instance.GetExistDlg(EditorRun.EditorType("DlgMoreText")).transform.Find("container/items/BtnHorizontalText"));
            Assert.Equal(4, page.ListItems.Count);

            // The shortcut bar's image, video and model buttons insert the picked files; its more-image
            // and shape buttons open their panels.
            Application.platform = RuntimePlatform.WindowsPlayer;
            string dir = EditorRun.TempPath("insert");
            Directory.CreateDirectory(dir);
            EditorRun.PickFile(ImageFiles.Write(Path.Combine(dir, "photo.png"), 30, 20, SColor.Red, SColor.Blue, ImageFormat.Png));
            EditorRun.Click(shortcut.Find("InsertImage/BtnInsertImage"));
            Assert.True(EngineLoop.RunUntil(() => page.ListItems.Last() is ItemImageComp, 10f));
            EditorRun.PickFile(MediaFiles.WriteMp4("clip.mp4", 1, 64, 36, dir));
            EditorRun.Click(shortcut.Find("InsertVedio/BtnInsertVedio"));
            Assert.True(EngineLoop.RunUntil(() => page.ListItems.Last() is ItemVideo, 10f));
            string obj = Path.Combine(dir, "tri.obj");
            File.WriteAllText(obj, "o Tri\nv 0 0 0\nv 1 0 0\nv 0 1 0\nf 1 2 3\n");
            EditorRun.PickFile(obj);
            EditorRun.Click(shortcut.Find("ThreeModelResources/BtnModelResources"));
            Assert.True(EngineLoop.RunUntil(() => page.ListItems.Last() is PriviZo.Model.ItemModel, 10f));
            EditorRun.Click(shortcut.Find("InsertImage/BtnMoreImage"));
            Assert.NotNull(UIManager.Instance.GetExistDlg<DlgMoreImage>());
            EditorRun.Click(shortcut.Find("InsertShape/BtnInsertShape"));
            Assert.NotNull(UIManager.Instance.GetExistDlg<DlgGeometryView>());
        }

        [Fact]
        public void MoreTextAndTheShortcutInsertBarInsertIntoTheCurrentPage()
        {
            EditorRun.Run(InsertJob, domain => { });
        }
    }
}
