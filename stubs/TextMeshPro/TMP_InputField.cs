// Stand-in for TextMeshPro (TMPro): TMP_InputField, an editable text: text, focus, caret and selection, scrolling
// of a text taller than its viewport, and its events, fired as UnityEngine.UI's InputField fires them (no keyboard
// is read, nothing is drawn).
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable, IScrollHandler
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class SelectionEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class TextSelectionEvent : UnityEvent<string, int, int>
        {
        }

        [SerializeField] private RectTransform m_TextViewport;
        [SerializeField] private TMP_Text m_TextComponent;
        [SerializeField] private Scrollbar m_VerticalScrollbar;
        private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        private SubmitEvent m_OnEndEdit = new SubmitEvent();
        private SelectionEvent m_OnSelect = new SelectionEvent();
        private SelectionEvent m_OnDeselect = new SelectionEvent();
        private TextSelectionEvent m_OnTextSelection = new TextSelectionEvent();
        private TextSelectionEvent m_OnEndTextSelection = new TextSelectionEvent();
        private string m_Text = string.Empty;
        private bool m_ResetOnDeActivation = true;
        private bool m_AllowInput;
        private int m_StringPosition;
        private int m_StringSelectPosition;
        private bool m_HasSelection;

        public RectTransform textViewport
        {
            get { return m_TextViewport; }
            set { m_TextViewport = value; }
        }

        public TMP_Text textComponent
        {
            get { return m_TextComponent; }
            set
            {
                m_TextComponent = value;
                UpdateLabel();
            }
        }

        public Scrollbar verticalScrollbar
        {
            get { return m_VerticalScrollbar; }
            set
            {
                m_VerticalScrollbar = value;
                UpdateScrollbar();
            }
        }

        public OnChangeEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public SubmitEvent onEndEdit
        {
            get { return m_OnEndEdit; }
            set { m_OnEndEdit = value; }
        }

        public SelectionEvent onSelect
        {
            get { return m_OnSelect; }
            set { m_OnSelect = value; }
        }

        public SelectionEvent onDeselect
        {
            get { return m_OnDeselect; }
            set { m_OnDeselect = value; }
        }

        public TextSelectionEvent onTextSelection
        {
            get { return m_OnTextSelection; }
            set { m_OnTextSelection = value; }
        }

        public TextSelectionEvent onEndTextSelection
        {
            get { return m_OnEndTextSelection; }
            set { m_OnEndTextSelection = value; }
        }

        // When true, losing focus puts the caret back at the start.
        public bool resetOnDeActivation
        {
            get { return m_ResetOnDeActivation; }
            set { m_ResetOnDeActivation = value; }
        }

        public bool isFocused { get { return m_AllowInput; } }

        public string text
        {
            get { return m_Text; }
            set
            {
                value = value ?? string.Empty;
                if (m_Text == value)
                    return;
                m_Text = value;
                m_StringPosition = Math.Min(m_StringPosition, m_Text.Length);
                m_StringSelectPosition = Math.Min(m_StringSelectPosition, m_Text.Length);
                m_OnValueChanged.Invoke(m_Text);
                UpdateLabel();
            }
        }

        // No rich text is parsed, so a caret's index among the characters is its index in the string.
        public int caretPosition
        {
            get { return m_StringSelectPosition; }
            set
            {
                int position = Mathf.Clamp(value, 0, m_Text.Length);
                SetSelection(position, position);
            }
        }

        public int stringPosition
        {
            get { return m_StringSelectPosition; }
            set { caretPosition = value; }
        }

        public void MoveTextEnd(bool shift)
        {
            SetSelection(shift ? m_StringPosition : m_Text.Length, m_Text.Length);
        }

        // Focus comes at once and keeps the caret where it was.
        public void ActivateInputField()
        {
            if (m_TextComponent == null || !IsActive() || !IsInteractable() || m_AllowInput)
                return;
            if (EventSystem.current != null && EventSystem.current.currentSelectedGameObject != gameObject)
                EventSystem.current.SetSelectedGameObject(gameObject);
            m_AllowInput = true;
        }

        public void DeactivateInputField()
        {
            if (!m_AllowInput)
                return;
            m_AllowInput = false;
            if (m_ResetOnDeActivation)
                SetSelection(0, 0);
            m_OnEndEdit.Invoke(m_Text);
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            m_OnSelect.Invoke(m_Text);
            ActivateInputField();
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            DeactivateInputField();
            base.OnDeselect(eventData);
            m_OnDeselect.Invoke(m_Text);
        }

        // A scroll moves a text taller than its viewport by one line a step, up for a positive delta.
        public virtual void OnScroll(PointerEventData eventData)
        {
            float overflow = Overflow();
            if (overflow <= 0)
                return;
            Vector2 position = m_TextComponent.rectTransform.anchoredPosition;
            position.y = Mathf.Clamp(position.y - eventData.scrollDelta.y * m_TextComponent.fontSize, 0, overflow);
            m_TextComponent.rectTransform.anchoredPosition = position;
            UpdateScrollbar();
        }

        protected override void OnDisable()
        {
            DeactivateInputField();
            base.OnDisable();
        }

        // While focused, the characters typed this frame (the engine stand-in's Input.inputString) replace the
        // selection at the caret: a backspace deletes, a return starts a new line.
        protected virtual void LateUpdate()
        {
            string typed = Input.inputString;
            if (!m_AllowInput || string.IsNullOrEmpty(typed))
                return;
            foreach (char c in typed)
            {
                int start = Math.Min(m_StringPosition, m_StringSelectPosition);
                int end = Math.Max(m_StringPosition, m_StringSelectPosition);
                if (c == '\b' && start == end && start > 0)
                    start--;
                string insert = c == '\b' ? string.Empty : c == '\r' ? "\n" : c.ToString();
                m_StringPosition = m_StringSelectPosition = start;
                text = m_Text.Substring(0, start) + insert + m_Text.Substring(end);
                caretPosition = start + insert.Length;
            }
        }

        // The selection runs from the anchor to the caret; a selection that starts or ends is reported.
        private void SetSelection(int anchor, int caret)
        {
            m_StringPosition = anchor;
            m_StringSelectPosition = caret;
            if (anchor != caret)
            {
                m_HasSelection = true;
                m_OnTextSelection.Invoke(m_Text, anchor, caret);
            }
            else if (m_HasSelection)
            {
                m_HasSelection = false;
                m_OnEndTextSelection.Invoke(m_Text, anchor, caret);
            }
        }

        private void UpdateLabel()
        {
            if (m_TextComponent == null)
                return;
            m_TextComponent.text = m_Text;
            UpdateScrollbar();
        }

        // How much taller the text is than the viewport; 0 when it fits or either is missing.
        private float Overflow()
        {
            if (m_TextComponent == null || m_TextViewport == null)
                return 0;
            Rect viewport = m_TextViewport.rect;
            return Mathf.Max(0, m_TextComponent.GetPreferredValues(m_Text, viewport.width, 0).y - viewport.height);
        }

        // The scrollbar's size is the part of the text the viewport shows, its value how far down it is scrolled.
        private void UpdateScrollbar()
        {
            if (m_VerticalScrollbar == null || m_TextComponent == null || m_TextViewport == null)
                return;
            float overflow = Overflow();
            float height = m_TextViewport.rect.height;
            m_VerticalScrollbar.size = overflow > 0 ? height / (height + overflow) : 1;
            m_VerticalScrollbar.value = overflow > 0 ? m_TextComponent.rectTransform.anchoredPosition.y / overflow : 0;
        }
    }
}
