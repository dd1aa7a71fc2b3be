/*
 * Bends the whole text block with one DoTextBlend applied to the text's own object, and restores
 * the saved vertices when the angle is zero or less. The single animation is created on the first
 * bend and kept until Clear.
 */
using PriviZo.FlyingText3D;
using PriviZo.ActionComponent;
using UnityEngine;

namespace SylaTec
{
    class TextBlendWhole
    {
        DoTextBlend _animation;

        public void Blend(TextObjectInfo textInfo,float angle,BlendDirection direction, BlendAnchor anchor)
        {
            if (textInfo != null)
            {
                if (angle < 0)
                {
                    angle = 0;
                }
                if (Mathf.Approximately(angle,0))
                {
                    RestoreVertices();
                    return;
                }
                // Bending is skipped for text with no positive width.
                if (textInfo != null && textInfo.width > 0)
                {
                    if (this._animation == null)
                        this._animation = new DoTextBlend();
                    // Uses the box height for vertical text and the width otherwise. A width of
                    // 200 gives a centre of -100 and a left border of 0.
                    var size = FlyingText.IsVertical(textInfo.textDirection) ? textInfo.GetTextBoxHeight() : textInfo.GetTextBoxWidth();
                    _animation.SetBlend(textInfo.gameObject, angle, direction, anchor, textInfo.textDirection, size, -size * 0.5f, 0);
                }
            }
        }

        public void RestoreVertices()
        {
            if (_animation != null && _animation.originalVertices != null)
            {
                foreach (var item in _animation.originalVertices)
                {
                    item.Key.vertices = item.Value;
                }
            }
        }

        /// <summary>
        /// Restores the mesh first, then drops the animation so the next Blend starts fresh.
        /// </summary>
        public void Clear()
        {
            RestoreVertices();
            _animation = null;
        }
    }
}
