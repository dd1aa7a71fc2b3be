using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Autofac;
using PriviZo.ShapeComponent;
using RenleNix.TomatoModule;
using Tomato.Modularity;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace PriviZo.Tests.ShapeComponent
{
    // Drawing a shape by dragging, as the editor does: the module of PriviZoShapeComponentPlugin/
    // from the loader, an insert through ShapeModule.CreateShape, then the pointer events the event
    // system sends to the full-screen overlay (MonoSvgDragOrClick); the host follows through
    // ShapeModuleEvent.
    public class ShapeDrawTests : IDisposable
    {
        private readonly List<string> hooks = new List<string>();
        private readonly GameObject page;

        public ShapeDrawTests()
        {
            EngineLoop.Reset();
            ShapeSession.Restart();
            new GameObject("Canvas").AddComponent<RectTransform>();
            var cam = new GameObject("Main Camera") { tag = "MainCamera" };
            cam.AddComponent<Camera>();
            // Far enough that a world unit is a screen pixel, as on the editor's canvas.
            cam.transform.position = new Vector3(0, 0, -540f / Mathf.Tan(30f * Mathf.Deg2Rad));
            page = new GameObject("page");
            ShapeSession.LoadModule();
            ShapeModuleEvent.OnBeginDragEventCallBack = (item, p) => hooks.Add("begin " + item.Root.name);
            ShapeModuleEvent.OnEndDragEventCallBack = item => hooks.Add("end " + item.Root.name);
            ShapeModuleEvent.OnMouseClickEventCallBack = (item, p) => hooks.Add("click " + item.Root.name);
            ShapeModuleEvent.OnCancelCreatingShapeEventCallBack = item => hooks.Add("cancel " + item.Root.name);
        }

        public void Dispose()
        {
            Input.SetMouseButton(0, false);
            Input.BeginFrame();
            Input.mousePosition = Vector3.zero;
            ShapeSession.Restart();
        }

        private static MonoSvgDragOrClick Overlay
        {
            get { return Shape2DManager.Instance.DragEvent.CurrentRect.GetComponent<MonoSvgDragOrClick>(); }
        }

        private static void Drag(Vector2 from, Vector2 to)
        {
            var overlay = Overlay;
            var data = new PointerEventData(null) { pressPosition = from, position = from };
            overlay.OnBeginDrag(data);
            Input.mousePosition = (from + to) / 2;
            overlay.OnDrag(data);
            Input.mousePosition = to;
            overlay.OnDrag(data);
            // The event system sends pointer-up and click before the end of the drag.
            overlay.OnPointerUp(data);
            overlay.OnPointerClick(data);
            overlay.OnEndDrag(data);
        }

        [Fact]
        public void DraggingDrawsTheShapeFromThePressToTheRelease()
        {
            GameObject rect = ShapeModule.Instance.CreateShape(ShapeBasicType.rectangle, page.transform, "box");
            Assert.True(Overlay.gameObject.activeSelf);
            Drag(new Vector2(960, 540), new Vector2(1160, 440));
            Assert.False(Overlay.gameObject.activeSelf);

            GameObject oval = ShapeModule.Instance.CreateShape(ShapeBasicType.ellipse, page.transform, "oval");
            Drag(new Vector2(860, 640), new Vector2(960, 840));

            AssertNear(new Vector2(100, -50), rect.transform.position);
            AssertNear(new Vector2(200, 100), rect.GetComponent<RectTransform>().sizeDelta);
            AssertNear(new Vector2(-50, 200), oval.transform.position);
            AssertNear(new Vector2(100, 200), oval.GetComponent<RectTransform>().sizeDelta);
            Assert.Equal(new[] { "begin box", "end box", "begin oval", "end oval" }, hooks);

            // An arrow: its 10-wide head at the release end, a plain end at the press, the line between.
            GameObject arrow = ShapeModule.Instance.CreateShape(ShapeBasicType.arrow, page.transform, "arrow");
            Drag(new Vector2(960, 540), new Vector2(1260, 540));
            var line = (ArrowsLineBaseItem)ShapeModule.Instance.GetShape(arrow).CurrentType;
            Assert.Equal(300f, arrow.GetComponent<RectTransform>().sizeDelta.x, 1);
            Assert.Equal(280f, line.LineObj.GetComponent<RectTransform>().sizeDelta.x, 1);
            Assert.Equal(295f, line.LineObj.transform.Find("bottomArrow").position.x, 1);
            Assert.Equal(5f, line.LineObj.transform.Find("topArrow").position.x, 1);
            Assert.Equal(3, page.transform.childCount);
        }

        [Fact]
        public void PressingOutsideTheDrawingAreaCancelsTheShapeBeingCreated()
        {
            ShapeModule.Instance.CreateShape(ShapeBasicType.rectangle, page.transform, "box");
            Overlay.OnPointerExit(null);
            Input.SetMouseButton(0, true);
            EngineLoop.Frame();

            Assert.Equal(new[] { "cancel box" }, hooks);
            Assert.False(Overlay.gameObject.activeSelf);
        }

        [Fact]
        public void AShapeOfNoTypeIsNotCreated()
        {
            var data = new ItemDataShape2D { CurrentShape = ShapeBasicType.none };

            Assert.Null(ShapeModule.Instance.CreateShape(data, page.transform));
            Assert.Equal(0, page.transform.childCount);
        }

        private static void AssertNear(Vector2 expected, Vector3 actual)
        {
            Assert.Equal(expected.x, actual.x, 1);
            Assert.Equal(expected.y, actual.y, 1);
        }
    }

    // The shape module's singletons live as long as the program; a test starts them anew.
    internal static class ShapeSession
    {
        private static readonly Dictionary<FieldInfo, object> Hooks =
            typeof(ShapeModuleEvent).GetFields().ToDictionary(f => f, f => f.GetValue(null));

        public static void Restart()
        {
            typeof(ShapeModule).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            typeof(Shape2DManager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            foreach (var hook in Hooks)
                hook.Key.SetValue(null, hook.Value);
        }

        public static void LoadModule()
        {
            var catalog = new StaticModuleCatalog();
            catalog.Load();
            ModuleInfo info = catalog.Modules.Single(m => m.ModuleName == "3DPPT_ShapePlugin");
            var builder = new ContainerBuilder();
            builder.RegisterType(Type.GetType(info.ModuleType, true));
            new StaticLoadModuleInitializer(builder.Build()).Initialize(info, null);
        }
    }
}
