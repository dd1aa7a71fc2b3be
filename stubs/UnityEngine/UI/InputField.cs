// Stand-in for Unity's engine (UnityEngine.dll): InputField, an editable text: text, focus, caret and selection, and its events, and the characters typed while it is focused (Input.inputString)
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public partial class InputField : Selectable, IPointerClickHandler
    {
        public enum ContentType
        {
            Standard,
            Autocorrected,
            IntegerNumber,
            DecimalNumber,
            Alphanumeric,
            Name,
            EmailAddress,
            Password,
            Pin,
            Custom
        }

        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        protected Text m_TextComponent;
        protected Graphic m_Placeholder;
        private ContentType m_ContentType = ContentType.Standard;
        private int m_CharacterLimit;
        private SubmitEvent m_OnEndEdit = new SubmitEvent();
        private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        private OnValidateInput m_OnValidateInput;
        protected string m_Text = string.Empty;
        protected int m_CaretPosition;
        protected int m_CaretSelectPosition;
        private bool m_AllowInput;

        public string text
        {
            get { return m_Text; }
            set { SetText(value, true); }
        }

        // The filter of each character typed or set: onValidateInput, else the content type's (IntegerNumber takes
        // digits, and '-' only first).
        private OnValidateInput Validator
        {
            get
            {
                if (m_OnValidateInput != null || m_ContentType != ContentType.IntegerNumber)
                    return m_OnValidateInput;
                return (current, charIndex, c) => c >= '0' && c <= '9' || c == '-' && charIndex == 0 ? c : '\0';
            }
        }

        // The validator filters each character as typed input would be; characterLimit cuts the rest.
        private void SetText(string value, bool sendCallback)
        {
            if (m_Text == value)
                return;
            value = (value ?? string.Empty).Replace("\0", string.Empty);
            int limit = m_CharacterLimit > 0 ? Math.Min(m_CharacterLimit, value.Length) : value.Length;
            OnValidateInput validate = Validator;
            if (validate != null)
            {
                m_Text = string.Empty;
                for (int i = 0; i < limit; ++i)
                {
                    char c = validate(m_Text, m_Text.Length, value[i]);
                    if (c != 0)
                        m_Text += c;
                }
            }
            else
            {
                m_Text = value.Substring(0, limit);
            }
            m_CaretPosition = Math.Min(m_CaretPosition, m_Text.Length);
            m_CaretSelectPosition = Math.Min(m_CaretSelectPosition, m_Text.Length);
            if (sendCallback)
                m_OnValueChanged.Invoke(m_Text);
            UpdateLabel();
        }

        public bool isFocused { get { return m_AllowInput; } }

        public Text textComponent
        {
            get { return m_TextComponent; }
            set
            {
                m_TextComponent = value;
                UpdateLabel();
            }
        }

        public Graphic placeholder
        {
            get { return m_Placeholder; }
            set { m_Placeholder = value; }
        }

        public SubmitEvent onEndEdit
        {
            get { return m_OnEndEdit; }
            set { m_OnEndEdit = value; }
        }

        public OnChangeEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public OnValidateInput onValidateInput
        {
            get { return m_OnValidateInput; }
            set { m_OnValidateInput = value; }
        }

        public int characterLimit
        {
            get { return m_CharacterLimit; }
            set
            {
                m_CharacterLimit = Math.Max(0, value);
                if (m_CharacterLimit > 0 && m_Text.Length > m_CharacterLimit)
                    text = m_Text.Substring(0, m_CharacterLimit);
            }
        }

        public ContentType contentType
        {
            get { return m_ContentType; }
            set
            {
                m_ContentType = value;
                UpdateLabel();
            }
        }

        public int caretPosition
        {
            get { return m_CaretSelectPosition; }
            set
            {
                selectionAnchorPosition = value;
                selectionFocusPosition = value;
            }
        }

        public int selectionAnchorPosition
        {
            get { return m_CaretPosition; }
            set { m_CaretPosition = Mathf.Clamp(value, 0, m_Text.Length); }
        }

        public int selectionFocusPosition
        {
            get { return m_CaretSelectPosition; }
            set { m_CaretSelectPosition = Mathf.Clamp(value, 0, m_Text.Length); }
        }

        public void MoveTextEnd(bool shift)
        {
            MoveTo(m_Text.Length, shift);
        }

        public void MoveTextStart(bool shift)
        {
            MoveTo(0, shift);
        }

        private void MoveTo(int position, bool shift)
        {
            if (!shift)
                m_CaretPosition = position;
            m_CaretSelectPosition = position;
        }

        // Focus comes at once (Unity waits for the next frame) and selects the whole text.
        public void ActivateInputField()
        {
            if (!IsActive() || !IsInteractable() || m_AllowInput)
                return;
            if (EventSystem.current != null && EventSystem.current.currentSelectedGameObject != gameObject)
                EventSystem.current.SetSelectedGameObject(gameObject);
            m_AllowInput = true;
            m_CaretPosition = m_Text.Length;
            m_CaretSelectPosition = 0;
        }

        public void DeactivateInputField()
        {
            if (!m_AllowInput)
                return;
            m_AllowInput = false;
            m_OnEndEdit.Invoke(m_Text);
            m_CaretPosition = m_CaretSelectPosition = 0;
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            ActivateInputField();
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            DeactivateInputField();
            base.OnDeselect(eventData);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
                return;
            ActivateInputField();
        }

        protected override void OnDisable()
        {
            DeactivateInputField();
            base.OnDisable();
        }

        // While focused, each character typed this frame replaces the selection at the caret, if the validator takes
        // it there; a backspace deletes.
        protected virtual void LateUpdate()
        {
            if (!m_AllowInput)
                return;
            OnValidateInput validate = Validator;
            foreach (char typed in Input.inputString)
            {
                int start = Math.Min(m_CaretPosition, m_CaretSelectPosition), end = Math.Max(m_CaretPosition, m_CaretSelectPosition);
                if (typed == '\b' && start == end && start > 0)
                    start--;
                char c = typed == '\b' || validate == null ? typed : validate(m_Text, start, typed);
                if (c == 0)
                    continue;
                string insert = c == '\b' ? string.Empty : c.ToString();
                text = m_Text.Substring(0, start) + insert + m_Text.Substring(end);
                caretPosition = start + insert.Length;
            }
        }

        // A password shows as asterisks; the placeholder shows while the text is empty.
        private void UpdateLabel()
        {
            if (m_TextComponent != null)
                m_TextComponent.text = m_ContentType == ContentType.Password ? new string('*', m_Text.Length) : m_Text;
            if (m_Placeholder != null)
                m_Placeholder.enabled = string.IsNullOrEmpty(m_Text);
        }
    }
}
