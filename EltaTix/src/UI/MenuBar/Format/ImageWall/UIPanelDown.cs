/*
 * Drives a drop-down panel of toggles. It finds the "Group" child, wraps each child in a
 * UIItemToggle numbered by position, and turns on only the one matching the current choice.
 * Picking a toggle raises onPointerClickEvent with that number and hides the panel. While enabled,
 * the panel listens for left mouse-down through MouseManager and hides itself when a click lands
 * outside it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using PriviZo;
using PriviZo.InputEvent;
using SylaTec;
using EltaTix.UI.PhotoWall;

namespace EltaTix.UI.MenuBar.Format.ImageWall
{
    class UIPanelDown: MonoBehaviour
    {
        [HideInInspector]
        public List<UIItemToggle> _uiItemToggles = new List<UIItemToggle>();
        public UnityEngine.Events.UnityAction<int> onPointerClickEvent;

        public static UIPanelDown AddComponentIn(Transform target, int idCurrentAction)
        {
            UIPanelDown itemDown = target.AddComponent<UIPanelDown>();
            itemDown.Init(idCurrentAction);
            return itemDown;
        }

        void Init(int idCurrentAction)
        {
            Transform toggleGroup = gameObject.transform.FindDeepChild("Group", true);
            // Child order defines the ids, so idCurrentAction is a child position; a value outside
            // 0 to childCount-1 leaves every toggle off.
            for (int i = 0, iLen = toggleGroup.childCount; i < iLen; i++)
            {
                UIItemToggle itemTog = UIItemToggle.AddComponentIn(toggleGroup.GetChild(i), i);
                itemTog.onPointerClickEvent += this.OnToggleItemClick;
                itemTog.Turn(i == idCurrentAction);
                _uiItemToggles.Add(itemTog);
            }
        }

        void OnEnable()
        {
            MouseManager.Instance.AddMouseEventListener(EMouseEvent.Event_OnMouseDown, EMouseKey.Mouse_LeftKey, OnMouseClick, false);
        }

        void OnDisable()
        {
            MouseManager.Instance.RemoveMouseEventListener(EMouseEvent.Event_OnMouseDown, EMouseKey.Mouse_LeftKey, OnMouseClick);
        }

        void OnMouseClick(MouseManager.ResonseInfo eventinfo)
        {
            // A click with no target object is treated the same as a click outside the panel.
            if (eventinfo.objTarget == null
                || !eventinfo.objTarget.transform.IsChildOf(this.transform))
            {
                CloseSelf();
            }
        }

        void OnToggleItemClick(int toggleId)
        {
            onPointerClickEvent.Invoke(toggleId);
            CloseSelf();
        }

        void CloseSelf()
        {
            gameObject.SetActive(false);
        }
    }
}
