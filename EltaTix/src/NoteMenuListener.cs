/*
 * Closes the note menu on outside clicks: while this dialog is active, each mouse event is tested,
 * and if it hits nothing or an object outside this menu, NoteManager refreshes the menu.
 */
using UnityEngine;

namespace EltaTix
{
    public class NoteMenuListener : DlgFocusable
    {
        private bool _isAutoClose;

        protected override void OnEnter()
        {
            base.OnEnter();
            _isAutoClose = true;
        }

        protected override void OnMouseEvent(PriviZo.InputEvent.MouseManager.ResonseInfo eventinfo)
        {
            if (_isAutoClose && gameObject.activeSelf)
            {
                AutoCloseSelf(eventinfo);
            }
        }

        private void AutoCloseSelf(PriviZo.InputEvent.MouseManager.ResonseInfo eventinfo)
        {
            bool isTarget = false;
            // A target with no parent leaves the flag false. A target whose parent has a
            // NoteTogListener is never treated as outside, even though it is not under this menu.
            if (eventinfo.objTarget == null)
            {
                isTarget = true;
            }
            else if (eventinfo.objTarget.transform.parent != null)
            {
                var noteTogListener = eventinfo.objTarget.transform.parent.GetComponent<NoteTogListener>();
                //点击笔记列表按钮
                if (noteTogListener != null)
                {
                    isTarget = false;
                }
                else
                {
                    isTarget = !eventinfo.objTarget.transform.IsChildOf(transform);
                }
            }
            if (isTarget)
            {
                NoteManager.Instance.RefreshMenu();
            }
        }
    }
}
