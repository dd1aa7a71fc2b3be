/*
 * Extends the item hyperlink behaviour to hyperlinks attached to single characters of the item's
 * text. While the pointer is inside the object and the left button is up, each over event first
 * runs the base item-level handling. It then finds the first TextObjectInfo child under the
 * pointer and checks the word beneath it. The current character link is cached, so the tip or
 * cursor is dispatched only when the pointer moves onto a different link. When the pointer leaves
 * every link, the cache is cleared and both the cursor and tip are hidden.
 */
using PriviZo.Hyperlink;
using PriviZo.DataProvider.BaseData;
using UnityEngine;
using UnityEngine.EventSystems;
using PriviZo.FlyingText3D;
using Autofac;
using SylaTec;
using GalroRo;
using PriviZo.DataProvider;

namespace EltaTix
{
    [RequireComponent(typeof(PPTMouseEventHandler))]
    class ItemFormHyperlinkOperation : ItemHyperlinkOperation
    {
        private IHyperlinkData _charHyperlinkData = null;
        private PPTMouseEventHandler _eventHandler;
        /// <summary>
        /// Own enter flag that gates the per-character scan so it runs only between enter and exit
        /// events.
        /// </summary>
        private bool _isMouseEnter = false;

        protected override void OnEnable()
        {
            base.OnEnable();

            _eventHandler = GetComponent<PPTMouseEventHandler>();

        }

        protected override void OnDisable()
        {
            base.OnDisable();

            if (_eventHandler != null)
            {
                _eventHandler = null;
            }
        }

        /// <summary>
        /// A focus change drops the enter flag and the cached link, so no link state survives a
        /// window switch. A fresh enter event is needed before scanning resumes.
        /// </summary>
        void OnApplicationFocus(bool focusStatus)
        {
            _isMouseEnter = false;
            _charHyperlinkData = null;
        }


        protected override void OnMouseEnterObject(PointerEventData eventData)
        {
            _isMouseEnter = true;
            base.OnMouseEnterObject(eventData);
        }

        protected override void OnMouseExitObject(PointerEventData eventData)
        {
            _isMouseEnter = false;
            base.OnMouseExitObject(eventData);
        }

        protected override void OnMouseOverObject()
        {

            //超链接文字（逻辑参照文本框的超链接实现方式）
            if (!_isMouseEnter)
            {
                return;
            }
            // While the left button is held, the whole over event is skipped, base handling
            // included.
            if (Input.GetMouseButton(0))
            {
                return;
            }

            base.OnMouseOverObject();
            bool isHyperlink = false;
            TextObjectInfo[] textObjectInfos = this.gameObject.GetComponentsInChildren<TextObjectInfo>();
            for (int i = 0; i < textObjectInfos.Length; i++)
            {
                if (textObjectInfos[i].MouseIsInText())
                {
                    var wordInfo = textObjectInfos[i].GetMouseWord(textObjectInfos[i].transform);
                    if (wordInfo.wordInfo != null && wordInfo.isMousePositionWord)
                    {
                        //检测是否有文字超链接内容
                        if (wordInfo.wordInfo.charInfo.hasHyperlink)
                        {
                            isHyperlink = true;

                            // Comparing HyperlinkId stops the tip from being reopened on every
                            // over event while the pointer stays on one link. Moving from link 3
                            // to link 5 re-dispatches once.
                            if (_charHyperlinkData == null || _charHyperlinkData.HyperlinkId != wordInfo.wordInfo.charInfo.hyperlinkInfo.hyperlinkData.HyperlinkId)
                            {
                                _charHyperlinkData = wordInfo.wordInfo.charInfo.hyperlinkInfo.hyperlinkData;
                                BaseInstance item = GalroRo.FileManager.Instance.GetItem(this.gameObject);
                                DealHyperlinkTip(item, _charHyperlinkData);
                            }
                        }
                    }
                    // Only the first text under the pointer is examined, whether or not its word
                    // carries a link.
                    break;
                }
            }

            if (!isHyperlink)
            {
                if (_charHyperlinkData != null)
                {
                    _charHyperlinkData = null;
                    DealMouseExitHyperlink();
                }
            }
        }

        /// <summary>
        /// Same as the base version except that the CheckCanInvokeHyperlinkInEditState test is
        /// skipped. In Edit, only the cursor permit and the Ctrl key decide between hand cursor and
        /// tip. A null link in Edit does nothing.
        /// </summary>
        protected override void DealHyperlinkTip(PriviZo.DataProvider.BaseData.BaseInstance item, IHyperlinkData hyperlinkData)
        {
            if (item == null)
            {
                return;
            }
            if (PPTStateManager.Instance.CurState == FSMStateEnum.Edit)
            {
                if (hyperlinkData != null)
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
    }
}
