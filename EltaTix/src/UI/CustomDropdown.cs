/*
 * Extends Unity's Dropdown so each created list row can get an extra script, and so opening and
 * closing the list flips an "Arrow" child and raises show and hide events. CreateBlocker runs when
 * the list opens and DestroyBlocker when it closes; that is where the arrow flips and the events
 * fire. Only left-button clicks reach the base click handling that opens the list.
 */
using System;
using EltaTix;
using SylaTec;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace EltaTix.UI
{
    class CustomDropdown : Dropdown
    {
        public UnityEngine.Events.UnityEvent onShowDropDownList = new UnityEngine.Events.UnityEvent();
        public UnityEngine.Events.UnityEvent onHideDropDownList = new UnityEngine.Events.UnityEvent();
        Type _itemComType;
        /// <summary>
        /// Pairs each created row with the option at the same position; after the last option it
        /// wraps to 0, so the next opening starts again at the first option.
        /// </summary>
        protected int _index = 0;

        /// <summary>
        /// 注册带脚本的item
        /// </summary>
        /// <typeparam name="T"></typeparam>
        public void RegistItemType<T>() where T : CustomDropdownItem
        {
            _itemComType = typeof(T);
        }

        /// <summary>
        /// Throws when options is null or value is at or past the end; a negative value passes this
        /// check and fails in the list indexer instead.
        /// </summary>
        public Dropdown.OptionData GetOptionData(int value)
        {
            if (options != null && options.Count > value)
                return options[value];
            throw new ArgumentOutOfRangeException("value");
        }

        protected override DropdownItem CreateItem(DropdownItem itemTemplate)
        {
            DropdownItem dropdownItem = base.CreateItem(itemTemplate);
            if(_itemComType != null)
            {
                // Adds the type given to RegistItemType; when nothing was registered, rows get no
                // extra script and _index does not move.
                var itemScript = dropdownItem.gameObject.AddComponent(_itemComType) as CustomDropdownItem;
                itemScript.SetData(options[_index++]);
                if (_index == options.Count)
                    _index = 0;
            }
            return dropdownItem;
        }

        protected override GameObject CreateBlocker( Canvas rootCanvas )
        {
            //CN比例面板转向
            Transform _findTrans = transform.Find("Arrow");
            if (_findTrans != null)
            {
                // A Y scale of -1 flips the arrow vertically while the list is open;
                // DestroyBlocker sets it back to one.
                _findTrans.transform.localScale = new Vector3(1, -1, 1);
            }
            onShowDropDownList?.Invoke();
            var ret = base.CreateBlocker(rootCanvas);
            ret.layer = LayerId.UI;
            return ret;
        }

        protected override void DestroyBlocker( GameObject blocker )
        {
            base.DestroyBlocker(blocker);
            //CN比例面板转向
            Transform _findTrans = transform.Find("Arrow");
            if (_findTrans != null)
            {
                _findTrans.transform.localScale = Vector3.one;
            }
            onHideDropDownList?.Invoke();
        }

        public override void OnPointerClick( PointerEventData eventData )
        {
            if(eventData.button == PointerEventData.InputButton.Left)
            {
                base.OnPointerClick(eventData);
            }
        }
	}

    public class CustomDropdownItem : MonoBehaviour
    {
        public void SetData(Dropdown.OptionData data)
        {
            RefreshData(data);
        }

        protected virtual void RefreshData(Dropdown.OptionData data)
        { }
    }
}
