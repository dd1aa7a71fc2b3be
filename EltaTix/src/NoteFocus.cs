/*
 * Tracks focus for the notes area and switches the note layer through NoteManager.SetNoteLayer as
 * focus moves. OnEnter publishes the instance through the static Instance and subscribes to
 * FocusControl focus changes, and OnExit unsubscribes.
 */
using BasicOperation;
using PriviZo;
using UnityEngine;

namespace EltaTix
{
    public class NoteFocus : DlgModelBase
    {
        /// <summary>
        /// Set in OnEnter and not cleared here, so Instance stays null until the first OnEnter.
        /// </summary>
        private static NoteFocus instance = null;
        private bool _isFocus = false;

        public static NoteFocus Instance
        {
            get
            {
                return instance;
            }
        }

        protected override void OnEnter()
        {
            base.OnEnter();
            instance = this;
            FocusControl.Instance.OnFocusChanged += OnFocusChanged;

        }

        protected override void OnEnable()
        {
            base.OnEnable();
        }

        public override void GotFocus()
        {
            base.GotFocus();
            NoteManager.Instance.SetNoteLayer(false);
        }

        public override void LostFocus()
        {
            base.LostFocus();
            // The layer switches only when focus has not landed back on this same instance.
            if (FocusControl.Instance.CurrentFocus != instance)
            {
                NoteManager.Instance.SetNoteLayer(true);
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
        }

        protected override void OnExit()
        {
            base.OnExit();
            FocusControl.Instance.OnFocusChanged -= OnFocusChanged;
        }

        private void OnFocusChanged(object sender, UIFocusChangedEventArgs e)
        {
            // Focus moving to AppManager or DlgMain leaves the layer as it is. Focus on this panel
            // or on the note input calls SetNoteLayer(false), and anything else calls
            // SetNoteLayer(true).
            if (e.CurrentFocus == AppManager.Instance || e.CurrentFocus == UIManager.Instance.GetExistDlg<DlgMain>())
            {
            }
            else if (e.CurrentFocus == instance || e.CurrentFocus == NoteInputTextFocus.Instance)
            {
                NoteManager.Instance.SetNoteLayer(false);
            }
            else
            {
                NoteManager.Instance.SetNoteLayer(true);
            }
        }
    }
}
