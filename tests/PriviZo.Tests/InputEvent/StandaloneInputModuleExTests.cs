using System.Linq;
using System.Collections.Generic;
using PriviZo.InputEvent;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace PriviZo.Tests.InputEvent
{
    public class StandaloneInputModuleExTests
    {
        private readonly List<string> events = new List<string>();
        private readonly List<MouseManager.ResonseInfo> infos = new List<MouseManager.ResonseInfo>();

        // The first name declared for the value: the enum also holds the editor's other spellings.
        private static string CanonicalName(EMouseEvent e)
        {
            return typeof(EMouseEvent).GetFields().First(f => f.IsStatic && f.GetValue(null).Equals(e)).Name;
        }

        private void OnMouse(MouseManager.ResonseInfo info)
        {
            events.Add(CanonicalName(info.eventtype) + (info.objTarget != null ? ":" + info.objTarget.name : ""));
            infos.Add(new MouseManager.ResonseInfo { eventtype = info.eventtype, delta = info.delta, isEventBegin = info.isEventBegin, isEventEnd = info.isEventEnd, isScrollUp = info.isScrollUp, isScrollDown = info.isScrollDown });
        }

        // An event system with the program's input module, and a 100x100 image in the screen's middle.
        private static StandaloneInputModuleEx MakeScene()
        {
            EngineLoop.Reset();
            // A button another test let go of is up before this scene's first frame.
            Input.BeginFrame();
            EngineLoop.FixedStep = 0.05f;
            var system = new GameObject("EventSystem");
            system.AddComponent<EventSystem>();
            var module = system.AddComponent<StandaloneInputModuleEx>();
            var canvas = new GameObject("MainCanvas");
            canvas.AddComponent<Canvas>();
            canvas.AddComponent<GraphicRaycaster>();
            var button = new GameObject("Button");
            button.transform.SetParent(canvas.transform, false);
            button.AddComponent<Image>().rectTransform.sizeDelta = new Vector2(100, 100);
            Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
            return module;
        }

        private static readonly EMouseEvent[] Listened = { EMouseEvent.Down, EMouseEvent.Up, EMouseEvent.Click, EMouseEvent.DoubleClick, EMouseEvent.Draging };

        private void Listen(bool add)
        {
            foreach (var e in Listened)
            {
                if (add) MouseManager.Instance.AddMouseEventListener(e, EMouseKey.Left, OnMouse);
                else MouseManager.Instance.RemoveMouseEventListener(e, EMouseKey.Left, OnMouse);
            }
            if (add) MouseManager.Instance.AddMouseEventListener(EMouseEvent.Scrolling, EMouseKey.Middle, OnMouse);
            else MouseManager.Instance.RemoveMouseEventListener(EMouseEvent.Scrolling, EMouseKey.Middle, OnMouse);
        }

        private static void Click()
        {
            Input.SetMouseButton(0, true);
            EngineLoop.Frame();
            Input.SetMouseButton(0, false);
            EngineLoop.Frame();
        }

        [Fact]
        public void ClicksDragScrollAndKeysReachTheManagersListeners()
        {
            var module = MakeScene();
            var entered = new List<string>();
            module.onMouseEnter.AddListener(go => entered.Add(go.name));
            var keys = new List<string>();
            KeyboardManager.KeyboardEventListener onKey = info => keys.Add(string.Join("+", info.downKeys) + (info.isKeyDown ? " down" : ""));
            KeyboardManager.Instance.AddKeyboardEventListener(onKey);
            Listen(true);
            try
            {
                EngineLoop.Frame();
                Assert.Equal(new[] { "Button" }, entered);

                // Two clicks 0.1 s apart: a click, then a double click.
                Click();
                Click();
                Assert.Equal(new[] { "Down:Button", "Click:Button", "Up:Button", "Down:Button", "DoubleClick:Button", "Up:Button" }, events);

                // A drag from the image 30 px to the right.
                EngineLoop.Frames(10);
                events.Clear();
                infos.Clear();
                Input.SetMouseButton(0, true);
                EngineLoop.Frame();
                Input.mousePosition += new Vector3(30, 0, 0);
                EngineLoop.Frame();
                Input.SetMouseButton(0, false);
                EngineLoop.Frame();
                Assert.Equal(new[] { "Down:Button", "Draging:Button", "Draging:Button", "Click:Button", "Up:Button" }, events);
                Assert.True(infos[1].isEventBegin);
                Assert.Equal(30f, infos[1].delta.x);
                Assert.True(infos[2].isEventEnd);

                // The wheel turned up over the image.
                events.Clear();
                infos.Clear();
                Input.mousePosition -= new Vector3(30, 0, 0);
                Input.SetScroll(new Vector2(0, 1));
                EngineLoop.Frame();
                Assert.Equal(new[] { "Scrolling:Button" }, events);
                Assert.True(infos[0].isScrollUp);

                // Ctrl+P held down.
                keys.Clear();
                Input.SetKey(KeyCode.LeftControl, true);
                Input.SetKey(KeyCode.P, true);
                EngineLoop.Frame();
                Assert.Equal(new[] { "LeftControl+P down" }, keys);
            }
            finally
            {
                Listen(false);
                KeyboardManager.Instance.RemoveKeyboardEventListener(onKey);
                Input.SetKey(KeyCode.LeftControl, false);
                Input.SetKey(KeyCode.P, false);
                EngineLoop.Frame();
                EngineLoop.FixedStep = 0f;
            }
        }
    
        [Fact]
        public void SlowClicksStaySingleAndAThrowingListenerDoesNotStopTheOthers()
        {
            MakeScene();
            MouseManager.MouseEventListener throwing = info => { throw new System.InvalidOperationException("listener fault"); };
            MouseManager.Instance.AddMouseEventListener(EMouseEvent.Click, EMouseKey.Left, throwing, true);
            Listen(true);
            try
            {
                EngineLoop.Frame();
                Click();
                EngineLoop.Frames(8);
                Click();
                Assert.Equal(new[] { "Down:Button", "Click:Button", "Up:Button", "Down:Button", "Click:Button", "Up:Button" }, events);

                // Released 30 px away from where it was pressed, off the image: no click.
                events.Clear();
                MouseManager.Instance.RemoveMouseEventListener(EMouseEvent.Click, EMouseKey.Left, throwing);
                Input.mousePosition = new Vector3(10, 10, 0);
                EngineLoop.Frame();
                Input.SetMouseButton(0, true);
                EngineLoop.Frame();
                Input.mousePosition += new Vector3(30, 0, 0);
                Input.SetMouseButton(0, false);
                EngineLoop.Frame();
                Assert.Equal(new[] { "Down", "Up" }, events);
            }
            finally
            {
                Listen(false);
                MouseManager.Instance.RemoveMouseEventListener(EMouseEvent.Click, EMouseKey.Left, throwing);
                EngineLoop.FixedStep = 0f;
            }
        }
}
}
