/*
 * Bends a single word of 3D text by applying one DoTextBlend to each given transform, and undoes
 * the bend by writing stored vertices back. Animations are reused by index across calls, so
 * repeated Blend calls do not build new objects. An angle of zero or less restores the vertices
 * instead of bending.
 */
using System.Collections.Generic;
using PriviZo.ActionComponent;
using PriviZo.FlyingText3D;
using UnityEngine;

namespace SylaTec
{
    class TextBendPart
    {
        List<DoTextBlend> _animationList = new List<DoTextBlend>();

        public void Blend(TextObjectInfo textInfo,LineInfo lineInfo, WordInfo wordInfo, List<Transform> trans, float angle, BlendDirection direction, BlendAnchor anchor)
        {
            if (textInfo != null && trans.Count > 0)
            {
                // A negative angle is clamped to 0, and an angle near 0 means restore rather than
                // bend.
                if (angle < 0)
                {
                    angle = 0;
                }
                if (Mathf.Approximately(angle, 0))
                {
                    RestoreVertices();
                    return;
                }
                if(lineInfo != null)
                {
                    float leftSpaceV = 0;
                    if (textInfo.textDirection == TextDirection.Vertical_UpToDown)
                    {
                        // Half the gap between 1.25 times the tallest character's height and the
                        // scaled glyph width. For example, height 40, glyph width 30 and scale 1
                        // give (50 - 30) * 0.5 = 10.
                        leftSpaceV = (lineInfo.maxLineHeightChar.rectFont.height * 1.25f - wordInfo.glyphData.width * wordInfo.scaleFactor) * 0.5f;
                    }
                    float transCenter = 0;
                    float borderLeft = 0;
                    float borderRight = 0;
                    if (FlyingText.IsVertical(textInfo.textDirection))
                    {
                        // In the vertical case the left border is the centre minus half the word
                        // width, and the centre passed on is then negated.
                        transCenter = wordInfo.positionY + wordInfo.meshOffset.y + wordInfo.verticalTextMeshOffsetY - textInfo.addPos.y+wordInfo.width;
                        borderRight = wordInfo.width;
                        borderLeft = transCenter - borderRight * 0.5f;
                        transCenter = -transCenter;
                    }
                    else
                    {
                        // Horizontal case: positionX 100, no offsets and width 20 give a centre of
                        // 100, borderRight 20 and borderLeft 110.
                        transCenter = wordInfo.positionX + leftSpaceV + wordInfo.meshOffset.x - textInfo.addPos.x;
                        borderRight = wordInfo.width;
                        borderLeft = transCenter + borderRight * 0.5f;
                    }

                    if(this._animationList == null)
                        this._animationList = new List<DoTextBlend>();

                    for (int i = 0; i < trans.Count; i++)
                    {
                        DoTextBlend anim = null;
                        // Reuses the animation at this index when one exists; the list only grows,
                        // so entries past trans.Count are kept and are still restored later.
                        if (_animationList.Count > i)
                        {
                            anim = _animationList[i];
                        }
                        else
                        {
                            anim = new DoTextBlend();
                            _animationList.Add(anim);
                        }
                        anim.SetBlend(trans[i].gameObject, angle, direction, anchor, textInfo.textDirection, borderRight, transCenter, borderLeft);
                    }
                }
            }
        }

        /// <summary>
        /// For every animation, writes each saved vertex array back onto the mesh it was saved
        /// from.
        /// </summary>
        public void RestoreVertices()
        {
            if (_animationList != null)
            {
                if (_animationList != null)
                {
                    for (int i = 0; i < _animationList.Count; i++)
                    {
                        foreach (var item in _animationList[i].originalVertices)
                        {
                            item.Key.vertices = item.Value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// After Clear the list is null; the next Blend creates it again before use.
        /// </summary>
        public void Clear()
        {
            RestoreVertices();
            _animationList = null;
        }
    }
}
