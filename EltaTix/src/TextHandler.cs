using BasicOperation;
using UnityEngine;

namespace EltaTix
{
    /// <summary>
    /// Handler for text items. The text box's collider decides the hit, so point and box tests
    /// count as hits here, and the world point stays zero.
    /// </summary>
    internal sealed class TextHandler : PPTMouseEventHandler
    {
        public override bool IsGameObjectSelected(Vector3 screenPoint, Camera selectCam, out Vector3 selectionWorldPoint, bool bPreciseInterSect = false)
        {
            selectionWorldPoint = Vector3.zero;
            return true;
        }

        public override bool IsGameObjectSelectedInBox(Vector2 rectStart, Vector2 rectEnd, Camera cam)
        {
            return true;
        }
    }
}
