/*
 * A Dropdown subclass that opens only on left click and adds two notifications. ChooseValueAction
 * forwards every value change, and NonValueChangedAction fires when an item is picked but the
 * value is still what it was when the list opened. CreateBlocker, which Unity's Dropdown calls
 * after it has built the list items, records that value and hooks each item Toggle into
 * OnToggleItemValueChanged. CreateDropdownList also schedules a coroutine that forces the list's
 * CanvasGroup to full opacity. SetValue fills the options from an enum, using DescriptionAttribute
 * text in place of member names when there is any, and selects the member passed in.
 */
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using UnityEngine;
using PRIRAVEXCommon;
using UnityEngine.Events;
using System.Collections;

namespace EltaTix
{
    //显示模板专用的下拉框类
    public class DisplayTemplateDropdown : Dropdown
    {
        //选择值事件
        UnityEventInt ChooseValueAction = new UnityEventInt();
        //未发生改变的值事件
        UnityEventInt NonValueChangedAction = new UnityEventInt();
        //创建列表完成后的通知事件
        public UnityEvent CreateDropdownListComplatedAction = new UnityEvent();

        /// <summary>
        /// Set by SetValue to the type of the enum last passed in.
        /// </summary>
        Type enumValueType;
        protected override void Awake()
        {
            base.Awake();

            // The listener ignores its argument and reads this.value, which Unity has already
            // updated when onValueChanged fires, so ChooseValueAction receives the new index.
            this.onValueChanged.AddListener((int x) =>
            {
                this.ChooseValueAction.Invoke(this.value);
            });
            this.tag = "Untagged";  //不允许被捕捉到
        }
        /// <summary>
        /// 添加选择值事件
        /// </summary> 
        public void AddChooseValueListener(UnityAction<int> action)
        {
            this.ChooseValueAction.AddListener(action);
        }

        /// <summary>
        /// 移除选择值事件
        /// </summary>  
        public void RemoveChooseValueListener(UnityAction<int> action)
        {
            this.ChooseValueAction.RemoveListener(action);
        }

        /// <summary>
        /// 添加未发生改变的值事件
        /// </summary> 
        public void AddNonValueChangedListener(UnityAction<int> action)
        {
            this.NonValueChangedAction.AddListener(action);
        }

        /// <summary>
        /// 移除未发生改变的值事件
        /// </summary>
        public void RemoveNonValueChangedListener(UnityAction<int> action)
        {
            this.NonValueChangedAction.RemoveListener(action);
        }

        /// <summary>
        /// 重写CreateBlocker方法
        /// </summary> 
        protected override GameObject CreateBlocker(Canvas rootCanvas)
        {
            // OnToggleItemValueChanged compares against lastValue later. Capturing it here, while
            // the list is opening, gives the value from before any item is picked.
            this.lastValue = this.value;  //记录上一次选择的值
                                          //模板列表显示的时候
            Toggle[] toggles = base.GetComponentsInChildren<Toggle>();
            // Removing before adding keeps one registration of OnToggleItemValueChanged per
            // toggle, even if the same toggle is visited again.
            for (int i = 0; i < toggles.Length; i++)
            {
                toggles[i].onValueChanged.RemoveListener(OnToggleItemValueChanged);
                toggles[i].onValueChanged.AddListener(OnToggleItemValueChanged);
            }
            GameObject blocker = base.CreateBlocker(rootCanvas);
            blocker.layer = LayerMask.NameToLayer("UI");
            // base.CreateBlocker has finished by this point, so listeners of
            // CreateDropdownListComplatedAction see both the list and its blocker in place.
            this.CreateDropdownListComplatedAction.Invoke();
            return blocker;
        }

        /// <summary>
        /// Other buttons are dropped here, so right or middle clicks never open the list.
        /// </summary>
        public override void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
        {
            if (eventData.button == UnityEngine.EventSystems.PointerEventData.InputButton.Left)
            {
                base.OnPointerClick(eventData);
            }
        }
        private int lastValue = 0;
        //当列表中的Toggle值发生改变时候的回调
        void OnToggleItemValueChanged(bool isOn)
        {
            // Only a toggle turning on matters. For each toggle found on, a value still equal to
            // lastValue means the same item was chosen again, and NonValueChangedAction receives
            // the current index. With several toggles on, it fires once per toggle.
            if (isOn)
            {
                Toggle[] toggles = base.GetComponentsInChildren<Toggle>();
                if (toggles != null)
                {
                    for (int i = 0; i < toggles.Length; i++)
                    {
                        if (toggles[i].isOn == isOn)
                        {
                            if (lastValue == this.value)  //如果新选择的值与之前选择的值一样
                            {

                                if (NonValueChangedAction != null)
                                {
                                    NonValueChangedAction.Invoke(this.value);
                                }
                            }
                        }
                    }
                }
            }  
            
        }
        /// <summary>
        /// The base builds the list. The coroutine is started through Task.CreateTask, and the list
        /// object is returned without waiting for it.
        /// </summary>
        protected override GameObject CreateDropdownList(GameObject template)
        {
            GameObject go = base.CreateDropdownList(template);
            Task.CreateTask(WaitforSetAlpha(),true);
            return go;
        }

        IEnumerator WaitforSetAlpha()
        {
            // After 0.15 seconds the list under this transform, found by Unity's default name
            // "Dropdown List", has its CanvasGroup alpha set to 1 whatever its fade state. If the
            // list was closed in the meantime, Find returns null and nothing happens.
            yield return new WaitForSeconds(0.15f);

            Transform transDropdown = transform.Find("Dropdown List");
            if (transDropdown != null)
            {
                CanvasGroup cg = transDropdown.GetComponent<CanvasGroup>();
                if (cg != null)
                {
                    LogHelper.Log("cg.alpha=" + cg.alpha, LogHelper.LogType.Info);
                    cg.alpha = 1;
                }
            }
        }



        /// <summary>
        /// Selecting the control also closes any list that is open under it, using the base
        /// DestroyDropdownList.
        /// </summary>
        public override void Select()
        {
            base.Select();
            Transform transDropdown = base.transform.Find("Dropdown List");
            if (transDropdown != null)
            {
                this.DestroyDropdownList(transDropdown.gameObject);
            }
        }

        /// <summary>
        /// 模板设置Enum，Description自动作为option
        /// </summary> 
        public void SetValue(object enumValue)
        {
            // Options are rebuilt from scratch on every call. Example: enum { A = 0, B = 1, C = 2
            // } with no descriptions and enumValue C gives options A, B, C; Convert.ToInt32 yields
            // 2, the loop matches index 2, and value becomes 2.
            this.ClearOptions();
            Type type = enumValue.GetType();
            this.enumValueType = type;
            Type descriptionType = typeof(DescriptionAttribute);
            List<string> descriptions = new List<string>();
            foreach (FieldInfo fi in type.GetFields())
            {
                // GetFields also returns the enum's instance backing field, which has no
                // DescriptionAttribute and is skipped. Only members with a description contribute
                // text, in the order GetFields returns them.
                object[] descriptionAttributes = fi.GetCustomAttributes(descriptionType, true);
                if (descriptionAttributes.Length > 0)
                {
                    descriptions.Add((descriptionAttributes[0] as DescriptionAttribute).Description);
                }
            }
            // Member names are used only when no member has a description.
            if (descriptions.Count == 0)
            {
                this.AddOptions(new List<string>(Enum.GetNames(type)));
            }
            else
            {
                this.AddOptions(descriptions);
            }
            // The values are read as int[] to match the int from Convert.ToInt32. The first index
            // whose value equals it becomes the selection; if none matches, value is left
            // unchanged.
            int[] ts = Enum.GetValues(type) as int[];
            int i = Convert.ToInt32(enumValue);
            for (int index = 0; index < ts.Length; index++)
            {
                if (ts[index] == i)
                {
                    this.value = index;
                    break;
                }
            }
        }

    }
}
