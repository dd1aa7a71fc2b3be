using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autofac;
using GalroRo;
using PriviZo.ActionComponent;
using PriviZo.DataProvider.BaseData;
using PriviZo.ExtendFileData;
using PriviZo.PPTFile;
using PriviZo.Tests.DataProvider;
using RenleNix.TomatoModule;
using SylaTec;
using Tomato.Modularity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace PriviZo.Tests.Editor
{
    public class PlayTests
    {
        private static void Frame(int count = 1)
        {
            for (int i = 0; i < count; i++)
                EngineLoop.Frame();
        }

        // One finger (the left mouse button) down at fromX, moved to toX, lifted.
        private static void Swipe(float fromX, float toX)
        {
            Input.mousePosition = new Vector3(fromX, 300f, 0f);
            Input.SetMouseButton(0, true);
            Frame();
            Input.mousePosition = new Vector3(toX, 300f, 0f);
            Frame();
            Input.SetMouseButton(0, false);
            Frame();
        }

        private static Touch Finger(int id, float x)
        {
            return new Touch { fingerId = id, position = new Vector2(x, 300f), phase = TouchPhase.Moved };
        }

        // The mobile shell ("3DPPTMobileEditor", ValsaRo/) as its module loader starts it, in the main scene's
        // objects as the Launcher makes them, with a new 3-page file. Returns the main camera.
        private static Camera StartMobileShellWithThreePages()
        {
            EngineLoop.Reset();
            EngineLoop.FixedStep = 0.1f;
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "privizo-play-" + Guid.NewGuid().ToString("N"));
            new GameObject("Canvas", typeof(Canvas), typeof(CanvasScaler), typeof(GraphicRaycaster)).tag = "MainCanvas";
            new GameObject("UICamera", typeof(Camera));
            Camera camera = new GameObject("Main Camera", typeof(Camera)).GetComponent<Camera>();
            camera.tag = "MainCamera";
            new GameObject("EventSystem", typeof(EventSystem), typeof(StandaloneInputModule));
            var loader = new UIEditorBootstrapper();
            loader.Run();
            loader.Container.Resolve<IModuleManager>().LoadModule("3DPPTMobileEditor", null);
            Frame();

            FileManager manager = FileManager.Instance;
            manager.Create(true);
            manager.CreateBlankPage(manager.CurrentFile);
            manager.CreateBlankPage(manager.CurrentFile);
            return camera;
        }

        // DlgFilePageView's play button: from the first page.
        private static void Play()
        {
            FileManager.Instance.SwitchCurrentPage(FileManager.Instance.CurrentFile, 0);
            PPTStateManager.Instance.Transite(FSMStateEnum.Play);
            Frame();
        }

        // Played with the gestures EasyTouch reads from the engine's input. Each shell test in a domain of its own:
        // the process's one state machine (PPTStateManager) takes the states of the first shell that starts.
        private static void PlayWithGesturesInTheMobileShell()
        {
            AppDomain domain = AppDomain.CurrentDomain;
            Camera camera = StartMobileShellWithThreePages();
            FileManager manager = FileManager.Instance;
            Play();
            domain.SetData("played", PPTStateManager.Instance.CurState == FSMStateEnum.Play && GameObject.Find("DlgPlayState") != null);

            var pages = new List<int>();
            Swipe(600f, 200f);
            pages.Add(manager.CurrentFile.CurrentPageIndex);
            Swipe(600f, 200f);
            pages.Add(manager.CurrentFile.CurrentPageIndex);
            Swipe(200f, 600f);
            pages.Add(manager.CurrentFile.CurrentPageIndex);
            domain.SetData("pages", pages.ToArray());

            // Two fingers moving apart by 100 px in one frame zoom in, up to the 1.5 the shell allows.
            Vector3 cameraAt = camera.transform.position;
            Input.SetTouches(Finger(0, 400f), Finger(1, 500f));
            Frame();
            Input.SetTouches(Finger(0, 350f), Finger(1, 550f));
            Frame();
            Input.SetTouches();
            Frame();
            domain.SetData("scale", PageScaleController.Instance.CurrentPageScale);
            // The camera moves toward the page along its view.
            domain.SetData("cameraMoved", Vector3.Dot(camera.transform.position - cameraAt, camera.transform.forward));

            // Next on the last page ends the show (its end screen), and a left swipe there returns to editing.
            Swipe(600f, 200f);
            Swipe(600f, 200f);
            domain.SetData("lastPage", manager.CurrentFile.CurrentPageIndex);
            domain.SetData("ended", GameObject.Find("DlgPlayState") == null && GameObject.Find("DlgPlayStateEnd") != null);
            Swipe(600f, 200f);
            domain.SetData("edit", PPTStateManager.Instance.CurState == FSMStateEnum.Edit);
            domain.SetData("editPage", manager.CurrentFile.CurrentPageIndex);
            domain.SetData("touchGone", GameObject.Find("EasyTouch") == null);
        }

        // Page 1 holds an item with an enter action: it is hidden when the show starts, the first swipe plays the
        // action (the page stays), a swipe back rolls it back, and once played the next swipe turns the page.
        private static void PlayAnActionInTheMobileShell()
        {
            AppDomain domain = AppDomain.CurrentDomain;
            StartMobileShellWithThreePages();
            BaseInstanceTests.LoadItemTemplate();
            FileManager manager = FileManager.Instance;
            FileInstance file = manager.CurrentFile;
            var item = new ItemExtendFile(new ItemDataExtendFile { fileName = "a.txt" });
            manager.AddItem(file, file.GetPage(0), item);
            ActionData action = manager.AddAction(file, file.GetPage(0), new List<BaseInstance> { item }, ActionTypeID.ActionItem_FlyIn)[0];
            // The action table's group of a fly-in: an enter action.
            action.groupId = 1;
            Play();

            var shown = new List<bool> { item.Root.activeSelf };
            var pages = new List<int> { file.CurrentPageIndex };
            foreach (bool left in new[] { true, false, true, true })
            {
                if (left)
                    Swipe(600f, 200f);
                else
                    Swipe(200f, 600f);
                shown.Add(item.Root.activeSelf);
                pages.Add(file.CurrentPageIndex);
            }
            domain.SetData("shown", shown.ToArray());
            domain.SetData("pages", pages.ToArray());
        }

        [Fact]
        public void AnEnterActionPlaysOnTheNextSwipeAndRollsBackOnTheSwipeBack()
        {
            AppDomain domain = AppDomain.CreateDomain("mobile-action", null, AppDomain.CurrentDomain.SetupInformation);
            domain.DoCallBack(PlayAnActionInTheMobileShell);

            Assert.Equal(new[] { false, true, false, true, true }, (bool[])domain.GetData("shown"));
            Assert.Equal(new[] { 0, 0, 0, 0, 1 }, (int[])domain.GetData("pages"));
        }

        [Fact]
        public void SwipesTurnThePagesPinchZoomsAndTheEndScreenReturnsToEditing()
        {
            AppDomain domain = AppDomain.CreateDomain("mobile-play", null, AppDomain.CurrentDomain.SetupInformation);
            domain.DoCallBack(PlayWithGesturesInTheMobileShell);

            Assert.True((bool)domain.GetData("played"));
            // Left, left, right: pages 2, 3, 2 (indices 1, 2, 1).
            Assert.Equal(new[] { 1, 2, 1 }, (int[])domain.GetData("pages"));
            Assert.Equal(1.5f, (float)domain.GetData("scale"));
            Assert.Equal(5f, (float)domain.GetData("cameraMoved"), 3);
            Assert.Equal(2, (int)domain.GetData("lastPage"));
            Assert.True((bool)domain.GetData("ended"));
            Assert.True((bool)domain.GetData("edit"));
            Assert.Equal(0, (int)domain.GetData("editPage"));
            Assert.True((bool)domain.GetData("touchGone"));
        }

        // The desktop editor ("3DPPTEditor", EltaTix/) as the Launcher starts it, run until its AppManager has
        // initialised, with its blank file grown to 3 pages.
        private static FileInstance StartTheEditorWithThreePages()
        {
            bool initComplete = false;
            EltaTix.AppManager.OnInitComplete += () => initComplete = true;
            EngineLoop.FixedStep = 0.1f;
            Launcher.Program.RegisterScenes();
            EngineLoop.Start();
            if (!EngineLoop.RunUntil(() => initComplete, 60f))
                throw new Exception("The editor did not initialise.");
            FileInstance file = FileManager.Instance.CurrentFile;
            FileManager.Instance.CreateBlankPage(file);
            FileManager.Instance.CreateBlankPage(file);
            Frame();
            return file;
        }

        private static void ClickIn(MonoBehaviour dlg, string path)
        {
            dlg.transform.Find(path).GetComponent<Button>().onClick.Invoke();
            Frame();
        }

        // The main window's play button (from the first page), then the slideshow's page buttons: next, next,
        // previous; next on the last page shows the end tip and keeps the page, and the next after it ends the show.
        private static void PlayInTheDesktopEditor()
        {
            AppDomain domain = AppDomain.CurrentDomain;
            FileInstance file = StartTheEditorWithThreePages();
            FileManager.Instance.SwitchCurrentPage(file, 2);
            var main = EltaTix.UIManager.Instance.GetExistDlg<EltaTix.DlgMain>();
            main.GetComponentsInChildren<Button>(true).First(b => b.name == "BtnPlay").onClick.Invoke();
            Frame();
            var dlg = EltaTix.UIManager.Instance.GetExistDlg<EltaTix.DlgPlayMode>();
            domain.SetData("played", PPTStateManager.Instance.CurState == FSMStateEnum.Play && dlg != null);

            var pages = new List<int> { file.CurrentPageIndex };
            foreach (string button in new[] { "RightNextPageBtn", "RightNextPageBtn", "RightPrevPageBtn", "RightNextPageBtn", "RightNextPageBtn" })
            {
                ClickIn(dlg, "PlayerControlPanel/RightBtnContainer/" + button);
                pages.Add(file.CurrentPageIndex);
            }
            domain.SetData("pages", pages.ToArray());
            domain.SetData("tip", dlg.transform.Find("BtnPlayOverTip").gameObject.activeSelf && EltaTix.PlayControl.Instance.IsTailPage);
            ClickIn(dlg, "PlayerControlPanel/RightBtnContainer/RightNextPageBtn");
            domain.SetData("edit", PPTStateManager.Instance.CurState == FSMStateEnum.Edit);
            domain.SetData("closed", EltaTix.UIManager.Instance.GetExistDlg<EltaTix.DlgPlayMode>() == null);
            Application.Quit();
        }

        [Fact]
        public void PlayTurnsThePagesWithTheSlideshowButtonsAndEndsAfterTheLastPage()
        {
            AppDomain domain = AppDomain.CreateDomain("desktop-play", null, AppDomain.CurrentDomain.SetupInformation);
            domain.DoCallBack(PlayInTheDesktopEditor);

            Assert.True((bool)domain.GetData("played"));
            Assert.Equal(new[] { 0, 1, 2, 1, 2, 2 }, (int[])domain.GetData("pages"));
            Assert.True((bool)domain.GetData("tip"));
            Assert.True((bool)domain.GetData("edit"));
            Assert.True((bool)domain.GetData("closed"));
        }

        // Played from the title bar with the mouse: a click on the first page's picture opens the play item menu
        // and keeps the page, a click on the empty stage turns it.
        private static void ClickAnItemAndTheStageInPlay()
        {
            FileInstance file = FileManager.Instance.CurrentFile;
            BaseInstance image = MouseEditTests.InsertPicture(file.CurrentPage);
            FileManager.Instance.CreateBlankPage(file);
            var main = EltaTix.UIManager.Instance.GetExistDlg<EltaTix.DlgMain>();
            EditorRun.MouseClick(main.transform.Find("Titlebar/BtnMenuPanel/BtnPlay"));
            EngineLoop.RunFor(1f);
            ClickAt(Camera.main.WorldToScreenPoint(image.Root.transform.position));
            EltaTix.DlgBase menu = EltaTix.UIManager.Instance.GetExistDlg(EditorRun.EditorType("DlgPlayItemMenu"));
            EditorRun.Set("menu", menu != null && Dialogs.Views.Unreached(menu.transform).Length == 0 && file.CurrentPageIndex == 0);
            // Its open button shows the item's rows beside it, and the close button in its place.
            EditorRun.MouseClick(menu.transform.Find("Container/BtnOpen"));
            EditorRun.Set("rows", EltaTix.UIManager.Instance.GetExistDlg(EditorRun.EditorType("DlgNoFocusContextMenu")).transform.childCount);
            EditorRun.Set("close", menu.transform.Find("Container/BtnClose").gameObject.activeSelf);
            EngineLoop.RunFor(0.5f);
            ClickAt(new Vector3(1500f, 800f, 0f));
            EngineLoop.RunFor(1f);
            EditorRun.Set("page", file.CurrentPageIndex);
        }

        private static void ClickAt(Vector3 at)
        {
            Input.mousePosition = at;
            Frame();
            Input.SetMouseButton(0, true);
            Frame();
            Input.SetMouseButton(0, false);
            Frame();
        }

        [Fact]
        public void InPlayAClickOnAnItemOpensItsMenuAndAClickOnTheStageTurnsThePage()
        {
            EditorRun.Run(ClickAnItemAndTheStageInPlay, domain =>
            {
                Assert.True((bool)domain.GetData("menu"));
                Assert.Equal(3, (int)domain.GetData("rows"));
                Assert.True((bool)domain.GetData("close"));
                Assert.Equal(1, (int)domain.GetData("page"));
            });
        }

        // The start bar's transition button, a transition picked in the dialog's list (its second), applied to
        // all pages; then the main window's undo.
        private static void ApplyATransitionToAllPages()
        {
            AppDomain domain = AppDomain.CurrentDomain;
            FileInstance file = StartTheEditorWithThreePages();
            // The transitions come with the scene theme, once the file's scene has loaded.
            domain.SetData("themed", EngineLoop.RunUntil(() => DependencyInjection.Container.Resolve<CustomTransitionManager>().CurrTransitionDatas != null, 20f));
            var main = EltaTix.UIManager.Instance.GetExistDlg<EltaTix.DlgMain>();
            main.GetComponentsInChildren<Transform>(true).First(t => t.name == "StartMenuBar").Find("RightContainer/BtnTransition").GetComponent<Button>().onClick.Invoke();
            Frame();
            var dlg = EltaTix.UIManager.Instance.GetExistDlg<EltaTix.DlgTransition>();
            Transform content = dlg.transform.Find("Container/MainContainer/TransitionContainer/Left/Scroll View/Viewport/Content");
            content.Cast<Transform>().Where(t => t.gameObject.activeSelf).ElementAt(1).Find("Main/Icon").GetComponent<Button>().onClick.Invoke();
            Frame();
            ClickIn(dlg, "Container/MainContainer/TransitionContainer/Right/Bottom/BtnApplyAll");
            domain.SetData("applied", Enumerable.Range(0, file.PageCount).Select(i => file.GetPage(i).pageData.EffectType).ToArray());
            domain.SetData("closed", EltaTix.UIManager.Instance.GetExistDlg<EltaTix.DlgTransition>() == null);
            main.GetComponentsInChildren<Button>(true).First(b => b.name == "BtnUndo").onClick.Invoke();
            Frame();
            domain.SetData("undone", Enumerable.Range(0, file.PageCount).Select(i => file.GetPage(i).pageData.EffectType).ToArray());
            Application.Quit();
        }

        [Fact]
        public void ATransitionAppliedToAllPagesIsStoredOnEachAndUndone()
        {
            AppDomain domain = AppDomain.CreateDomain("transition", null, AppDomain.CurrentDomain.SetupInformation);
            domain.DoCallBack(ApplyATransitionToAllPages);

            Assert.True((bool)domain.GetData("themed"));
            Assert.Equal(new[] { 2, 2, 2 }, (int[])domain.GetData("applied"));
            Assert.True((bool)domain.GetData("closed"));
            Assert.Equal(new[] { 0, 0, 0 }, (int[])domain.GetData("undone"));
        }

        // With the third page selected, a Ctrl click on the first thumbnail makes it the current page and a second Ctrl click
        // takes it out of the selection; the dialog's second transition applied to the current pages, then the main window's undo.
        private static void ApplyATransitionToTheCurrentPageOutsideTheSelection()
        {
            FileInstance file = FileManager.Instance.CurrentFile;
            FileManager.Instance.CreateBlankPage(file);
            FileManager.Instance.CreateBlankPage(file);
            EngineLoop.RunUntil(() => DependencyInjection.Container.Resolve<CustomTransitionManager>().CurrTransitionDatas != null, 20f);
            var main = EltaTix.UIManager.Instance.GetExistDlg<EltaTix.DlgMain>();
            Transform thumbnail = main.transform.Find("OptionPanel/Left/LeftContainer/PageViewList/Scroll View/Viewport/Content").GetChild(0);
            Input.SetKey(KeyCode.LeftControl, true);
            EditorRun.MouseClick(thumbnail);
            EditorRun.MouseClick(thumbnail);
            Input.SetKey(KeyCode.LeftControl, false);
            EditorRun.MouseClick(main.transform.Find("EditPanelMask/EditPanel/StartMenuBar/RightContainer/BtnTransition"));
            var dlg = EltaTix.UIManager.Instance.GetExistDlg<EltaTix.DlgTransition>();
            Transform content = dlg.transform.Find("Container/MainContainer/TransitionContainer/Left/Scroll View/Viewport/Content");
            EditorRun.MouseClick(content.Cast<Transform>().Where(t => t.gameObject.activeSelf).ElementAt(1).Find("Main/Icon"));
            EditorRun.MouseClick(dlg.transform.Find("Container/MainContainer/TransitionContainer/Right/Bottom/BtnApplyCurrent"));
            EditorRun.Set("applied", Enumerable.Range(0, file.PageCount).Select(i => file.GetPage(i).pageData.EffectType).ToArray());
            EditorRun.MouseClick(main.transform.Find("Titlebar/BtnMenuPanel/BtnUndo"));
            EditorRun.Set("undone", Enumerable.Range(0, file.PageCount).Select(i => file.GetPage(i).pageData.EffectType).ToArray());
        }

        [Fact]
        public void ATransitionAppliedToTheCurrentPageOutsideTheSelectionIsUndoneOnItToo()
        {
            EditorRun.Run(ApplyATransitionToTheCurrentPageOutsideTheSelection, domain =>
            {
                Assert.Equal(new[] { 2, 0, 2 }, (int[])domain.GetData("applied"));
                Assert.Equal(new[] { 0, 0, 0 }, (int[])domain.GetData("undone"));
            });
        }
    }
}
