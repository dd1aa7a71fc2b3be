using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Autofac;
using BasicOperation;
using EltaTix;
using GalroRo;
using PriviZo.DataProvider.BaseData;
using PriviZo.FlyingText3D.ItemText;
using PriviZo.PPTPage;
using PriviZo.Tests.Format;
using PriviZo.Tests.Images;
using PriviZo.Tests.Media;
using SylaTec;
using UnityEngine;
using Xunit;
using static PriviZo.Tests.Editor.EditorRun;
using SColor = System.Drawing.Color;

namespace PriviZo.Tests.Editor
{
    // The mouse through the input module on the items of a started editor: the operation library selects,
    // drags and scales them, and the editor's undo puts them back.
    public class MouseEditTests
    {
        [DllImport("Comdlg32.dll", CharSet = CharSet.Unicode)]
        private static extern void HostStandIn_PickFiles(char[] list);

        private static void MouseTo(Vector2 at)
        {
            Input.mousePosition = at;
            EngineLoop.Frame();
        }

        private static void Button(bool down)
        {
            Input.SetMouseButton(0, down);
            EngineLoop.Frame();
        }

        // Presses at from, moves to to in steps, releases.
        internal static void DragFromTo(Vector2 from, Vector2 to)
        {
            MouseTo(from);
            Button(true);
            for (int i = 1; i <= 4; i++)
                MouseTo(from + (to - from) * (i / 4f));
            Button(false);
        }

        private static Vector2 OnScreen(Transform t)
        {
            return Camera.main.WorldToScreenPoint(t.position);
        }

        internal static BaseInstance InsertPicture(PageInstance page)
        {
            Application.platform = RuntimePlatform.WindowsPlayer;
            var main = UIManager.Instance.GetExistDlg<DlgMain>();
            main.GetComponentsInChildren<UnityEngine.UI.Toggle>(true).First(t => t.name == "InsertToggle").isOn = true;
            Transform bar = main.GetComponentsInChildren<Transform>(true).First(t => t.name == "InsertMenuBar");
            PickFile(ImageFiles.Write(Path.Combine(ImageFiles.NewDir("mouse"), "photo.png"), 320, 240, SColor.Red, SColor.Blue, ImageFormat.Png));
            Click(bar.Find("InsertPanel/Top/InsertImage/BtnInsertImage"));
            EngineLoop.RunUntil(() => page.ListItems.Count == 1, 10f);
            return page.ListItems[0];
        }

        private static void SelectDragAndUndo()
        {
            PageInstance page = FileManager.Instance.CurrentFile.CurrentPage;
            BaseInstance image = InsertPicture(page);
            var selection = DependencyInjection.Container.Resolve<ItemSelection>();
            Vector3 start = image.Root.transform.localPosition;
            Vector2 centre = OnScreen(image.Root.transform);

            // Ctrl+click adds the picture to the selection and takes it out again.
            Input.SetKey(KeyCode.LeftControl, true);
            MouseTo(centre);
            Button(true);
            Button(false);
            Set("ctrlAdds", SelectionManager.Instance.SelectedGameObjectList.Contains(image.Root));
            Button(true);
            Button(false);
            Input.SetKey(KeyCode.LeftControl, false);
            Set("ctrlRemoves", selection.GetSelectedItems()?.Count ?? 0);
            Button(true);
            Button(false);
            Set("clickSelects", selection.GetSelectedItems()?.Count == 1 && selection.GetSelectedItems()[0] == image);

            DragFromTo(centre, centre + new Vector2(60f, 0f));
            Set("moved", image.Root.transform.localPosition.x - start.x);
            Set("dataMoved", image.Data.LocalPosition.x - start.x);
            Keys(KeyCode.LeftControl, KeyCode.Z);
            Set("undone", image.Root.transform.localPosition == start);

            // After that plain drag, Ctrl+click takes the picture out and adds it again, copying nothing; an
            // empty click clears the selection, and a Ctrl+drag (held past the key repeat's delay) drops a copy.
            Input.SetKey(KeyCode.LeftControl, true);
            MouseTo(centre);
            Button(true);
            Button(false);
            Set("ctrlOut", selection.GetSelectedItems()?.Count ?? 0);
            Button(true);
            Button(false);
            Set("ctrlIn", selection.GetSelectedItems()?.Count == 1 ? page.ListItems.Count : 0);
            Input.SetKey(KeyCode.LeftControl, false);
            MouseTo(new Vector2(1615f, 35f));
            Button(true);
            Button(false);
            Set("emptyClears", selection.GetSelectedItems()?.Count ?? 0);
            Input.SetKey(KeyCode.LeftControl, true);
            MouseTo(centre);
            Button(true);
            MouseTo(centre + new Vector2(30f, 0f));
            EngineLoop.RunFor(0.5f);
            MouseTo(centre + new Vector2(60f, 0f));
            Button(false);
            Input.SetKey(KeyCode.LeftControl, false);
            EngineLoop.Frame();
            Set("copied", page.ListItems.Count);
        }

        [Fact]
        public void AClickSelectsAPictureCtrlClickTogglesItADragMovesItUndoPutsItBackCtrlDragCopiesAndAnEmptyClickClears()
        {
            Run(SelectDragAndUndo, domain =>
            {
                Assert.True((bool)domain.GetData("ctrlAdds"));
                Assert.Equal(0, (int)domain.GetData("ctrlRemoves"));
                Assert.True((bool)domain.GetData("clickSelects"));
                Assert.True((float)domain.GetData("moved") > 0f);
                Assert.Equal((float)domain.GetData("moved"), (float)domain.GetData("dataMoved"));
                Assert.True((bool)domain.GetData("undone"));
                Assert.Equal(0, (int)domain.GetData("ctrlOut"));
                Assert.Equal(1, (int)domain.GetData("ctrlIn"));
                Assert.Equal(2, (int)domain.GetData("copied"));
                Assert.Equal(0, (int)domain.GetData("emptyClears"));
            });
        }

        private static void ScaleRotateAndWheel()
        {
            PageInstance page = FileManager.Instance.CurrentFile.CurrentPage;
            BaseInstance image = InsertPicture(page);
            MouseTo(OnScreen(image.Root.transform));
            Button(true);
            Button(false);
            var width = ((RectTransform)image.Root.transform).sizeDelta.x;
            var gizmo = EasyGizmoManager.Instance.GetGizmo2DObjList()[0].GetComponent<MonGizmoScript>().GizmoComponent;
            Vector2 corner = gizmo.TwoDScaleballSet[(int)GizmoOperateDirection.LowerRight].transform.position;
            DragFromTo(corner, corner + new Vector2(40f, -40f));
            Set("wider", ((RectTransform)image.Root.transform).sizeDelta.x > width);
            Set("dataWidth", image.Data.Width == ((RectTransform)image.Root.transform).sizeDelta.x);

            Vector2 rotate = gizmo.RotateByZAxis.position;
            DragFromTo(rotate, rotate + new Vector2(80f, -20f));
            Set("turned", image.Root.transform.localEulerAngles.z != 0f);
            Keys(KeyCode.LeftControl, KeyCode.Z);
            Set("turnUndone", image.Root.transform.localEulerAngles.z == 0f && image.Data.Width != width);
            Keys(KeyCode.LeftControl, KeyCode.Z);
            Set("scaleUndone", ((RectTransform)image.Root.transform).sizeDelta.x == width && image.Data.Width == width);

            Input.SetKey(KeyCode.LeftControl, true);
            Input.SetScroll(new Vector2(0f, 1f));
            EngineLoop.Frame();
            Input.SetKey(KeyCode.LeftControl, false);
            EngineLoop.Frame();
            Set("errors", Log.Count(l => l.Contains("NullReferenceException")));
        }

        [Fact]
        public void TheGizmoCornerScalesTheRotateHandleTurnsEachUndoneAndCtrlWheelActs()
        {
            Run(ScaleRotateAndWheel, domain =>
            {
                Assert.True((bool)domain.GetData("wider"));
                Assert.True((bool)domain.GetData("dataWidth"));
                Assert.True((bool)domain.GetData("turned"));
                Assert.True((bool)domain.GetData("turnUndone"));
                Assert.True((bool)domain.GetData("scaleUndone"));
                Assert.Equal(0, (int)domain.GetData("errors"));
            });
        }

        // Two texts from the Insert tab, each typed a narrow word and left by a click on empty stage, and a word
        // cloud, each dragged from the middle of what it shows, move with the mouse: the gizmo that the press
        // brings up under the mouse (a narrow text's side handles) takes none of these drags.
        private static void DragItemsThePressSelects()
        {
            var moved = new System.Collections.Generic.List<string>();
            foreach (string button in new[] { "Top/InsertText/BtnInsertText", "Top/InsertText/BtnInsertText", "Second/WordCloud/InsertWordCloud" })
            {
                Click(ChartEditTests.InsertBar(), "InsertPanel/" + button);
                Transform item = FileManager.Instance.CurrentFile.CurrentPage.ListItems.Last().Root.transform;
                if (button.EndsWith("Text"))
                {
                    Input.TypeText("I");
                    EngineLoop.RunFor(0.2f);
                    MouseTo(new Vector2(1615f, 35f));
                    Button(true);
                    Button(false);
                }
                Vector3 start = item.localPosition;
                Vector2 middle = Camera.main.WorldToScreenPoint(item.GetComponentInChildren<Renderer>().bounds.center);
                DragFromTo(middle, middle + new Vector2(0f, 180f));
                moved.Add((item.localPosition - start).ToString());
            }
            Set("moved", moved.ToArray());
        }

        [Fact]
        public void TextsAndAWordCloudThatThePressSelectsMoveWithTheirDrag()
        {
            Run(DragItemsThePressSelects, domain =>
                Assert.Equal(new[] { "(0.0, 180.0, 0.0)", "(0.0, 180.0, 0.0)", "(0.0, 180.0, 0.0)" }, (string[])domain.GetData("moved")));
        }

        // A point on the item a fifth of its size from its lower left corner (left of the stage's centre).
        internal static Vector2 LeftPart(BaseInstance item)
        {
            Bounds bounds = item.Root.GetComponentInChildren<Collider>().bounds;
            Vector2 lowerLeft = Camera.main.WorldToScreenPoint(bounds.min);
            return lowerLeft + ((Vector2)Camera.main.WorldToScreenPoint(bounds.max) - lowerLeft) * 0.2f;
        }

        // A point on the table's top outer border (shown while it is selected), a quarter along, clear of the gizmo's handles.
        internal static Vector2 OnTopBorder(BaseInstance table)
        {
            var corners = new Vector3[4];
            ((RectTransform)table.Root.transform.Find("OutBorder/Top")).GetWorldCorners(corners);
            Vector2 lowerLeft = Camera.main.WorldToScreenPoint(corners[0]);
            return lowerLeft + ((Vector2)Camera.main.WorldToScreenPoint(corners[2]) - lowerLeft) * 0.25f;
        }

        // The centre of the table's line between its first two columns, or rows.
        private static Vector2 OnLine(PriviZo.Form.ItemFormComp form, PriviZo.Form.PartingLineType type)
        {
            var corners = new Vector3[4];
            form.PartingLineGrid.GetComponentsInChildren<PriviZo.Form.MonPartingLine>().First(l => l.PartingLineType == type && l.ColumnId == 1 && l.RowId == 1).mRectTransform.GetWorldCorners(corners);
            return (Camera.main.WorldToScreenPoint(corners[0]) + Camera.main.WorldToScreenPoint(corners[2])) / 2;
        }

        // Whether each row of the menu a right click at the point opens has its icon.
        private static void RightClickAndTakeIcons(Vector2 at, System.Collections.Generic.List<string> rows)
        {
            MouseTo(at);
            Input.SetMouseButton(1, true);
            EngineLoop.Frame();
            Input.SetMouseButton(1, false);
            EngineLoop.RunFor(0.2f);
            Transform menu = Dialogs.Views.Dlg("DlgContextMenu");
            rows.AddRange(menu.Cast<Transform>().Where(row => row.Find("Container/Icon") != null)
                .Select(row => row.Find("Container/Name").GetComponent<UnityEngine.UI.Text>().text + (row.Find("Container/Icon").GetComponent<UnityEngine.UI.Image>().sprite == null ? " no icon" : "")));
            UIManager.Instance.Close(menu.GetComponent<DlgBase>());
            EngineLoop.Frame();
        }

        // A linked picture: the mouse resting on it shows the link's tip. The picture's, a text's and a page
        // thumbnail's right-click menus show each row's icon.
        private static void HoverALinkedPictureAndOpenTheMenus()
        {
            int start = Log.Count;
            BaseInstance image = InsertPicture(FileManager.Instance.CurrentFile.CurrentPage);
            Vector2 onPicture = LeftPart(image);
            MouseTo(onPicture);
            Button(true);
            Button(false);
            Transform main = UIManager.Instance.GetExistDlg<DlgMain>().transform;
            Click(main.Find("EditPanelMask/EditPanel/InsertMenuBar/InsertPanel/Top/InsertHyperlink/BtnInsertHyperlink"));
            Transform link = Dialogs.Views.Dlg("DlgHyperlinkMain");
            link.Find("UrlInput").GetComponent<UnityEngine.UI.InputField>().text = "http://127.0.0.1/lesson";
            link.Find("TipInput").GetComponent<UnityEngine.UI.InputField>().text = "the lesson";
            Click(link.Find("BtnConfirm"));
            MouseTo(new Vector2(1615f, 35f));
            Button(true);
            Button(false);
            MouseTo(onPicture);
            EngineLoop.RunFor(1.2f);
            Transform tip = Dialogs.Views.Dlg("DlgHyperlinkShowTip");
            Set("tip", tip == null ? null : tip.Find("Panel/Tip").GetComponent<UnityEngine.UI.Text>().text);

            var rows = new System.Collections.Generic.List<string>();
            Button(true);
            Button(false);
            RightClickAndTakeIcons(onPicture, rows);
            MouseTo(new Vector2(1615f, 35f));
            Button(true);
            Button(false);
            Click(main.Find("EditPanelMask/EditPanel/InsertMenuBar/InsertPanel/Top/InsertText/BtnInsertText"));
            Input.TypeText("Hi");
            EngineLoop.RunFor(0.2f);
            MouseTo(LeftPart(FileManager.Instance.CurrentFile.CurrentPage.ListItems.Last()));
            Button(true);
            Button(false);
            Keys(KeyCode.Escape);
            RightClickAndTakeIcons(new Vector2(1615f, 35f), rows);
            Transform thumbnail = main.Find("OptionPanel/Left/LeftContainer/PageViewList/Scroll View/Viewport/Content").Cast<Transform>().First(t => t.gameObject.activeSelf);
            RightClickAndTakeIcons(RectTransformUtility.WorldToScreenPoint(null, thumbnail.position), rows);
            Set("rows", rows.ToArray());
            Set("errors", Log.Skip(start).Where(l => l.Contains("LoadAsset failed") || l.Contains("no view")).ToArray());
        }

        [Fact]
        public void ALinkedPictureShowsItsTipUnderTheMouseAndThePictureTextAndPageMenusShowEachRowsIcon()
        {
            Run(HoverALinkedPictureAndOpenTheMenus, domain =>
            {
                Assert.Equal(new string[0], (string[])domain.GetData("errors"));
                Assert.Equal("the lesson\n按住Crtl并单击可访问链接", (string)domain.GetData("tip"));
                string[] rows = (string[])domain.GetData("rows");
                Assert.Equal(12 + 8 + 7, rows.Length);
                Assert.DoesNotContain(rows, row => row.EndsWith(" no icon"));
            });
        }

        // A text inserted and typed: Escape ends its input and the bold button acts on it; its gizmo's corner
        // scales it, its rotate handle turns it and a drag from its centre moves it, each undone; the right
        // arrow moves it in its data too. A second text's input ends with a click on empty stage.
        private static void EditATypedText()
        {
            var main = UIManager.Instance.GetExistDlg<DlgMain>();
            main.transform.Find("ToggleMenuPanel/InsertToggle").GetComponent<UnityEngine.UI.Toggle>().isOn = true;
            EngineLoop.Frame();
            Transform insertText = main.transform.Find("EditPanelMask/EditPanel/InsertMenuBar/InsertPanel/Top/InsertText/BtnInsertText");
            Click(insertText);
            var text = (ItemText)FileManager.Instance.CurrentFile.CurrentPage.ListItems.Last();
            Input.TypeText("Hi");
            EngineLoop.RunFor(0.2f);
            Keys(KeyCode.Escape);
            Set("inputEnded", !Text3DInputUtility.Instance.isFocus);
            Click(main.transform.Find("EditPanelMask/EditPanel/FormatMenuBar").GetComponentsInChildren<Transform>().First(t => t.name == "BtnBold"));
            Set("bold", text.ParagraphInfo.SelectMany(p => p.charInfos).All(c => c.richInfo.isBold));

            Transform t3 = text.Root.transform;
            var gizmo = EasyGizmoManager.Instance.GetGizmo2DObjList()[0].GetComponent<MonGizmoScript>().GizmoComponent;
            Vector2 corner = gizmo.TwoDScaleballSet[(int)GizmoOperateDirection.LowerRight].transform.position;
            DragFromTo(corner, corner + new Vector2(40f, -40f));
            Set("scaled", t3.localScale.x > 1f);
            Keys(KeyCode.LeftControl, KeyCode.Z);
            Set("scaleUndone", t3.localScale == Vector3.one);
            Vector2 rotate = EasyGizmoManager.Instance.GetGizmo2DObjList()[0].GetComponent<MonGizmoScript>().GizmoComponent.RotateByZAxis.position;
            DragFromTo(rotate, rotate + new Vector2(80f, -20f));
            Set("turned", t3.localEulerAngles.z != 0f);
            Keys(KeyCode.LeftControl, KeyCode.Z);
            Set("turnUndone", t3.localEulerAngles.z == 0f);
            Vector3 start = t3.localPosition;
            DragFromTo(OnScreen(t3), OnScreen(t3) + new Vector2(-60f, 0f));
            Set("dragged", t3.localPosition.x < start.x && text.Data.LocalPosition == t3.localPosition);
            Keys(KeyCode.LeftControl, KeyCode.Z);
            Set("dragUndone", t3.localPosition == start);

            MouseTo(OnScreen(t3));
            Keys(KeyCode.RightArrow);
            Set("moved", text.Data.LocalPosition != start && text.Data.LocalPosition == t3.localPosition);
            Keys(KeyCode.LeftControl, KeyCode.Z);
            Set("undone", t3.localPosition == start && text.Data.LocalPosition == start);

            Click(insertText);
            Input.TypeText("Yo");
            EngineLoop.RunFor(0.2f);
            MouseTo(new Vector2(1615f, 35f));
            Button(true);
            Button(false);
            Set("clickEnded", !Text3DInputUtility.Instance.isFocus);
        }

        [Fact]
        public void ATypedTextEndsItsInputWithEscapeOrAnEmptyClickAndItsGizmoScalesTurnsAndMovesItUndoably()
        {
            Run(EditATypedText, domain =>
            {
                foreach (string name in new[] { "inputEnded", "bold", "scaled", "scaleUndone", "turned", "turnUndone", "dragged", "dragUndone", "moved", "undone", "clickEnded" })
                    Assert.True((bool)domain.GetData(name), name);
            });
        }

        // Each alone on the page, a photo wall, an audio, a word cloud and a table are selected by a click on
        // them beside their centre after a click on empty stage cleared the selection (then deleted). The mouse on
        // the new table's line between two columns, or rows, shows its split cursor. A drag over the new table's
        // cells selects their block and leaves it in place. A text typed before it, dragged from
        // where the table leaves it bare, lies under the table's first cell at the table's depth, its letter as near
        // as the cell's text and nearer than the cell: a drag begun there on its letter, after an empty click,
        // selects the text and moves it alone. A drag of the table's outer border moves it with the mouse, as a
        // picture moves (the mouse on the border of the table so selected shows the border's cursor, off it not),
        // and behind a word cloud inserted then: a drag begun on the word cloud, nearer than the grid
        // behind it, after an empty click, moves it alone, a click there selects it alone, and the table's place,
        // size, cell block and texts stay. Its first cell takes the typing until that empty click, and the border's
        // two drags leave no cell typing; its pressed cell, pressed again, takes a sentence that grows its row, until
        // one press on the next cell of that row above its text, and that cell, pressed again below its text, until
        // Escape; a click on a row line after an empty click selects the table, no cell, and Delete then removes the table.
        private static void ClickEachKind()
        {
            PageInstance page = FileManager.Instance.CurrentFile.CurrentPage;
            var selection = DependencyInjection.Container.Resolve<ItemSelection>();
            var picked = new System.Collections.Generic.List<string>();
            System.Action<Vector2> press = at =>
            {
                MouseTo(at);
                Button(true);
                Button(false);
            };
            System.Action<BaseInstance> click = item =>
            {
                press(new Vector2(1615f, 35f));
                bool cleared = selection.GetSelectedItems() == null;
                Vector2 at = OnScreen(item.Root.transform) - new Vector2(40f, 0f);
                press(at);
                picked.Add(cleared && at.x > 0f && at.x < Screen.width && at.y > 0f && at.y < Screen.height && selection.GetSelectedItems()?.Count == 1 && selection.GetSelectedItems()[0] == item ? item.GetType().Name : "none");
                Keys(KeyCode.Delete);
            };
            string dir = ImageFiles.NewDir("kinds");
            ImageFiles.Write(Path.Combine(dir, "a.png"), 200, 100, SColor.Green, SColor.Red, ImageFormat.Png);
            ImageFiles.Write(Path.Combine(dir, "b.png"), 200, 100, SColor.Blue, SColor.Red, ImageFormat.Png);
            MouseClick(ImageFormatTests.Tab("InsertToggle").transform.Find("InsertPanel/Top/InsertImage/BtnMoreImage"));
            MouseClick(UIManager.Instance.GetExistDlg<DlgMoreImage>().transform.Find("BtnPhotoWall"));
            HostStandIn_PickFiles((dir + "\0a.png\0b.png\0\0").ToCharArray());
            Application.platform = RuntimePlatform.WindowsPlayer;
            MouseClick(UIManager.Instance.GetExistDlg<DlgSelectPhotoWall>().transform.Find("Panel/BtnConfirm"));
            click(page.ListItems.Last());
            click(ImageFormatTests.Insert("InsertAudio/BtnInsertAudio", MediaFiles.WriteText("sound.mp3", "ID3")));
            Click(ChartEditTests.InsertBar(), "InsertPanel/Second/WordCloud/InsertWordCloud");
            click(page.ListItems.Last());
            Click(ChartEditTests.InsertBar(), "InsertPanel/Top/InsertText/BtnInsertText");
            BaseInstance text = page.ListItems.Last();
            Input.TypeText("I");
            EngineLoop.RunFor(0.2f);
            press(new Vector2(1615f, 35f));
            Click(ChartEditTests.InsertBar(), "InsertPanel/Top/InsertTable/BtnInsertTable");
            MouseClick(UIManager.Instance.GetExistDlg(EditorType("DlgFormEdit")).transform.Find("Container/Content").GetChild(1 + 2 * 10 + 1));
            EngineLoop.RunFor(1f);
            var typing = new System.Collections.Generic.List<bool> { Text3DInputUtility.Instance.isFocus };
            BaseInstance table = page.ListItems.Last();
            Vector3 stood = table.Root.transform.localPosition;
            var form = (PriviZo.Form.ItemFormComp)table;
            System.Func<string> block = () =>
            {
                var cells = form.FormItemDrag.SelectedCellData;
                return cells.startCol + "," + cells.startRow + " " + cells.endCol + "," + cells.endRow;
            };
            var cursors = new System.Collections.Generic.List<string>();
            System.Action<Vector2> cursorAt = at =>
            {
                MouseTo(at);
                cursors.Add(typeof(EltaTix.CursorSystem.CursorManager).GetField("_currentStyle", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null).ToString());
            };
            foreach (var type in new[] { PriviZo.Form.PartingLineType.Column, PriviZo.Form.PartingLineType.Row })
                cursorAt(OnLine(form, type));
            DragFromTo(FormatBarTests.CellOnScreen(form, 1, 1), FormatBarTests.CellOnScreen(form, 2, 3));
            Set("cellDrag", block() + " " + (table.Root.transform.localPosition - stood));
            DragFromTo(LeftPart(text), LeftPart(text) + new Vector2(200f, 180f));
            Vector3 lay = text.Root.transform.localPosition;
            press(new Vector2(1615f, 35f));
            Vector2 letter = Camera.main.WorldToScreenPoint(text.Root.GetComponentInChildren<Renderer>().bounds.center);
            DragFromTo(letter, letter + new Vector2(250f, -200f));
            Set("underTable", lay + " " + selection.GetSelectedItems()[0].GetType().Name + " " + (table.Root.transform.localPosition - stood) + " " + (text.Root.transform.localPosition - lay));
            DragFromTo(OnTopBorder(table), OnTopBorder(table) + new Vector2(80f, -50f));
            Set("borderDrag", (table.Root.transform.localPosition - stood).ToString());
            cursorAt(OnTopBorder(table));
            cursorAt(new Vector2(1615f, 35f));
            Set("cursors", string.Join(" ", cursors));
            Click(ChartEditTests.InsertBar(), "InsertPanel/Second/WordCloud/InsertWordCloud");
            BaseInstance cloud = page.ListItems.Last();
            DragFromTo(OnTopBorder(table), OnTopBorder(table) - (Vector2)table.Root.transform.localPosition);
            System.Func<string> tableNow = () => table.Root.transform.localPosition + " " + ((RectTransform)table.Root.transform).sizeDelta + " " + block() + " "
                + string.Concat(form.VerticalContentDataList.SelectMany(v => v.FormCellDataList).Select(c => PriviZo.FlyingText3D.ParagraphHelper.GetText(c.CellFillStr.Text.ParagraphInfo)));
            string behind = tableNow();
            typing.Add(Text3DInputUtility.Instance.isFocus);
            Vector3 cloudAt = cloud.Root.transform.localPosition;
            press(new Vector2(1615f, 35f));
            DragFromTo(OnScreen(cloud.Root.transform), OnScreen(cloud.Root.transform) + new Vector2(-120f, 30f));
            Vector3 moved = cloud.Root.transform.localPosition - cloudAt;
            click(cloud);
            Set("inFront", moved + " " + (tableNow() == behind));
            click(table);
            typing.Add(Text3DInputUtility.Instance.isFocus);
            press(OnScreen(table.Root.transform) - new Vector2(40f, 0f));
            typing.Add(Text3DInputUtility.Instance.isFocus);
            Input.TypeText("Lanterns along the breakwater were lit one by one as the fog rolled in");
            EngineLoop.RunFor(0.2f);
            var corners = new Vector3[4];
            form.VerticalContentList[1].FormItemList[1].CurrentTrans.GetWorldCorners(corners);
            Vector2 low = Camera.main.WorldToScreenPoint(corners[0]), high = Camera.main.WorldToScreenPoint(corners[2]);
            press(new Vector2((low.x + high.x) / 2, high.y - 12f));
            Input.TypeText("q");
            System.Func<int, int, string> cellText = (column, row) => PriviZo.FlyingText3D.ParagraphHelper.GetText(form.VerticalContentDataList[column - 1].FormCellDataList[row - 1].CellFillStr.Text.ParagraphInfo);
            press(new Vector2((low.x + high.x) / 2, low.y + 12f));
            Input.TypeText("z");
            EngineLoop.RunFor(0.2f);
            Set("cellTyping", cellText(1, 2) + " " + cellText(2, 2));
            Keys(KeyCode.Escape);
            typing.Add(Text3DInputUtility.Instance.isFocus);
            press(new Vector2(1615f, 35f));
            press(OnLine(form, PriviZo.Form.PartingLineType.Row));
            typing.Add(selection.GetSelectedItems()?.Count == 1 && selection.GetSelectedItems()[0] == table && !form.FormItemDrag.SelectedCellData.isSelected);
            Keys(KeyCode.Delete);
            Set("table", string.Join(" ", typing) + " " + page.ListItems.Contains(table));
            Set("picked", picked.ToArray());
        }

        [Fact]
        public void AClickSelectsAPhotoWallAnAudioAWordCloudAndATable()
        {
            Run(ClickEachKind, domain =>
            {
                Assert.Equal("1,1 2,3 (0.0, 0.0, 0.0)", (string)domain.GetData("cellDrag"));
                Assert.Equal("(200.0, 180.0, 0.0) ItemText (0.0, 0.0, 0.0) (250.0, -200.0, 0.0)", (string)domain.GetData("underTable"));
                Assert.Equal("(80.0, -50.0, 0.0)", (string)domain.GetData("borderDrag"));
                Assert.Equal("(-120.0, 30.0, 0.0) True", (string)domain.GetData("inFront"));
                Assert.Equal(new[] { "PhotoWallComp", "ItemAudio", "ItemWordCloud", "ItemWordCloud", "ItemFormComp" }, (string[])domain.GetData("picked"));
                Assert.Equal("True False False True False True False", (string)domain.GetData("table"));
                Assert.Equal("Split_Line_V Split_Line_H Arrow Normal", (string)domain.GetData("cursors"));
                Assert.Equal("Lanterns along the breakwater were lit one by one as the fog rolled in z", (string)domain.GetData("cellTyping"));
            });
        }
    }
}
