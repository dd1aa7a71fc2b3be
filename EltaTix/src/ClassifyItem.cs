/*
 * Acts as a category button backed by a Toggle. Awake caches the child "Label" text and the
 * toggle, hooks the value-changed handler and starts the button deselected. SetData binds a group
 * and shows its name, or "全部" when the group is null. Turning the toggle on recolors it with its
 * pressed color and raises onSelect with the bound group; turning it off restores two fixed
 * colors.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
/// <summary>
/// 备用 过渡分类按钮
/// </summary>
namespace EltaTix
{
    [RequireComponent(typeof(Toggle))]
    class ClassifyItem : MonoBehaviour
    {
        TransitionGroup _group = null;
        /// <summary>
        /// 分类数据
        /// </summary>
        public TransitionGroup GroupData { get { return _group;}}

        Toggle _toggle;

        Text _txt;

        /// <summary>
        /// toggle选中触发 Action
        /// </summary>
        public System.Action<TransitionGroup> onSelect = null;

        void Awake()
        {
            // _txt is assigned only here, so SetData must run after Awake.
            _txt = transform.Find("Label").GetComponent<Text>();
            _toggle = GetComponent<Toggle>();
            _toggle.onValueChanged.AddListener(OnToggleValueChange);
            // The listener is already attached, so if the toggle started on, this switch to off
            // runs the off branch and resets its colors.
            _toggle.isOn = false;
        }

        /// <summary>
        /// 设置分类数据
        /// </summary>
        /// <param name="group"></param>
        public void SetData(TransitionGroup group)
        {
            _group = group;
            if (_group == null)
            {
                _txt.text = "全部";
            }
            else 
            {
                _txt.text = group.GroupName;
            }
        }
        /// <summary>
        /// 选中
        /// </summary>
        public void SelectThis()
        {
            _toggle.isOn = true;
        }

        private void OnToggleValueChange(bool value)
        {
            if (value)
            {
                var color = _toggle.colors;
                color.highlightedColor = color.pressedColor;
                color.normalColor = color.pressedColor;
                _toggle.colors = color;
                // For the "全部" entry the bound group is null, so subscribers receive null.
                onSelect?.Invoke(_group);
            }
            else
            {
                var color = _toggle.colors;
                color.normalColor = new Color32(204,204, 204, 255);
                color.highlightedColor = new Color32(255, 220, 115, 255);
                _toggle.colors = color;
            }
        }
    }
}
