/*
 * Base behaviour for chart controls: subclasses implement the mouse and drag callbacks, while this
 * class tags the object, caches its ChartControlObject, and sends arrow-highlight and cursor
 * requests to that component or to ChartEvents handlers.
 */
using System.Collections;
using UnityEngine;

namespace PriviZo.ThreeDChart
{

    public abstract class ChartControlBase : MonoBehaviour
    {
        protected ChartControlObject _chartControlObject;
        public abstract void OnMouseDownControl();


        public abstract void OnMouseDragControl();

        public abstract void OnMouseUpControl();

        public abstract void OnDragIncrease();

        public abstract void OnDragDecrease();

        public abstract void CopyFrom(DataColumn dataColumn);

        protected virtual void Awake()
        {
            // Gives every control the ChartControlTag from ChartConfig, and caches the arrow
            // component that the highlight methods need to be present on the same object.
            gameObject.tag = ChartConfig.ChartControlTag;
            _chartControlObject = GetComponent<ChartControlObject>();
        }

        protected virtual void ShowCursor()
        {
            if (SingletonBase<ChartEvents>.Instance.OnShowCursor != null)
            {
                SingletonBase<ChartEvents>.Instance.OnShowCursor(ChartConfig.CursorTexture);
            }
        }

        protected virtual IEnumerator HideCursor()
        {
            // Waits until the end of the frame before raising OnHideCursor, so the cursor is
            // hidden only after the current frame has finished.
            yield return new WaitForEndOfFrame();
            if (SingletonBase<ChartEvents>.Instance.OnHideCursor != null)
            {
                SingletonBase<ChartEvents>.Instance.OnHideCursor();
            }
        }

        protected virtual void HighlightUpArrow()
        {
            _chartControlObject.HighlightUpArrow();
        }

        protected virtual void HighlightDownArrow()
        {
            _chartControlObject.HighlightDownArrow();
        }

        protected virtual void ClearArrowHighlight()
        {
            _chartControlObject.ClearAll();
        }
    }
}
