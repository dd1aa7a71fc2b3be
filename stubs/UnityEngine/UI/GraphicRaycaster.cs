// Stand-in for Unity's engine (UnityEngine.dll): GraphicRaycaster, hit-testing the canvas's graphics against a screen point, each hit at its distance from the event camera
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public partial class GraphicRaycaster : BaseRaycaster
    {
        public enum BlockingObjects
        {
            None = 0,
            TwoD = 1,
            ThreeD = 2,
            All = 3
        }

        public BlockingObjects blockingObjects = BlockingObjects.None;

        public override int sortOrderPriority
        {
            get
            {
                var canvas = GetComponent<Canvas>();
                return canvas != null && canvas.rootCanvas.renderMode == RenderMode.ScreenSpaceOverlay ? canvas.sortingOrder : base.sortOrderPriority;
            }
        }

        public override Camera eventCamera
        {
            get
            {
                var canvas = GetComponent<Canvas>();
                var root = canvas != null ? canvas.rootCanvas : null;
                if (root == null || root.renderMode == RenderMode.ScreenSpaceOverlay)
                    return null;
                // A world space canvas without a camera of its own takes the main camera's events, as Unity's does.
                return root.worldCamera != null || root.renderMode != RenderMode.WorldSpace ? root.worldCamera : Camera.main;
            }
        }

        // Graphics later in the hierarchy draw on top, so they get the greater depth. A hit on a canvas with a camera
        // lies at its distance from the camera along the ray; on an overlay at 0.
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            var canvas = GetComponent<Canvas>();
            if (canvas != null)
                canvas.rootCanvas.PlaceOverlayRect();
            var cam = eventCamera;
            var graphics = GetComponentsInChildren<Graphic>();
            for (int i = 0; i < graphics.Length; i++)
            {
                var graphic = graphics[i];
                if (!graphic.raycastTarget || !graphic.IsActive() || !BlocksRaycasts(graphic))
                    continue;
                Vector3 worldPosition;
                if (!RectTransformUtility.RectangleContainsScreenPoint(graphic.rectTransform, eventData.position, cam)
                    || !RectTransformUtility.ScreenPointToWorldPointInRectangle(graphic.rectTransform, eventData.position, cam, out worldPosition))
                    continue;
                resultAppendList.Add(new RaycastResult
                {
                    gameObject = graphic.gameObject,
                    module = this,
                    distance = cam != null ? Vector3.Distance(cam.ScreenPointToRay(eventData.position).origin, worldPosition) : 0,
                    worldPosition = worldPosition,
                    screenPosition = eventData.position,
                    index = resultAppendList.Count,
                    depth = i,
                    sortingOrder = canvas != null ? canvas.sortingOrder : 0
                });
            }
        }

        private static bool BlocksRaycasts(Graphic graphic)
        {
            foreach (var group in graphic.GetComponentsInParent<CanvasGroup>())
            {
                if (!group.blocksRaycasts)
                    return false;
                if (group.ignoreParentGroups)
                    break;
            }
            return true;
        }
    }
}
