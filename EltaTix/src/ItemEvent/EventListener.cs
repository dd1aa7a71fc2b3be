using System;
using System.Collections.Generic;
using System.Reflection;
using SylaTec;
using UnityEngine;
using UnityEngine.EventSystems;

namespace EltaTix.ItemEvent
{
    // Runs an item's events on their triggers: a dialog (DlgName) is opened, or a method (Assembly, Class,
    // Method) is called, on the component of that class at Path when a path is given, else the static one,
    // with CustomData when it takes a string. An event with a PPTState runs only in that state.
    public class EventListener : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
    {
        private List<EventData> _events = new List<EventData>();

        public void SetData(List<EventData> events)
        {
            _events = events ?? new List<EventData>();
        }

        private void OnEnable()
        {
            Trigger(TriggerEventType.OnEnable);
        }

        private void OnDisable()
        {
            Trigger(TriggerEventType.OnDisable);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            Trigger(TriggerEventType.MouseDown);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            Trigger(TriggerEventType.MouseUp);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            Trigger(TriggerEventType.MouseClick);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            Trigger(TriggerEventType.MouseEnter);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            Trigger(TriggerEventType.MouseExit);
        }

        private void Trigger(string triggerType)
        {
            if (_events == null)
            {
                return;
            }
            foreach (EventData data in _events)
            {
                if (data == null || data.TriggerType != triggerType)
                {
                    continue;
                }
                try
                {
                    Run(data);
                }
                catch (Exception e)
                {
                    LogHelper.LogError(e);
                }
            }
        }

        private void Run(EventData data)
        {
            string state = data.GetParam(EventParamKey.PPTState);
            if (!string.IsNullOrEmpty(state) && state != PPTStateManager.Instance.CurState.ToString())
            {
                return;
            }
            string dlgName = data.GetParam(EventParamKey.DlgName);
            if (!string.IsNullOrEmpty(dlgName))
            {
                Type dlgType = Type.GetType("EltaTix." + dlgName);
                if (dlgType != null)
                {
                    UIManager.Instance.Open(dlgType);
                }
            }
            string className = data.GetParam(EventParamKey.Class);
            string methodName = data.GetParam(EventParamKey.Method);
            if (string.IsNullOrEmpty(className) || string.IsNullOrEmpty(methodName))
            {
                return;
            }
            string assembly = data.GetParam(EventParamKey.Assembly);
            Type type = Type.GetType(string.IsNullOrEmpty(assembly) ? className : className + ", " + assembly);
            if (type == null)
            {
                LogHelper.LogError(string.Format("EventListener: no class {0}", className));
                return;
            }
            object target = null;
            string path = data.GetParam(EventParamKey.Path);
            if (!string.IsNullOrEmpty(path))
            {
                GameObject obj = GameObject.Find(path);
                target = obj != null ? obj.GetComponent(type) : null;
                if (target == null)
                {
                    return;
                }
            }
            BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | (target != null ? BindingFlags.Instance : BindingFlags.Static);
            string customData = data.GetParam(EventParamKey.CustomData);
            MethodInfo withData = type.GetMethod(methodName, flags, null, new[] { typeof(string) }, null);
            if (withData != null)
            {
                withData.Invoke(target, new object[] { customData });
                return;
            }
            MethodInfo method = type.GetMethod(methodName, flags, null, Type.EmptyTypes, null);
            if (method != null)
            {
                method.Invoke(target, null);
            }
        }
    }
}
