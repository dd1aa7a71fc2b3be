using System;
using PriviZo.InputEvent;

namespace EltaTix
{
    /// <summary>
    /// Dialog base of the editor: the lifecycle of ValsaRo.DlgBase, plus closing on a click outside
    /// the dialog while IsAutoClose is set.
    /// </summary>
    public class DlgBase : ValsaRo.DlgBase
    {
        /// <summary>
        /// Runs on exit with the editor's dialog type; the shell's own onExitAction stays unused
        /// here.
        /// </summary>
        public new Action<DlgBase> onExitAction;

        protected override void OnEnter()
        {
            base.OnEnter();
            MouseManager.Instance.AddMouseEventListener(EMouseEvent.Down, EMouseKey.Left, OnMouseEvent);
            MouseManager.Instance.AddMouseEventListener(EMouseEvent.Down, EMouseKey.Right, OnMouseEvent);
        }

        protected override void OnExit()
        {
            MouseManager.Instance.RemoveMouseEventListener(EMouseEvent.Down, EMouseKey.Left, OnMouseEvent);
            MouseManager.Instance.RemoveMouseEventListener(EMouseEvent.Down, EMouseKey.Right, OnMouseEvent);
            if (onExitAction != null)
            {
                onExitAction(this);
            }
            base.OnExit();
        }

        protected virtual void OnMouseEvent(MouseManager.ResonseInfo eventinfo)
        {
            if (IsAutoClose && gameObject.activeSelf)
            {
                AutoCloseSelf(eventinfo);
            }
        }

        /// <summary>
        /// A click on nothing or on an object outside this dialog closes it.
        /// </summary>
        protected virtual void AutoCloseSelf(MouseManager.ResonseInfo eventinfo)
        {
            if (eventinfo.objTarget == null || !eventinfo.objTarget.transform.IsChildOf(transform))
            {
                CloseSelf();
            }
        }

        protected virtual void CloseSelf()
        {
            UIManager.Instance.Close(this);
        }
    }
}
