/*
 * Caches the Image on the same GameObject in Awake and lets callers swap its sprite through a
 * write-only property.
 */
using UnityEngine;
using UnityEngine.UI;

namespace _3DPPT_IMAGE
{
    public class UIBorderQuadLeafEdge : MonoBehaviour
    {
        public Sprite edgeSprite
        {
            set
            {
                // A sprite assigned before Awake, or on an object without an Image, is silently
                // dropped.
                if (image != null)
                {
                    image.sprite = value;
                }
            }
        }
        [HideInInspector]
        public Image image;

        void Awake()
        {
            image = GetComponent<Image>();
        }
    }
}
