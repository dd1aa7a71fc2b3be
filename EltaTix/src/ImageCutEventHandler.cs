using BasicOperation;
using UnityEngine;

namespace EltaTix
{
    /// <summary>
    /// Mouse handler of the crop shape while a picture is cut: the shape is picked where the
    /// point or the selection box meets its rect, so it can be dragged and scaled.
    /// </summary>
    internal class ImageCutEventHandler : PPTMouseEventHandler
    {
        public override bool IsGameObjectSelected(Vector3 screenPoint, Camera selectCam, out Vector3 selectionWorldPoint, bool bPreciseInterSect = false)
        {
            selectionWorldPoint = transform.position;
            return PixelSelection.IsRawImageSelected(gameObject, screenPoint, selectCam);
        }

        public override bool IsGameObjectSelectedInBox(Vector2 rectStart, Vector2 rectEnd, Camera cam)
        {
            return PixelSelection.IsImageItemSelectedInBox(gameObject, rectStart, rectEnd, cam);
        }
    }
}
