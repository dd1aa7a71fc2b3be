using System.Collections.Generic;
using System.Globalization;
using Autofac;
using PriviZo.DynamicNumber;
using SylaTec;
using UnityEngine.UI;
using static Autofac.DependencyInjection;

namespace EltaTix
{
    /// <summary>
    /// 动态数字格式菜单条: the selected dynamic number's start and end values and its time, shown and
    /// edited; an edit is applied to every selected dynamic number.
    /// </summary>
    internal sealed class DynamicNumberFormatMenuBar : ItemFormatMenuBar
    {
        private InputField _inputStart;
        private InputField _inputEnd;
        private InputField _inputTime;

        protected override void OnInitialise()
        {
            base.OnInitialise();
            _inputStart = transform.FindDeepChildComponent<InputField>("StartValueInput", true);
            _inputEnd = transform.FindDeepChildComponent<InputField>("EndValueInput", true);
            _inputTime = transform.FindDeepChildComponent<InputField>("TimeInput", true);
            _inputStart.onEndEdit.AddListener(text => Apply(data => data.startValue = text));
            _inputEnd.onEndEdit.AddListener(text => Apply(data => data.endValue = text));
            _inputTime.onEndEdit.AddListener(text =>
            {
                float time;
                if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out time) && time > 0)
                {
                    Apply(data => data.time = time);
                }
            });
        }

        protected override void RefreshPanel()
        {
            base.RefreshPanel();
            List<ItemDynamicNumber> numbers = Selected();
            if (numbers.Count > 0)
            {
                DynamicNumberData data = numbers[0].ItemData.numberData;
                _inputStart.text = data.startValue;
                _inputEnd.text = data.endValue;
                _inputTime.text = data.time.ToString(CultureInfo.InvariantCulture);
            }
        }

        private List<ItemDynamicNumber> Selected()
        {
            return Container.Resolve<ItemSelection>().GetSelectedItems().FindAll(item => item is ItemDynamicNumber).ConvertAll(item => (ItemDynamicNumber)item);
        }

        private void Apply(System.Action<DynamicNumberData> change)
        {
            foreach (ItemDynamicNumber number in Selected())
            {
                change(number.ItemData.numberData);
                number.SetItemData(number.ItemData);
            }
        }
    }
}
