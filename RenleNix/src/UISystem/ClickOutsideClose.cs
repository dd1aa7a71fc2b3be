/*
 * Closes the dialog on this GameObject when the user clicks outside a given background rect. Each
 * frame it checks for a left or right mouse press, each enabled separately in Init. The dialog
 * stays open if the pointer is inside the rect or the EventSystem's selected object lies under it.
 * Otherwise the dialog is closed through FrameworkUIManager.CloseWnd by its exact type, unless it
 * implements IClickTarget and reports a click target.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace RenleNix.UISystem
{
    public class ClickOutsideClose : MonoBehaviour
    {
        protected RectTransform m_rtBg;
        protected bool m_bLeftClose;
        protected bool m_bRightClose;
        /// <summary>
        /// Must be called before anything happens. Until then m_rtBg is null, and every frame
        /// returns early.
        /// </summary>
        public void Init(RectTransform rtBg, bool bLeftClickClose = true, bool bRightClickClose = true)
        {
            m_rtBg = rtBg;
            m_bLeftClose = bLeftClickClose;
            m_bRightClose = bRightClickClose;
        }

        void Update()
        {
            ProcessClickClose();
        }

        private void ProcessClickClose()
        {
            if (!m_rtBg)
            {
                return;    // 背景板 = null，不管了
            }

            // 鼠标左击点击 / 右击关闭窗体
            if ((m_bLeftClose && Input.GetMouseButtonDown(0)) || (m_bRightClose && Input.GetMouseButtonDown(1)))
            {
                Canvas canvas = FrameworkUIManager.GetInstance().GetMainCanvas();
                // The main canvas camera is used to test the mouse screen point against the
                // background rect.
                Camera cam = canvas.worldCamera;

                // 点击到背景板上了
                if (RectTransformUtility.RectangleContainsScreenPoint(m_rtBg, Input.mousePosition, cam))
                {
                    return;
                }

                // 背景板未点击到：找点击选中的物体，看看是不是背景板的子弹窗
                if (EventSystem.current && EventSystem.current.currentSelectedGameObject)
                {
                    if (EventSystem.current.currentSelectedGameObject.transform.IsChildOf(m_rtBg))
                    {
                        return;
                    }
                }

                // 当前点击的，不是子弹窗：关闭自己
                FrameworkBaseDlg dlgBase = GetComponent<FrameworkBaseDlg>();
                if (dlgBase)
                {
                    // 如果当前点击到种子上了，不做处理
                    IClickTarget target = dlgBase as IClickTarget;
                    if (target == null || (target != null && !target.IsClickTarget()))
                    {
                        // CloseWnd looks the dialog up by exact type in the manager's list, so
                        // nothing closes if this dialog was not opened through OpenWnd.
                        FrameworkUIManager.GetInstance().CloseWnd(dlgBase.GetType());
                    }
                }
            }
        }
    }
}
