/*
 * Lets the user resize a UI panel by dragging handle children that are found by name, one per edge
 * and one per corner. Awake gives each handle an EventTrigger whose pointer enter, drag, exit and
 * up entries call back into this component. Each drag adds the pointer delta to the panel size on
 * one or two axes and clamps both axes to _mainSize. For handles on the left or top, it also moves
 * anchoredPosition. The shared _dragging flag is set by every drag event and cleared only on
 * pointer-up, and while it is set the enter and exit handlers leave the cursor alone.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

#region Module
namespace EvvoTix.MicroBlog
{
	public class ResizePanel : MonoBehaviour
	{
		/// <summary>
		/// Minimum panel size. Every drag handler clamps both width and height to it, so even a
		/// one-axis drag raises the other axis to at least 400 if that axis started smaller.
		/// </summary>
		private Vector2 _mainSize = new Vector2(400, 400);
		private RectTransform _rectTrs;
		/// <summary>
		/// Set by every drag event and cleared only in OnMousePointUpArea. While it is true, the
		/// enter and exit handlers return early, so the cursor code set during a drag is kept when
		/// the pointer slides off the thin handle.
		/// </summary>
		private bool _dragging = false;
		/// <summary>
		/// Each handle stays null when no child of that name exists, and a null handle simply gets
		/// no trigger.
		/// </summary>
		private Transform _singleXRight;
		private Transform _singleXLeft;
		private Transform _singleYUp;
		private Transform _singleYDown;
		private Transform _doubleUperLeft;
		private Transform _doubleDownRight;
		private Transform _doubleUperRight;
		private Transform _doubleDownLeft;
		/// <summary>
		/// The search covers the whole hierarchy below this object, so handles may sit at any
		/// depth, and a panel may carry any subset of the eight.
		/// </summary>
		private void Awake()
		{
			this._rectTrs = this.transform.GetComponent<RectTransform>();
			_singleXRight = UIUtility.FindDeepChild(this.gameObject, "SingleXRight");
			if (this._singleXRight != null)
			{
				InitDragTrs(this._singleXRight, ResizeType.SingleXRight);	
			}
			_singleXLeft = UIUtility.FindDeepChild(this.gameObject, "SingleXLeft");
			if (this._singleXLeft != null)
			{
				InitDragTrs(this._singleXLeft, ResizeType.SingleXLeft);	
			}
			_singleYUp = UIUtility.FindDeepChild(this.gameObject, "SingleYUp");
			if (this._singleYUp != null)
			{
				InitDragTrs(this._singleYUp, ResizeType.SingleYUp);	
			}
			_singleYDown = UIUtility.FindDeepChild(this.gameObject, "SingleYDown");
			if (this._singleYDown != null)
			{
				InitDragTrs(this._singleYDown, ResizeType.SingleYDown);	
			}
			
			_doubleUperLeft = UIUtility.FindDeepChild(this.gameObject, "DoubleUperLeft");
			if (this._doubleUperLeft != null)
			{
				InitDragTrs(this._doubleUperLeft, ResizeType.DoubleUperLeft);	
			}
			_doubleDownRight = UIUtility.FindDeepChild(this.gameObject, "DoubleDownRight");
			if (this._doubleDownRight != null)
			{
				InitDragTrs(this._doubleDownRight, ResizeType.DoubleDownRight);	
			}
			_doubleUperRight = UIUtility.FindDeepChild(this.gameObject, "DoubleUperRight");
			if (this._doubleUperRight != null)
			{
				InitDragTrs(this._doubleUperRight, ResizeType.DoubleUperRight);	
			}
			_doubleDownLeft = UIUtility.FindDeepChild(this.gameObject, "DoubleDownLeft");
			if (this._doubleDownLeft != null)
			{
				InitDragTrs(this._doubleDownLeft, ResizeType.DoubleDownLeft);	
			}	
		}

		/// <summary>
		/// Wires one handle: an enter entry that sets the cursor code and a drag entry that resizes
		/// along the handle's axes, then exit and up entries that every handle shares.
		/// </summary>
		private void InitDragTrs(Transform trs, ResizeType type)
		{
			var trigger = trs.gameObject.GetComponent<EventTrigger>();
			if (trigger == null)
			{
				trigger = trs.gameObject.AddComponent<EventTrigger>();
			}
			// Replaces the list outright, so entries already set on an existing EventTrigger are
			// dropped, and a repeated call does not register handlers twice.
			trigger.triggers = new List<EventTrigger.Entry>();     
			switch (type)
			{
				case ResizeType.SingleXRight:	
					trigger.triggers.Add(AllocEventEntry(EventTriggerType.PointerEnter, this.OnMouseEnterSingleXSideArea));
					trigger.triggers.Add(AllocEventEntry(EventTriggerType.Drag, this.OnMouseDragingSingleXRightArea));    
					break;
				case ResizeType.SingleXLeft:	
					trigger.triggers.Add(AllocEventEntry(EventTriggerType.PointerEnter, this.OnMouseEnterSingleXSideArea));
					trigger.triggers.Add(AllocEventEntry(EventTriggerType.Drag, this.OnMouseDragingSingleXLeftArea));    
					break;
				case ResizeType.SingleYUp:	
					trigger.triggers.Add(AllocEventEntry(EventTriggerType.PointerEnter, this.OnMouseEnterSingleYSideArea));
					trigger.triggers.Add(AllocEventEntry(EventTriggerType.Drag, this.OnMouseDragingSingleYUpArea));    
					break;
				case ResizeType.SingleYDown:	
					trigger.triggers.Add(AllocEventEntry(EventTriggerType.PointerEnter, this.OnMouseEnterSingleYSideArea));
					trigger.triggers.Add(AllocEventEntry(EventTriggerType.Drag, this.OnMouseDragingSingleYDownArea));    
					break;
				case ResizeType.DoubleUperLeft:	
					trigger.triggers.Add(AllocEventEntry(EventTriggerType.PointerEnter, this.OnMouseEnterDoubleUperLeftSideArea));
					trigger.triggers.Add(AllocEventEntry(EventTriggerType.Drag, this.OnMouseDragingDoubleUperLeftArea));    
					break;
				// Corners on the same diagonal share an enter handler: upper-left with down-right,
				// and down-left with upper-right. The codes they pass match the ones their drag
				// handlers set.
				case ResizeType.DoubleDownRight:	
					trigger.triggers.Add(AllocEventEntry(EventTriggerType.PointerEnter, this.OnMouseEnterDoubleUperLeftSideArea));
					trigger.triggers.Add(AllocEventEntry(EventTriggerType.Drag, this.OnMouseDragingDoubleDownRightArea));    
					break;
				case ResizeType.DoubleDownLeft:	
					trigger.triggers.Add(AllocEventEntry(EventTriggerType.PointerEnter, this.OnMouseEnterDoubleDownLeftSideArea));
					trigger.triggers.Add(AllocEventEntry(EventTriggerType.Drag, this.OnMouseDragingDoubleDownLeftArea));    
					break;
				case ResizeType.DoubleUperRight:	
					trigger.triggers.Add(AllocEventEntry(EventTriggerType.PointerEnter, this.OnMouseEnterDoubleDownLeftSideArea));
					trigger.triggers.Add(AllocEventEntry(EventTriggerType.Drag, this.OnMouseDragingDoubleUperRightArea));    
					break;
			}      
			// Added after the switch so that every handle, whatever its type, resets the cursor on
			// exit and ends the drag on pointer-up.
			trigger.triggers.Add(AllocEventEntry(EventTriggerType.PointerExit, this.OnMouseLeaveArea));
			trigger.triggers.Add(AllocEventEntry(EventTriggerType.PointerUp, this.OnMousePointUpArea));    
		}     

		/// <summary>
		/// Each entry gets its own TriggerEvent holding only this handler, so no two entries share
		/// a listener list.
		/// </summary>
		private EventTrigger.Entry AllocEventEntry(EventTriggerType type, UnityAction<BaseEventData> handler)
		{
			var entry = new EventTrigger.Entry
				{
					eventID = type,
					callback = new EventTrigger.TriggerEvent()
				};
			entry.callback.AddListener(handler);
			return (entry);
		}

		/// <summary>
		/// Enter handlers only change the cursor, and only when no drag is in progress. Both
		/// horizontal edges use this one, with the same code their drag handlers pass.
		/// </summary>
		private void OnMouseEnterSingleXSideArea(BaseEventData data)
		{
			if (this._dragging)
			{
				return;
			}

			HardCursor.SetCursorOffset(32644);
		}

		private void OnMouseEnterSingleYSideArea(BaseEventData data)
		{
			if (this._dragging)
			{
				return;
			}

			HardCursor.SetCursorOffset(32645);
		}
		
		private void OnMouseEnterDoubleUperLeftSideArea(BaseEventData data)
		{
			if (this._dragging)
			{
				return;
			}

			HardCursor.SetCursorOffset(32642);
		}
				
		private void OnMouseEnterDoubleDownLeftSideArea(BaseEventData data)
		{
			if (this._dragging)
			{
				return;
			}

			HardCursor.SetCursorOffset(32643);
		}

		/// <summary>
		/// Restores the default cursor code on leaving a handle, except mid-drag, so the resize
		/// cursor stays while the pointer runs ahead of the handle.
		/// </summary>
		private void OnMouseLeaveArea(BaseEventData data)     
		{      
			if (this._dragging)
			{
				return;
			}

			HardCursor.SetCursor(32512);
		}

		/// <summary>
		/// The only place that clears _dragging. It restores the cursor whether or not the pointer
		/// is still over the handle.
		/// </summary>
		private void OnMousePointUpArea(BaseEventData data)
		{
			this._dragging = false;
			HardCursor.SetCursor(32512);
		}

		/// <summary>
		/// Right edge: width grows by the horizontal delta and position is not touched. Example:
		/// width 500 with delta.x 12 gives 512, and width 405 with delta.x -20 gives 385, which is
		/// clamped to 400.
		/// </summary>
		private void OnMouseDragingSingleXRightArea(BaseEventData data)
		{
			this._dragging = true;
				var pd = data as PointerEventData;
			var width = this._rectTrs.rect.size.x + pd.delta.x;
			var height = this._rectTrs.rect.size.y;
			if (width < this._mainSize.x)
			{
				width = this._mainSize.x;
			}
			if (height < this._mainSize.y)
			{
				height = this._mainSize.y;
			}
			this._rectTrs.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
			this._rectTrs.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
			HardCursor.SetCursorOffset(32644);
		}
		
		/// <summary>
		/// Left edge: moving left (negative delta.x) widens the panel, and anchoredPosition.x is
		/// then shifted back by the width change that was actually applied.
		/// </summary>
		private void OnMouseDragingSingleXLeftArea(BaseEventData data)
		{
			this._dragging = true;
				var pd = data as PointerEventData;
			var old_width = this._rectTrs.rect.size.x;
			var width = old_width - pd.delta.x;
			var height = this._rectTrs.rect.size.y;
			if (width < this._mainSize.x)
			{
				width = this._mainSize.x;
			}
			if (height < this._mainSize.y)
			{
				height = this._mainSize.y;
			}
			this._rectTrs.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
			this._rectTrs.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
			// Uses the clamped width, so the position stops moving once the minimum is reached.
			// Example: width 410 with delta.x +30 gives 380, clamped to 400, so x shifts by -(400
			// - 410) = +10 rather than +30.
			this._rectTrs.anchoredPosition = new Vector2( this._rectTrs.anchoredPosition.x - (width - old_width), this._rectTrs.anchoredPosition.y);

			 HardCursor.SetCursorOffset(32644);
		}	
		
		/// <summary>
		/// Top edge: moving up (positive delta.y) raises the height, and anchoredPosition.y then
		/// moves up by the clamped height change.
		/// </summary>
		private void OnMouseDragingSingleYUpArea(BaseEventData data)
		{
			this._dragging = true;
				var pd = data as PointerEventData;
			var old_height = this._rectTrs.rect.size.y;
			var width = this._rectTrs.rect.size.x;
			var height = this._rectTrs.rect.size.y + pd.delta.y;
			if (width < this._mainSize.x)
			{
				width = this._mainSize.x;
			}
			if (height < this._mainSize.y)
			{
				height = this._mainSize.y;
			}
			this._rectTrs.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
			this._rectTrs.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
			this._rectTrs.anchoredPosition = new Vector2( this._rectTrs.anchoredPosition.x, this._rectTrs.anchoredPosition.y + (height - old_height));
			HardCursor.SetCursorOffset(32645);
		}

		/// <summary>
		/// Bottom edge: moving down (negative delta.y) raises the height, and position is not
		/// touched. Example: height 600 with delta.y -15 gives 615.
		/// </summary>
		private void OnMouseDragingSingleYDownArea(BaseEventData data)
		{
			this._dragging = true;
				var pd = data as PointerEventData;
			var old_height = this._rectTrs.rect.size.y;
			var width = this._rectTrs.rect.size.x;
			var height = old_height - pd.delta.y;
			if (width < this._mainSize.x)
			{
				width = this._mainSize.x;
			}
			if (height < this._mainSize.y)
			{
				height = this._mainSize.y;
			}
			this._rectTrs.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
			this._rectTrs.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
			HardCursor.SetCursorOffset(32645);
		}
		
		/// <summary>
		/// Corner handlers read sizeDelta instead of rect.size; the two agree when the anchors meet
		/// at a single point. Upper-left applies the left-edge rule on x and the top-edge rule on
		/// y. Example: 500×500 with delta (-10, 8) gives 510×508 and moves the position by (-10,
		/// +8).
		/// </summary>
		private void OnMouseDragingDoubleUperLeftArea(BaseEventData data)
		{
			this._dragging = true;
				var pd = data as PointerEventData;
			var old_width = this._rectTrs.sizeDelta.x;
			var old_height = this._rectTrs.sizeDelta.y;
			var width = old_width - pd.delta.x;
			var height = old_height + pd.delta.y;
			if (width < this._mainSize.x)
			{
				width = this._mainSize.x;
			}
			if (height < this._mainSize.y)
			{
				height = this._mainSize.y;
			}
			this._rectTrs.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
			this._rectTrs.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
			this._rectTrs.anchoredPosition = new Vector2(this._rectTrs.anchoredPosition.x - (width - old_width), this._rectTrs.anchoredPosition.y + (height - old_height));
			HardCursor.SetCursorOffset(32642);
		}

		/// <summary>
		/// Lower-right: moving right or down enlarges the panel, and position is left as it is.
		/// </summary>
		private void OnMouseDragingDoubleDownRightArea(BaseEventData data)
		{
			this._dragging = true;
				var pd = data as PointerEventData;
			var old_width = this._rectTrs.sizeDelta.x;
			var old_height = this._rectTrs.sizeDelta.y;
			var width = old_width + pd.delta.x;
			var height = old_height - pd.delta.y;
			if (width < this._mainSize.x)
			{
				width = this._mainSize.x;
			}
			if (height < this._mainSize.y)
			{
				height = this._mainSize.y;
			}
			this._rectTrs.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
			this._rectTrs.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
			HardCursor.SetCursorOffset(32642);
		}
		
		/// <summary>
		/// Upper-right: moving right or up enlarges the panel, and only y is shifted, by the
		/// clamped height change.
		/// </summary>
		private void OnMouseDragingDoubleUperRightArea(BaseEventData data)
		{
			this._dragging = true;
				var pd = data as PointerEventData;
			var old_width = this._rectTrs.sizeDelta.x;
			var old_height = this._rectTrs.sizeDelta.y;
			var width = old_width + pd.delta.x;
			var height = old_height + pd.delta.y;
			if (width < this._mainSize.x)
			{
				width = this._mainSize.x;
			}
			if (height < this._mainSize.y)
			{
				height = this._mainSize.y;
			}
			this._rectTrs.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
			this._rectTrs.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
			this._rectTrs.anchoredPosition = new Vector2(this._rectTrs.anchoredPosition.x, this._rectTrs.anchoredPosition.y + (height - old_height));
			HardCursor.SetCursorOffset(32643);
		}
		
		/// <summary>
		/// Lower-left: moving left or down enlarges the panel, and only x is shifted, by the
		/// clamped width change.
		/// </summary>
		private void OnMouseDragingDoubleDownLeftArea(BaseEventData data)
		{
			this._dragging = true;
				var pd = data as PointerEventData;
			var old_width = this._rectTrs.sizeDelta.x;
			var old_height = this._rectTrs.sizeDelta.y;
			var width = old_width - pd.delta.x;
			var height = old_height - pd.delta.y;
			if (width < this._mainSize.x)
			{
				width = this._mainSize.x;
			}
			if (height < this._mainSize.y)
			{
				height = this._mainSize.y;
			}
			this._rectTrs.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
			this._rectTrs.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
			this._rectTrs.anchoredPosition = new Vector2( this._rectTrs.anchoredPosition.x - (width - old_width), this._rectTrs.anchoredPosition.y);
			HardCursor.SetCursorOffset(32643);
		}

	}
}
#endregion
