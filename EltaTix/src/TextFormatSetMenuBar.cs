/*
 * Offers two text insertion buttons, which are interactable only while the text selection service
 * reports at least one editable text item. That check is repeated on every enable and refresh.
 * While the bar is enabled, it listens for items added to the file and cancels any pending
 * drag-to-create text. The handler is removed on disable, so a hidden bar does not react.
 */
using UnityEngine;
using UnityEngine.UI;
using Autofac;
using PriviZo.FlyingText3D;
using LordeMex;
using GalroRo;
using SylaTec;
using static Autofac.DependencyInjection;

namespace EltaTix
{
    /// <summary>
    /// 文本格式设置菜单条
    /// </summary>
    internal sealed class TextFormatSetMenuBar : MenuBarBase
    {
        private Button _btnText;
        private Button _btnMoreText;

        protected override void OnInitialise()
        {
            base.OnInitialise();
            _btnText = BindButton("BtnInsertText", OnText);
            _btnMoreText = BindButton("BtnMoreText", OnMoreText);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            RefreshPanel();
            // Subscribing here is paired with unsubscribing in OnDisable, so repeated enables
            // never stack handlers.
            FileManager.Instance.OnItemAdded += OnItemAdded;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            FileManager.Instance.OnItemAdded -= OnItemAdded;
        }

        protected override void RefreshPanel()
        {
            base.RefreshPanel();
            InteractableAll(Container.Resolve<TextSelection>().CollectEditItemText().Count > 0);
        }

        protected override void InteractableAll(bool interactable)
        {
            base.InteractableAll(interactable);
            Interactable(_btnText, interactable);
            Interactable(_btnMoreText, interactable);
        }

        /// <summary>
        /// 点击文本
        /// </summary>
        private void OnText()
        {
            Text3DUtility.CreateTextByDirection(TextDirection.文本3D);
        }

        /// <summary>
        /// 点击更多文本
        /// </summary>
        private void OnMoreText()
        {
            Vector3[] spos = new Vector3[4];
            (_btnMoreText.transform as RectTransform).GetWorldCorners(spos);
            // GetWorldCorners fills bottom-left first, so spos[0] is the button's bottom-left
            // corner in screen pixels.
            var sc = RectTransformUtility.WorldToScreenPoint(CameraManager.UICamera, spos[0]);
            sc.x -= 4;
            // Example: with a screen height of 1080 and the corner at (200, 1000), sc becomes
            // (196, -82), so y is measured downward from the top of the screen.
            sc.y -= (Screen.height + 2);
            DlgMoreText dlg = UIManager.Instance.Open<DlgMoreText>();
            dlg.SetAnchorPosition(sc);
        }

        private void OnItemAdded(object sender, ItemAddEventArgs e)
        {
            // Any item being added ends the drag-create text mode.
            Text3DUtility.OnCancelDragCreateText();
        }
    }
}
