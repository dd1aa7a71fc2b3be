using UnityEngine.UI;

namespace EltaTix
{
    /// <summary>
    /// A number box of the paragraph dialog: its value is kept between minVal and maxVal and shown
    /// with its unit; the add and sub buttons step it by incVal (the dialog wires them). A negative
    /// initial value means the selection has no single value, and the box is shown empty.
    /// </summary>
    public class InputFieldSetter
    {
        public InputField input;
        public float minVal;
        public float maxVal;
        public float incVal;
        public string unit;
        public float value;
        private readonly Button _btnAdd;
        private readonly Button _btnSub;

        public InputFieldSetter(InputField input, float minVal, float maxVal, float incVal, string unit, Button btnAdd, Button btnSub)
        {
            this.input = input;
            this.minVal = minVal;
            this.maxVal = maxVal;
            this.incVal = incVal;
            this.unit = unit ?? string.Empty;
            _btnAdd = btnAdd;
            _btnSub = btnSub;
        }

        public bool interactable
        {
            set
            {
                if (input != null)
                {
                    input.interactable = value;
                }
                if (_btnAdd != null)
                {
                    _btnAdd.interactable = value;
                }
                if (_btnSub != null)
                {
                    _btnSub.interactable = value;
                }
            }
        }

        public void SetValue(float newValue)
        {
            if (newValue < minVal)
            {
                newValue = minVal;
            }
            else if (maxVal > minVal && newValue > maxVal)
            {
                newValue = maxVal;
            }
            value = newValue;
            ShowValue();
        }

        public void SetInitValue(float initValue)
        {
            value = initValue;
            ShowValue();
        }

        // Back to the minimum, for the next opening of the dialog.
        public void Reset()
        {
            SetValue(minVal);
        }

        private void ShowValue()
        {
            if (input != null)
            {
                input.text = value < 0 ? string.Empty : value.ToString("0.##") + unit;
            }
        }
    }
}
