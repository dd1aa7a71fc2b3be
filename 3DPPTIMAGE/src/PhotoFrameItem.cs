using UnityEngine;

namespace _3DPPT_IMAGE
{
    /// <summary>
    /// The frame on an image item's "frame" child: its edges show the frame's sprite, and the
    /// frame reaches BorderWidth times the factor beyond the image on each side.
    /// </summary>
    public class PhotoFrameItem : MonoBehaviour, IPhotoFrameItem
    {
        public const float BorderWidth = 20f;

        private float _borderFactor;

        public void SetEdgeSprite(Sprite sprite)
        {
            foreach (var edge in GetComponentsInChildren<UIBorderQuadLeafEdge>(true))
            {
                if (edge.image == null)
                {
                    edge.image = edge.GetComponent<UnityEngine.UI.Image>();
                }
                edge.edgeSprite = sprite;
            }
        }

        public void SetBorderFactor(float factor)
        {
            _borderFactor = factor;
            var rect = transform as RectTransform;
            if (rect != null)
            {
                rect.sizeDelta = Vector2.one * (2 * BorderWidth * factor);
            }
        }

        public float GetBorderFactor()
        {
            return _borderFactor;
        }

        public void DeleteComponent()
        {
            SetEdgeSprite(null);
            SetBorderFactor(0);
            Destroy(this);
        }
    }
}
