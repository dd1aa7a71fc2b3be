/*
 * Extends the UI dropdown so that opening the list shows an "ArrowUp" child and closing it shows
 * "ArrowDown" again. While the list opens, CreateBlocker tints the selected item's label, caches
 * the item toggles' ColorBlock, and hooks hover and value-change listeners onto each item toggle.
 * The cached colors are reapplied on hover, and a white highlight and pressed variant is applied
 * when the pointer leaves and, one frame late, to the selected item. The value recorded at opening
 * lets a click that keeps the same option raise NonValueChangedAction. Only left clicks open the
 * list.
 */
using LordeMex;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace EltaTix
{
    public class ArrowDropdown : Dropdown
    {
        /// <summary>
        /// Value captured when the list opens; OnToggleItemValueChanged compares it with value to
        /// detect a choice that left the value unchanged.
        /// </summary>
        int lastValue = 0;
        /// <summary>
        /// Overwritten whenever an item's colors differ from it, so after the loop it holds the
        /// colors of the last item that differed.
        /// </summary>
        ColorBlock _colorBlock;
        /// <summary>
        /// Handle to the pending SetToggle coroutine; stopped before a new one starts, so only the
        /// latest selected item gets restyled.
        /// </summary>
        Task _task;
        /// <summary>
        /// Invoked with the current value when an item is switched on while value still equals the
        /// value recorded at opening.
        /// </summary>
        public UnityEventInt NonValueChangedAction = new UnityEventInt();
        /// <summary>
        /// Runs while the list is being shown; the item toggles are looked up here as children of
        /// this dropdown.
        /// </summary>
        protected override GameObject CreateBlocker(Canvas rootCanvas)
        {
            ShowArrow(true);
            lastValue = this.value;
            var items = this.GetComponentsInChildren<Toggle>();
            for (int i = 0; i < items.Length; i++)
            {
                if(!_colorBlock.Equals(items[i].colors))
                {
                    _colorBlock = items[i].colors;
                }
                if (items[i].isOn)
                {
                    items[i].GetComponentInChildren<Text>().color = new Color32(9, 157, 247, 255);
                    if (_task != null)
                    {
                        _task.Stop();
                    }
                    // The color change is deferred through SetToggle, which waits for the end of
                    // the frame.
                    _task = Task.CreateTask(SetToggle(items[i]), true);
                }
                PointerEnterEventListener.Get(items[i].gameObject).AddListener(OnMouseEnterItem);
                PointerExitEventListener.Get(items[i].gameObject).AddListener(OnMouseExitItem);
                // Removing before adding keeps repeated openings from stacking this handler on the
                // same toggle.
                items[i].onValueChanged.RemoveListener(OnToggleItemValueChanged);
                items[i].onValueChanged.AddListener(OnToggleItemValueChanged);
            }
            return base.CreateBlocker(rootCanvas);
        }

        public override void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                base.OnPointerClick(eventData);
            }
        }

        /// <summary>
        /// Waits for the end of the frame, then gives the selected toggle the cached colors with
        /// white highlighted and pressed colors, which adds no tint.
        /// </summary>
        IEnumerator SetToggle(Toggle tog)
        {
            yield return new WaitForEndOfFrame();
            var tmpcolor = _colorBlock;
            tmpcolor.highlightedColor = tmpcolor.pressedColor = Color.white;
            tog.colors = tmpcolor;
        }

        /// <summary>
        /// The base removes the blocker first, then the down arrow is shown again.
        /// </summary>
        protected override void DestroyBlocker(GameObject blocker)
        {
            base.DestroyBlocker(blocker);
            ShowArrow(false);
        }

        /// <summary>
        /// true activates "ArrowUp" and hides "ArrowDown", and false does the reverse; a child that
        /// is not found is skipped.
        /// </summary>
        void ShowArrow(bool showUpArrow)
        {
            var arrowDown = transform.Find("ArrowDown");
            if (arrowDown != null)
            {
                arrowDown.gameObject.SetActive(!showUpArrow);
            }
            var arrowUp = transform.Find("ArrowUp");
            if (arrowUp != null)
            {
                arrowUp.gameObject.SetActive(showUpArrow);
            }
        }

        /// <summary>
        /// Acts only when a toggle turns on, and invokes once for each toggle found on. It fires
        /// only if value still equals lastValue. For example, if the list opened at 2 and value is
        /// still 2 here, the event receives 2.
        /// </summary>
        void OnToggleItemValueChanged(bool isOn)
        {
            if (isOn)
            {
                var items = this.GetComponentsInChildren<Toggle>();
                if(items != null)
                {
                    for (int i = 0; i < items.Length; i++)
                    {
                        if (items[i].isOn == isOn)
                        {
                            if (lastValue == this.value)
                            {
                                NonValueChangedAction?.Invoke(this.value);
                            }
                        }
                    }
                }
            }
        }

        public override void Select()
        {
            base.Select();
            // Forces the Normal visual state right after selecting, so selection alone does not
            // change the look.
            DoStateTransition(SelectionState.Normal, true);
        }

        /// <summary>
        /// After the base handling, the visual state is reset to Normal, or to Disabled when not
        /// interactable, so no hover look is kept.
        /// </summary>
        public override void OnPointerExit(PointerEventData eventData)
        {
            base.OnPointerExit(eventData);
            if (interactable)
            {
                this.DoStateTransition(SelectionState.Normal, true);
            }
            else
            {
                this.DoStateTransition(SelectionState.Disabled, true);
            }
        }

        /// <summary>
        /// The toggle is taken from the event's selectedObject and is null if that object is
        /// missing or has no Toggle.
        /// </summary>
        void OnMouseEnterItem(PointerEventData data)
        {
            OnMouseEnterItem(data, data.selectedObject?.GetComponent<Toggle>());
        }

        void OnMouseExitItem(PointerEventData data)
        {
            OnMouseExitItem(data, data.selectedObject?.GetComponent<Toggle>());
        }

        /// <summary>
        /// Restores the cached colors, including their highlight, on the hovered item.
        /// </summary>
        protected virtual void OnMouseEnterItem(PointerEventData data, Toggle toggle)
        {
            if (toggle != null)
            {
                toggle.colors = _colorBlock;
            }

        }

        /// <summary>
        /// Same white highlighted and pressed colors as SetToggle, which removes the hover tint
        /// once the pointer leaves.
        /// </summary>
        protected virtual void OnMouseExitItem(PointerEventData data, Toggle toggle)
        {
            if (toggle != null)
            {
                var color = _colorBlock;
                color.highlightedColor = color.pressedColor = Color.white;
                toggle.colors = color;

            }

        }
    }
}
