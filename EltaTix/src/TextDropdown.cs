using UnityEngine.Events;
using UnityEngine.UI;

namespace EltaTix
{
    /// <summary>
    /// A toolbar dropdown of the text panel. RealValue shows a value without applying it (-1 for
    /// a selection without one value). A choice goes to the choose listeners, or to the
    /// non-value-changed listeners when it equals the shown value; RemoveValueChangeListener
    /// stops both until AddValueChangeListener.
    /// </summary>
    public class TextDropdown : Dropdown
    {
        public DropdownEvent onPreview = new DropdownEvent();
        public DropdownEvent onCancelPreview = new DropdownEvent();
        public DropdownEvent onCreatePanel = new DropdownEvent();
        private readonly DropdownEvent _onChooseValue = new DropdownEvent();
        private readonly DropdownEvent _onNonValueChanged = new DropdownEvent();
        private bool _isListening = true;
        private int _realValue = -1;

        protected override void Awake()
        {
            base.Awake();
            onValueChanged.AddListener(OnChooseValue);
        }

        public int RealValue
        {
            get { return _realValue; }
            set
            {
                _realValue = value;
                if (value >= 0)
                {
                    SetValueWithoutNotify(value);
                }
                else if (captionText != null)
                {
                    captionText.text = string.Empty;
                }
            }
        }

        public void AddChooseValueListener(UnityAction<int> action)
        {
            _onChooseValue.AddListener(action);
        }

        public void RemoveChooseValueListener(UnityAction<int> action)
        {
            _onChooseValue.RemoveListener(action);
        }

        public void AddNonValueChangedListener(UnityAction<int> action)
        {
            _onNonValueChanged.AddListener(action);
        }

        public void RemoveNonValueChangedListener(UnityAction<int> action)
        {
            _onNonValueChanged.RemoveListener(action);
        }

        public void AddValueChangeListener()
        {
            _isListening = true;
        }

        public void RemoveValueChangeListener()
        {
            _isListening = false;
        }

        private void OnChooseValue(int index)
        {
            if (!_isListening)
            {
                return;
            }
            if (index == _realValue)
            {
                _onNonValueChanged.Invoke(index);
            }
            else
            {
                _realValue = index;
                _onChooseValue.Invoke(index);
            }
        }
    }
}
