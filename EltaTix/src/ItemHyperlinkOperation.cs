/*
 * Shows a hand cursor and a delayed tip for items carrying a hyperlink, driven by the enter, exit
 * and over events of the required PPTMouseEventHandler. OnEnable subscribes to those events and to
 * HyperLinkRule's hyperlinkStart, and OnDisable removes the same handlers, so re-enabling never
 * double-subscribes. Enter decides whether the Ctrl-click hint is needed and dispatches the item's
 * link. Over keeps the hand cursor in step with the Ctrl key in Edit, and exit resets the flags
 * and hides everything. Flags make each hide act only after a matching show.
 */
using Autofac;
using SylaTec;
using GalroRo;
using PriviZo.DataProvider.BaseData;
using PriviZo.Hyperlink;
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;

namespace EltaTix
{
    [RequireComponent(typeof(PPTMouseEventHandler))]
    class ItemHyperlinkOperation : MonoBehaviour
    {
        /// <summary>
        /// Set by each show and cleared by the first hide, so HideHyperlinkCursor never dequeues a
        /// Hand entry this component did not add.
        /// </summary>
        protected bool _showingHyperlinkCursor = false;
        protected bool _showingHyperlinkTip = false;
        protected bool _isOverObject = false;
        /// <summary>
        /// True while the item is not selected; in Edit it adds the Ctrl-click hint line to the
        /// tip. _isTextNeedAddTip has the same effect and is only cleared here.
        /// </summary>
        protected bool _isNeedAddTip = false;
        protected bool _isTextNeedAddTip = false;
        /// <summary>
        /// Handle of the pending delayed-tip coroutine. It is not reset when the coroutine ends or
        /// is stopped.
        /// </summary>
        Coroutine coroutine;
        protected virtual void OnEnable()
        {
            PPTMouseEventHandler eventHandler = GetComponent<PPTMouseEventHandler>();
            eventHandler.onEnterAction += OnMouseEnterObject;
            eventHandler.onExitAction += OnMouseExitObject;
            eventHandler.onOverAction += OnMouseOverObject;
            HyperLinkRule.Instance.hyperlinkStart += OnhyperlinkStart;
            
            
        }

        protected virtual void OnDisable()
        {
            // HideTip runs before unsubscribing, so a pending delayed tip is stopped and an open
            // tip is closed when the component goes inactive.
            PPTMouseEventHandler eventHandler = GetComponent<PPTMouseEventHandler>();
            HideTip();
            eventHandler.onEnterAction -= OnMouseEnterObject;
            eventHandler.onExitAction -= OnMouseExitObject;
            eventHandler.onOverAction -= OnMouseOverObject;
            HyperLinkRule.Instance.hyperlinkStart -= OnhyperlinkStart;
        }

        /// <summary>
        /// Following any hyperlink closes this item's tip.
        /// </summary>
        void OnhyperlinkStart(IHyperlinkData data)
        {
            HideTip();
        }

        protected virtual void OnMouseEnterObject(PointerEventData eventData)
        {
            _isOverObject = true;
            if (!Autofac.DependencyInjection.Container.Resolve<ItemSelection>().HasSelection(this.gameObject))
            {
                _isNeedAddTip = true;
            }
            DealMouseEnterHyperlink();
        }

        /// <summary>
        /// Only Edit is handled here. In Show, the cursor and tip set on enter stay until exit.
        /// </summary>
        protected virtual void OnMouseOverObject()
        {
            
            if (_isOverObject)
            {
                BaseInstance item = GalroRo.FileManager.Instance.GetItem(this.gameObject);
                if (item != null)
                {
                    if (item is PriviZo.Hyperlink.IHyperlinkInstance)
                    {
                        IHyperlinkData hyperlinkData = HyperLinkRule.Instance.GetItemHyperlinkDataOnMousePos(item);
                        if (PPTStateManager.Instance.CurState == FSMStateEnum.Edit)
                        {
                            // Recomputed on every over event because the item can be selected or
                            // deselected after the pointer entered.
                            _isNeedAddTip = !DependencyInjection.Container.Resolve<ItemSelection>().HasSelection(this.gameObject);
                            // The hand cursor replaces the tip only while Ctrl is held over a link
                            // the rule allows in Edit. Releasing Ctrl hides the cursor but does
                            // not reopen the tip.
                            if (hyperlinkData != null && (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)) && HyperLinkRule.Instance.CheckCanInvokeHyperlinkInEditState(item))
                            {
                                ShowHyperlinkCursor(item);
                                HideTip();
                            }
                            else
                            {
                                HideHyperlinkCursor();
                            }
                        }
                    }
                }
            }
        }

        protected virtual void DealMouseEnterHyperlink()
        {
            BaseInstance item = GalroRo.FileManager.Instance.GetItem(this.gameObject);
            if (item != null)
            {
                if (item is PriviZo.Hyperlink.IHyperlinkInstance)
                {
                    DealHyperlinkTip(item, HyperLinkRule.Instance.GetItemHyperlinkDataOnMousePos(item));
                }
            }
        }

        /// <summary>
        /// In Edit, a link shows the hand cursor only when invoking is allowed, the cursor permit
        /// is granted and Ctrl is held or just pressed; otherwise the tip is shown. A null link in
        /// Edit changes nothing, while in Show it hides both cursor and tip.
        /// </summary>
        protected virtual void DealHyperlinkTip(PriviZo.DataProvider.BaseData.BaseInstance item, IHyperlinkData hyperlinkData)
        {
            if (item == null)
            {
                return;
            }
            if (PPTStateManager.Instance.CurState == FSMStateEnum.Edit)
            {
                if (hyperlinkData != null)
                {
                    if (HyperLinkRule.Instance.CheckCanInvokeHyperlinkInEditState(item))
                    {
                        if (HyperLinkRule.Instance.GetHyperlinkChangeCursorPermit(hyperlinkData))
                        {
                            if ((Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl) || Input.GetKeyDown(KeyCode.LeftControl)) || Input.GetKeyDown(KeyCode.RightControl))
                            {
                                ShowHyperlinkCursor(item);
                            }
                            else
                            {
                                ShowTip(hyperlinkData);
                            }
                        }
                        else
                        {
                            ShowTip(hyperlinkData);
                        }
                    }
                    else
                    {
                        ShowTip(hyperlinkData);
                    }
                }
            }
            else if (PPTStateManager.Instance.CurState == FSMStateEnum.Show)
            {
                if (hyperlinkData != null)
                {
                    ShowHyperlinkCursor(item);
                    ShowTip(hyperlinkData);
                }
                else
                {
                    HideHyperlinkCursor();
                    HideTip();
                }
            }
        }

        protected virtual void OnMouseExitObject(PointerEventData eventData)
        {
            _isOverObject = false;
            _isNeedAddTip = false;
            _isTextNeedAddTip = false;
            DealMouseExitHyperlink();
        }

        protected virtual void DealMouseExitHyperlink()
        {
            HideHyperlinkCursor();
            HideTip();
        }

        /// <summary>
        /// Every call enqueues an entry; the cursor manager replaces the earlier one for the same
        /// item, so one HideHyperlinkCursor still clears it.
        /// </summary>
        protected void ShowHyperlinkCursor(BaseInstance item)
        {
            _showingHyperlinkCursor = true;
            CursorSystem.CursorManager.Enqueue(new CursorSystem.CursorInfo()
            {
                cursorStyle = CursorSystem.CursorStyle.Hand,
                bindObj = item.Root,
                priority = 4,
                enterUIAction = OnHyperlinkCursorEnterUI
            });
        }

        protected void HideHyperlinkCursor()
        {
            if (_showingHyperlinkCursor)
            {
                _showingHyperlinkCursor = false;
                CursorSystem.CursorManager.Dequeue(CursorSystem.CursorStyle.Hand);
            }
        }

        /// <summary>
        /// The flag is set as soon as the delay starts, so a HideTip during the wait both stops the
        /// coroutine and closes the dialog. Empty tip text shows nothing.
        /// </summary>
        protected void ShowTip(IHyperlinkData hyperlinkData)
        {
            string tipText = HyperLinkRule.Instance.GetHyperlinkTip(hyperlinkData);
            if (!string.IsNullOrEmpty(tipText))
            {
                ShowTipPanel(tipText);
                _showingHyperlinkTip = true;
            }
        }

        public void HideTip()
        {
            if(coroutine!=null)
            {
                StopCoroutine(coroutine);
            }
            if (_showingHyperlinkTip)
            {
                _showingHyperlinkTip = false;
                UIManager.Instance.Close<DlgHyperlinkShowTip>();
            }
        }
        protected void ShowTipPanel(string tipText)
        {
            // An earlier pending tip is stopped before the handle is overwritten.
            if (coroutine != null)
            {
                StopCoroutine(coroutine);
            }
            // Passing a string selects the coroutine overload of ShowTip, not the IHyperlinkData
            // one.
            coroutine = StartCoroutine(ShowTip(tipText));
           
        }

        /// <summary>
        /// The state, hint flags and pointer position are read after the 0.6 s wait. A tip
        /// requested on entry therefore opens where the pointer is 0.6 s later, with the hint only
        /// if the state is Edit at that moment.
        /// </summary>
        IEnumerator ShowTip(string tipText)
        {
            yield return new WaitForSeconds(0.6f);
            if (PPTStateManager.Instance.CurState == FSMStateEnum.Edit)
            {
                if (_isNeedAddTip || _isTextNeedAddTip)
                {
                    tipText += "\n按住Crtl并单击可访问链接";
                }
            }
            Vector2 pos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            DlgHyperlinkShowTip tip = UIManager.Instance.Open<DlgHyperlinkShowTip>();
            tip.RefreashTextTip(pos, tipText);
        }

        /// <summary>
        /// Always answers Arrow and true, with no condition, unlike ItemMouseCursor's version.
        /// </summary>
        private bool OnHyperlinkCursorEnterUI(out CursorSystem.CursorStyle cursorStyle)
        {
            cursorStyle = CursorSystem.CursorStyle.Arrow;
            return true;
        }
    }
}
