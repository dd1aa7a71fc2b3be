using System;
using System.Collections.Generic;
using System.Linq;
using Autofac;
using EltaTix;
using GalroRo;
using PriviZo.DataProvider.BaseData;
using PriviZo.FlyingText3D;
using PriviZo.FlyingText3D.ItemText;
using ItemSelection = SylaTec.ItemSelection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace PriviZo.Tests.Editor
{
    public class TextFormatTests
    {
        // A text typed after the insert bar's text button, then selected: the main window shows its format bar.
        private static ItemText TypedAndSelectedText(DlgMain dlgMain, string typed)
        {
            dlgMain.transform.Find("ToggleMenuPanel/InsertToggle").GetComponent<Toggle>().isOn = true;
            EngineLoop.Frame();
            EditorRun.Click(dlgMain.transform.Find("EditPanelMask/EditPanel/InsertMenuBar/InsertPanel/Top/InsertText/BtnInsertText"));
            var text = (ItemText)FileManager.Instance.CurrentFile.CurrentPage.ListItems.Last();
            Input.TypeText(typed);
            EngineLoop.RunFor(0.2f);
            Text3DInputUtility.Instance.DeactivateInput();
            DependencyInjection.Container.Resolve<ItemSelection>().Select(new List<BaseInstance> { text });
            EngineLoop.Frame();
            return text;
        }

        // The shown format bar's object of the name.
        private static Transform Format(DlgMain dlgMain, string name)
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
            EditorRun.Click(Format(dlgMain, "BtnBold"));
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
    }
}
