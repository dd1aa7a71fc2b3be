/*
 * A dialog that registers itself with ModalProxy while it is shown and unregisters when it exits.
 * Its automatic close on a click is skipped when the clicked object sits under a chosen transform.
 */
using ND;
using PriviZo.InputEvent;
using UnityEngine;


namespace EltaTix
{
    public class DlgColorEditChild : DlgModelBase, IModal
    {
        private Transform _ignoreClickClose;
        protected override void OnEnter()
        {
            base.OnEnter();
            RegisterModal();
        }
        protected override void OnExit()
        {
            base.OnExit();
            UnregisterModal();
        }
        public void SetIgnoreClickColose(Transform ignore)
        {
            _ignoreClickClose = ignore;
        }
        protected override void AutoCloseSelf(MouseManager.ResonseInfo eventinfo)
        {
            bool bclose = true;
            // With no ignore transform set, or no clicked object, the dialog closes as the base
            // class does.
            if (_ignoreClickClose != null && eventinfo.objTarget != null)
            {
                // IsChildOf also returns true for the transform itself, so a click on the ignore
                // transform or any of its descendants keeps the dialog open.
                bclose = !eventinfo.objTarget.transform.IsChildOf(_ignoreClickClose);
            }
            if (bclose)
                base.AutoCloseSelf(eventinfo);
        }
        public void RegisterModal()
        {
            ModalProxy.Instance.RegisterModal(this);
        }
        public void UnregisterModal()
        {
            ModalProxy.Instance.UnregisterModal(this);
        }
    }
    }
