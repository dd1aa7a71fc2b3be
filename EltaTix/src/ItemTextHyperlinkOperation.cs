/*
 * Tracks which hyperlink in 3D text lies under the mouse and runs the enter and exit handling when
 * it changes. The enter and exit overrides gate the per-frame hover check. That check finds the
 * first text object that contains the mouse, reads the character under it and compares that
 * character's hyperlink id with the one cached in _charHyperlinkData. The cache makes the enter
 * handling run once per link instead of every frame, and moving off every link or leaving the
 * object clears it.
 */
using PriviZo.FlyingText3D;
using PriviZo.Hyperlink;
using PriviZo.PPTSceneModule;
using UnityEngine;
using UnityEngine.EventSystems;

namespace EltaTix
{
    /// <summary>
    /// 挂在文字上用
    /// </summary>
    [RequireComponent(typeof(PPTMouseEventHandler))]
    class ItemTextHyperlinkOperation : ItemHyperlinkOperation
    {
        /// <summary>
        /// The hyperlink under the mouse at the last check, or null when there is none.
        /// </summary>
        IHyperlinkData _charHyperlinkData = null;

        protected override void OnEnable()
        {
            base.OnEnable();
            var mouseEventHandler = GetComponent<PPTMouseEventHandler>();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            var mouseEventHandler = GetComponent<PPTMouseEventHandler>();
        }

        bool _isMouseEnter = false;

        protected override void OnMouseEnterObject(PointerEventData eventData)
        {
            _isMouseEnter = true;
            base.OnMouseEnterObject(eventData);
        }

        protected override void OnMouseExitObject(PointerEventData eventData)
        {
            _isMouseEnter = false;
            _charHyperlinkData = null;
            base.OnMouseExitObject(eventData);
        }

        protected override void OnMouseOverObject()
        {
            if (!_isMouseEnter)
            {
                return;
            }
            // Frames in which the left button goes down skip the check entirely.
            if (Input.GetMouseButtonDown(0))
            {
                return;
            }
            base.OnMouseOverObject();
            bool hasHyperlink = false;
            var textObjInfos = gameObject.GetComponentsInChildren<TextObjectInfo>();
            for (int i = 0; i < textObjInfos.Length; i++)
            {                
                if (textObjInfos[i].MouseIsInText())
                {
                    var findInfo = textObjInfos[i].GetMouseWord(textObjInfos[i].transform);
                    if (findInfo.wordInfo != null && findInfo.isMousePositionWord)
                    {
                        if (findInfo.wordInfo.charInfo.hasHyperlink)
                        {
                            hasHyperlink = true;
                            // Only a different link id, or no cached link, counts as a new enter,
                            // so moving within the same link does nothing.
                            if (_charHyperlinkData == null || _charHyperlinkData.HyperlinkId != findInfo.wordInfo.charInfo.hyperlinkInfo.hyperlinkData.HyperlinkId)
                            {
                                _isTextNeedAddTip = true;
                                _charHyperlinkData = findInfo.wordInfo.charInfo.hyperlinkInfo.hyperlinkData;
                                var inputText = gameObject.GetComponent<FlyingText3DInput>();
                                if (inputText != null)
                                {
                                    var infos = ParagraphHelper.GetRangeCharInfos(inputText.ParagraphInfo,
                                        inputText.selectionAnchorPosition, inputText.selectionFocusPosition);
                                    // When the hovered character lies inside the current selection
                                    // of an editable text, no tip is wanted, so _isTextNeedAddTip
                                    // is cleared.
                                    if (infos != null && infos.Contains(findInfo.wordInfo.charInfo))
                                    {
                                        _isTextNeedAddTip = false;
                                    }
                                    else
                                    {
                                        _isTextNeedAddTip = true;
                                    }
                                }

                                DealMouseEnterHyperlink();
                            }
                        }                        
                    }

                    // Only the first text object that contains the mouse is examined.
                    break;
                }
            }

            // This is also reached over plain text or over no text at all, which ends the previous
            // link's hover.
            if (!hasHyperlink && _charHyperlinkData != null)
            {
                _charHyperlinkData = null;
                DealMouseExitHyperlink();
            }
        }
    }
}
