/*
 * Sizes the GameObject's BoxCollider to the content bounds reported by its ISVGRenderer when
 * ReCalculateBound is called. Both components are looked up once in Awake, and the method does
 * nothing if either one is missing.
 */
using UnityEngine;
using SVGImporter;
namespace PriviZo.ShapeComponent
{
    public class ItemShapeBound : MonoBehaviour
    {
        private BoxCollider _boxCollider;
        private ISVGRenderer _render;
        private void Awake()
        {
            _boxCollider = GetComponent<BoxCollider>();
            _render = GetComponent<ISVGRenderer>();
        }
        public void ReCalculateBound()
        {
            if (_boxCollider != null && _render != null)
            {
                _boxCollider.center = _render.ContentShapeBounds.center;
                _boxCollider.size = _render.ContentShapeBounds.size;
            }
        }
    }
}
