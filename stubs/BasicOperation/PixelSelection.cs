// Stand-in for BasicOperation (the editor's operation library): pixel-exact picking of UI pictures.
using UnityEngine;
using UnityEngine.UI;

namespace BasicOperation
{
    public static class PixelSelection
    {
        /// <summary>
        /// The point is on the picture's rect and, where the picture is readable, on a pixel that
        /// is not transparent.
        /// </summary>
        public static bool IsRawImageSelected(GameObject go, Vector3 screenPoint, Camera cam)
        {
            var rect = go.transform as RectTransform;
            Vector2 localPoint;
            if (rect == null || !RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out localPoint))
            {
                return false;
            }
            Rect area = rect.rect;
            if (localPoint.x < area.xMin || localPoint.x > area.xMax || localPoint.y < area.yMin || localPoint.y > area.yMax)
            {
                return false;
            }
            var rawImage = go.GetComponent<RawImage>();
            var texture = rawImage != null ? rawImage.texture as Texture2D : null;
            if (texture == null || area.width <= 0 || area.height <= 0)
            {
                return true;
            }
            float u = (localPoint.x - area.xMin) / area.width;
            float v = (localPoint.y - area.yMin) / area.height;
            int x = Mathf.Clamp((int)(u * texture.width), 0, texture.width - 1);
            int y = Mathf.Clamp((int)(v * texture.height), 0, texture.height - 1);
            return texture.GetPixel(x, y).a > 0f;
        }

        /// <summary>
        /// The picture's rect on screen overlaps the box between the two screen points.
        /// </summary>
        public static bool IsImageItemSelectedInBox(GameObject go, Vector2 rectStart, Vector2 rectEnd, Camera cam)
        {
            var rect = go.transform as RectTransform;
            if (rect == null)
            {
                return false;
            }
            var corners = new Vector3[4];
            rect.GetWorldCorners(corners);
            float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
            foreach (var corner in corners)
            {
                Vector2 p = RectTransformUtility.WorldToScreenPoint(cam, corner);
                minX = Mathf.Min(minX, p.x);
                minY = Mathf.Min(minY, p.y);
                maxX = Mathf.Max(maxX, p.x);
                maxY = Mathf.Max(maxY, p.y);
            }
            return minX <= Mathf.Max(rectStart.x, rectEnd.x) && maxX >= Mathf.Min(rectStart.x, rectEnd.x)
                && minY <= Mathf.Max(rectStart.y, rectEnd.y) && maxY >= Mathf.Min(rectStart.y, rectEnd.y);
        }
    }
}
