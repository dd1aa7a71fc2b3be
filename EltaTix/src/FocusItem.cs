/*
 * Base component for focusable UI objects, routing keyboard shortcuts and clipboard requests to
 * handlers that subclasses can override. GotFocus registers the object with the general keyboard
 * control, the keyboard input control and the clipboard control. LostFocus removes only the
 * keyboard input target, and OnDestroy handles the other registrations. Keyboard events arrive
 * through the registered listener or through Response, and both reach OnKeyboardEventListener,
 * which picks an action by how many keys are down. The public Copy, Cut, Paste and
 * GetCutCopyTargetCount simply forward to the virtual handlers, so an override changes both the
 * shortcut path and the clipboard path.
 */
namespace EltaTix
{
    using System.Collections.Generic;
    using Autofac;
    using BasicOperation;
    using PriviZo.DataProvider;
    using PriviZo.Clipboard;
    using PriviZo.DataProvider.BaseData;
    using PriviZo.Hyperlink;
    using static PriviZo.InputEvent.KeyboardManager;
    using PriviZo.PPTPage;
    using PriviZo.Statistic;
    using PriviZo.UndoRedo;
    using GalroRo;
    using SylaTec;
    using UnityEngine;

    /// <summary>
    /// Represents a MonoBehaviour class for handling focus items in the UI.
    /// </summary>
    public class FocusItem : MonoBehaviour, IFocusable, IKeyboardResponser, IClipboardResponser
    {
        /// <summary>
        /// Called when the object gets focus.
        /// Sets the current responder, adds a response keyboard target, and sets the current responder for clipboard response.
        /// </summary>
        public virtual void GotFocus()
        {
            // Registration order is general responder, then the keyboard listener, then clipboard
            // responder; all three point at this object.
            KeyboardGeneralControl.Instance.SetCurrentResponser(this);
            // The listener passed is the virtual OnKeyboardEventListener, so overrides in
            // subclasses receive the raw keyboard events.
            KeyboardInputControl.Instance.AddResponseKeyboardTarget(this.gameObject, this.OnKeyboardEventListener);
            ClipboardResponControl.Instance.SetCurrentResponser(this);
        }

        /// <summary>
        /// Event handler that is called when the item loses focus.
        /// </summary>
        public virtual void LostFocus()
        {
            // The object stays registered as the general and clipboard responder after losing
            // focus; only direct keyboard delivery stops until GotFocus runs again.
            KeyboardInputControl.Instance.RemoveResponseKeyboardTarget(this.gameObject);
        }

        /// <summary>
        /// Handles the response from the keyboard manager.
        /// </summary>
        /// <param name="eventinfo">The event information.</param>
        public void Response(ResonseInfo eventinfo)
        {
            // Events from the keyboard manager take the same dispatch path as events from the
            // input control.
            OnKeyboardEventListener(eventinfo);
        }

        /// <summary>
        /// Called when the object is destroyed.
        /// Removes the object from the responser list and releases the object from the lose focus list.
        /// </summary>
        private void OnDestroy()
        {
            // Unregisters from the services that GotFocus registered with and releases focus, so
            // the singletons keep no reference to a destroyed object.
            KeyboardGeneralControl.Instance.RemoveResponser(this);
            FocusControl.Instance.LostFocus(this);
            ClipboardResponControl.Instance.RemoveResponser(this);
        }

        /// <summary>
        /// Event listener for keyboard events.
        /// </summary>
        /// <param name="eventinfo">The event information.</param>
        protected virtual void OnKeyboardEventListener(ResonseInfo eventinfo)
        {
            if (eventinfo != null)
            {
                // Two-key combinations map to clipboard, undo/redo, hyperlink and select-all
                // actions; combinations of three or more keys fall through and do nothing.
                if (eventinfo.keys.Count == 2)
                {
                    if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.Copy, eventinfo))
                    {
                        // If image cut mode is active, the pending cut is confirmed first so the
                        // copy acts on the image as confirmed; the same step precedes cut and
                        // paste.
                        if (DependencyInjection.Container.Resolve<ImageCutEditController>().IsImageCutMode)
                        {
                            DependencyInjection.Container.Resolve<ImageCutEditController>().ConfirmCut(ImageCutEditController.CutOperateType.None, true, false, false);
                        }

                        this.OnCopy();
                    }
                    else if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.Cut, eventinfo))
                    {
                        if (DependencyInjection.Container.Resolve<ImageCutEditController>().IsImageCutMode)
                        {
                            DependencyInjection.Container.Resolve<ImageCutEditController>().ConfirmCut(ImageCutEditController.CutOperateType.None, true, false, false);
                        }

                        this.OnCut();
                    }
                    else if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.Paste, eventinfo))
                    {
                        if (DependencyInjection.Container.Resolve<ImageCutEditController>().IsImageCutMode)
                        {
                            DependencyInjection.Container.Resolve<ImageCutEditController>().ConfirmCut(ImageCutEditController.CutOperateType.None, true, false, false);
                        }

                        this.OnPaste();
                    }
                    else if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.Undo, eventinfo))
                    {
                        // Undo and redo skip the image cut confirmation that copy, cut and paste
                        // perform.
                        this.OnUndo();
                    }
                    else if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.Redo, eventinfo))
                    {
                        this.OnRedo();
                    }
                    else if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.Hyperlink, eventinfo))
                    {
                        this.OnHyperlink();
                        // The usage statistic is recorded after the hyperlink handler runs, even
                        // when that handler opens no dialog.
                        StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ShortcutKey_Ctrl_K]);
                    }
                    else if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.SelectAll, eventinfo))
                    {
                        //选择all
                        this.OnSelectAll();
                    }
                }
                else if (eventinfo.keys.Count == 1)
                {
                    // Single-key shortcuts cover deleting the selection and page navigation.
                    if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.Delete, eventinfo))
                    {
                        this.OnDelete();
                    }
                    else if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.ItemNextPage, eventinfo))
                    {
                        // Page switching only works in the edit state; in other states the keys
                        // are ignored here.
                        if (PPTStateManager.Instance.CurState == FSMStateEnum.STATE_EDIT)
                        {
                            if (FileManager.Instance.CurrentFile != null)
                            {
                                // Asks for the page after the current index; when GetPage returns
                                // null, no switch happens.
                                PageInstance page = FileManager.Instance.GetPage(FileManager.Instance.CurrentFile, FileManager.Instance.CurrentFile.CurrentPageIndex + 1);
                                if (page != null)
                                {
                                    FileManager.Instance.SwitchCurrentPage(FileManager.Instance.CurrentFile, page);
                                }
                            }

                            // Focus moves to AppManager even if no page switch happened, so this
                            // item stops receiving keyboard events after either navigation key.
                            FocusControl.Instance.SetFocus(AppManager.Instance);
                        }
                    }
                    else if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.ItemPrePage, eventinfo))
                    {
                        if (PPTStateManager.Instance.CurState == FSMStateEnum.STATE_EDIT)
                        {
                            if (FileManager.Instance.CurrentFile != null)
                            {
                                // Same as the next-page branch, but it asks for the page before
                                // the current index.
                                PageInstance page = FileManager.Instance.GetPage(FileManager.Instance.CurrentFile, FileManager.Instance.CurrentFile.CurrentPageIndex - 1);
                                if (page != null)
                                {
                                    FileManager.Instance.SwitchCurrentPage(FileManager.Instance.CurrentFile, page);
                                }
                            }

                            FocusControl.Instance.SetFocus(AppManager.Instance);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Called when the user performs a copy action.
        /// </summary>
        public virtual void OnCopy()
        {
            // Copies the items through the shared ClipboardCopy instance rather than anything
            // stored on this object.
            ClipboardCopy.Instance.CopyItems();
        }

        /// <summary>
        /// Performs the cut operation.
        /// </summary>
        public virtual void OnCut()
        {
            // The copy runs first and always, even when there is no current page or selection, so
            // Cut with nothing to delete still behaves like Copy.
            this.OnCopy();
            List<BaseInstance> selectedItems = DependencyInjection.Container.Resolve<ItemSelection>().GetSelectedItems();
            if (FileManager.Instance.CurrentFile != null && FileManager.Instance.CurrentFile.CurrentPage != null && selectedItems != null && selectedItems.Count > 0)
            {
                // The items are passed to OnDeleteItems while they are still on the page, and only
                // afterwards are they removed through FileManager; OnDelete uses the same two
                // steps in the same order.
                DependencyInjection.Container.Resolve<ArtificialOperationItem>().OnDeleteItems(FileManager.Instance.CurrentFile, FileManager.Instance.CurrentFile.CurrentPage, selectedItems);
                FileManager.Instance.RemoveItem(FileManager.Instance.CurrentFile, FileManager.Instance.CurrentFile.CurrentPage, selectedItems);
            }
        }

        /// <summary>
        /// Gets the count of items that can be copied or cut.
        /// </summary>
        /// <returns>The count of items that can be copied or cut.</returns>
        public virtual int GetCount()
        {
            // Returns 0 when the selection service yields null, otherwise the number of selected
            // items.
            int count = 0;

            List<BaseInstance> selectedItems = DependencyInjection.Container.Resolve<ItemSelection>().GetSelectedItems();

            if (selectedItems != null)
            {
                count = selectedItems.Count;
            }

            return count;
        }

        /// <summary>
        /// Called when the paste action is performed.
        /// </summary>
        public virtual void OnPaste()
        {
            // Pasting is delegated to ClipboardManager, which decides what is inserted; this
            // object only triggers it.
            ClipboardManager.Instance.InvokePaste();
        }

        /// <summary>
        /// Handles the delete event.
        /// </summary>
        protected virtual void OnDelete()
        {
            // Deletion needs a current file and page, and at least one selected item; otherwise
            // the key press is ignored.
            if (FileManager.Instance.CurrentFile != null && FileManager.Instance.CurrentFile.CurrentPage != null)
            {
                List<BaseInstance> selectedItems = DependencyInjection.Container.Resolve<ItemSelection>().GetSelectedItems();
                if (selectedItems != null && selectedItems.Count > 0)
                {
                    DependencyInjection.Container.Resolve<ArtificialOperationItem>().OnDeleteItems(FileManager.Instance.CurrentFile, FileManager.Instance.CurrentFile.CurrentPage, selectedItems);
                    FileManager.Instance.RemoveItem(FileManager.Instance.CurrentFile, FileManager.Instance.CurrentFile.CurrentPage, selectedItems);
                }
            }
        }

        /// <summary>
        /// Called when the undo action is triggered.
        /// </summary>
        protected virtual void OnUndo()
        {
            UndoRedoManager.Instance.Undo();
        }

        /// <summary>
        /// Called when the user performs a redo action.
        /// </summary>
        protected virtual void OnRedo()
        {
            UndoRedoManager.Instance.Redo();
        }

        /// <summary>
        /// Opens the hyperlink UI for the selected item.
        /// </summary>
        protected virtual void OnHyperlink()
        {
            // The hyperlink target comes from HyperLinkRule, not from this object, so the
            // behaviour is the same whichever focus item handles the shortcut.
            var item = HyperLinkRule.Instance.GetHyperlinkInstance();
            // The dialog opens only when there is a target and the "DlgHyperlinkMain" module item
            // is active.
            if (item != null && ModuleUIManager.Instance.IsItemActive("DlgHyperlinkMain"))
            {
                DlgHyperlinkMain hyperlinkMain = UIManager.Instance.Open<DlgHyperlinkMain>();
                // The second argument tells the dialog whether the target is a
                // CharInfoHyperlinkHelper rather than a whole item.
                hyperlinkMain.SetCurrentItem(item, item is CharInfoHyperlinkHelper);
            }
        }

        /// <summary>
        /// Performs the operation of selecting all items.
        /// </summary>
        protected virtual void OnSelectAll()
        {
            // Select-all does nothing when PlayControl reports the tail page.
            if (!PlayControl.Instance.IsTailPage)
            {
                List<GameObject> gobjs = null;
                // Walks every item on the current page by index and collects the root GameObject
                // of each one that has a root.
                for (int i = 0; i < FileManager.Instance.CurrentFile.CurrentPage.ListItems.Count; i++)
                {
                    BaseInstance item = FileManager.Instance.CurrentFile.CurrentPage.GetItem(i);
                    if (item != null && item.Root != null)
                    {
                        if (gobjs == null)
                        {
                            gobjs = new List<GameObject>();
                        }

                        gobjs.Add(item.Root);
                    }
                }

                // The list is created lazily, so Select is called only when at least one root was
                // found and an empty page leaves the selection untouched.
                if (gobjs != null && gobjs.Count > 0)
                {
                    SelectionManager.Instance.Select(gobjs);
                }
            }
        }

        /// <summary>
        /// Performs the Copy method.
        /// </summary>
        public void Copy()
        {
            // Clipboard-interface entry point, routed through the virtual OnCopy.
            this.OnCopy();
        }

        /// <summary>
        /// Performs the Cut operation.
        /// </summary>
        public void Cut()
        {
            this.OnCut();
        }

        /// <summary>
        /// Pastes the content.
        /// </summary>
        public void Paste()
        {
            this.OnPaste();
        }

        /// <summary>
        /// Gets the count of items that can be copied or cut.
        /// </summary>
        /// <returns>The count of items that can be copied or cut.</returns>
        public int GetCutCopyTargetCount()
        {
            // Reports the same count as GetCount, which subclasses may override.
            return this.GetCount();
        }
    }
}
