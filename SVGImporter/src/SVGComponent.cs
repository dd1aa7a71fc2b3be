using System.Collections.Generic;
using UnityEngine;

namespace SVGImporter
{
    /// <summary>
    /// Holds the SVG images of a shape (one, or content and stroke layers) and hands them its vector graphic.
    /// </summary>
    public class SVGComponent : MonoBehaviour
    {
        private SVGAsset _vectorGraphics;

        public List<SVGImage> listRenderer = new List<SVGImage>();

        public Shape2DProperty Shape2DProperty { get; set; }

        public SVGAsset VectorGraphics
        {
            get { return _vectorGraphics; }
            set
            {
                _vectorGraphics = value;
                for (int i = 0; i < listRenderer.Count; i++)
                {
                    listRenderer[i].vectorGraphics = value;
                }
            }
        }

        /// <summary>
        /// Adds a layer of type T on a child that fills this object's rect.
        /// </summary>
        public T Add<T>() where T : SVGImage
        {
            GameObject child = new GameObject(typeof(T).Name);
            child.transform.SetParent(transform, false);
            T renderer = child.AddComponent<T>();
            RectTransform rect = renderer.rectTransform;
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;
            rect.sizeDelta = Vector2.zero;
            renderer.vectorGraphics = _vectorGraphics;
            listRenderer.Add(renderer);
            return renderer;
        }
    }
}
