// Stand-in for BasicOperation (the editor's operation library): object positions.
using UnityEngine;

namespace BasicOperation
{
    public static class PositionHelper
    {
        // The centre of a rect's world corners, else the object's position.
        public static Vector3 GetGObjCenterPosition(GameObject obj)
        {
            RectTransform rect = obj.transform as RectTransform;
            if (rect == null)
                return obj.transform.position;
            Vector3[] corners = new Vector3[4];
            rect.GetWorldCorners(corners);
            return (corners[0] + corners[2]) * 0.5f;
        }
    }
}
