// Stand-in for Unity's engine (UnityEngine.dll): Dropdown, a list of options with the chosen value, its caption and its pop-up list built from the template
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public partial class Dropdown : Selectable, IPointerClickHandler, ISubmitHandler, ICancelHandler
    {
        protected internal class DropdownItem : MonoBehaviour, IPointerEnterHandler, ICancelHandler
        {
            public Text text { get; set; }

            public Image image { get; set; }

            public RectTransform rectTransform { get; set; }

            public Toggle toggle { get; set; }

            public virtual void OnPointerEnter(PointerEventData eventData)
            {
                EventSystem.current.SetSelectedGameObject(gameObject);
            }

            public virtual void OnCancel(BaseEventData eventData)
            {
                var dropdown = GetComponentInParent<Dropdown>();
                if (dropdown != null)
                    dropdown.Hide();
            }
        }

        [Serializable]
        public class OptionData
        {
            public OptionData() { }

            public OptionData(string text)
            {
                this.text = text;
            }

            public OptionData(Sprite image)
            {
                this.image = image;
            }

            public OptionData(string text, Sprite image)
            {
                this.text = text;
                this.image = image;
            }

            public string text { get; set; }

            public Sprite image { get; set; }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        private RectTransform m_Template;
        private Text m_CaptionText;
        private Image m_CaptionImage;
        private Text m_ItemText;
        private Image m_ItemImage;
        private int m_Value;
        private List<OptionData> m_Options = new List<OptionData>();
        private DropdownEvent m_OnValueChanged = new DropdownEvent();
        private GameObject m_Dropdown;
        private GameObject m_Blocker;
        private readonly List<DropdownItem> m_Items = new List<DropdownItem>();
        private bool validTemplate;

        public RectTransform template
        {
            get { return m_Template; }
            set
            {
                m_Template = value;
                validTemplate = false;
            }
        }

        public Text captionText
        {
            get { return m_CaptionText; }
            set
            {
                m_CaptionText = value;
                RefreshShownValue();
            }
        }

        public Image captionImage
        {
            get { return m_CaptionImage; }
            set
            {
                m_CaptionImage = value;
                RefreshShownValue();
            }
        }

        public Text itemText
        {
            get { return m_ItemText; }
            set
            {
                m_ItemText = value;
                validTemplate = false;
            }
        }

        public Image itemImage
        {
            get { return m_ItemImage; }
            set
            {
                m_ItemImage = value;
                validTemplate = false;
            }
        }

        public List<OptionData> options
        {
            get { return m_Options; }
            set
            {
                m_Options = value;
                RefreshShownValue();
            }
        }

        public DropdownEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public int value
        {
            get { return m_Value; }
            set { Set(value, true); }
        }

        public void SetValueWithoutNotify(int input)
        {
            Set(input, false);
        }

        private void Set(int value, bool sendCallback)
        {
            if (value == m_Value || options.Count == 0)
                return;
            m_Value = Mathf.Clamp(value, 0, options.Count - 1);
            RefreshShownValue();
            if (sendCallback)
                m_OnValueChanged.Invoke(m_Value);
        }

        protected override void Awake()
        {
            base.Awake();
            if (m_CaptionImage != null)
                m_CaptionImage.enabled = m_CaptionImage.sprite != null;
            if (m_Template != null)
                m_Template.gameObject.SetActive(false);
        }

        protected override void Start()
        {
            base.Start();
            RefreshShownValue();
        }

        protected override void OnDisable()
        {
            ImmediateDestroyDropdownList();
            if (m_Blocker != null)
                DestroyBlocker(m_Blocker);
            m_Blocker = null;
            base.OnDisable();
        }

        public void RefreshShownValue()
        {
            var data = options.Count > 0 ? options[Mathf.Clamp(m_Value, 0, options.Count - 1)] : new OptionData();
            if (m_CaptionText != null)
                m_CaptionText.text = data.text ?? string.Empty;
            if (m_CaptionImage != null)
            {
                m_CaptionImage.sprite = data.image;
                m_CaptionImage.enabled = m_CaptionImage.sprite != null;
            }
        }

        public void AddOptions(List<OptionData> options)
        {
            this.options.AddRange(options);
            RefreshShownValue();
        }

        public void AddOptions(List<string> options)
        {
            foreach (var option in options)
                this.options.Add(new OptionData(option));
            RefreshShownValue();
        }

        public void AddOptions(List<Sprite> options)
        {
            foreach (var option in options)
                this.options.Add(new OptionData(option));
            RefreshShownValue();
        }

        public void ClearOptions()
        {
            options.Clear();
            m_Value = 0;
            RefreshShownValue();
        }

        // The item is the template's first Toggle; it carries the DropdownItem the list's items are cloned from.
        private void SetupTemplate()
        {
            validTemplate = false;
            if (m_Template == null)
                return;
            var itemToggle = m_Template.GetComponentInChildren<Toggle>();
            if (itemToggle == null)
                return;
            var item = itemToggle.GetComponent<DropdownItem>() ?? itemToggle.gameObject.AddComponent<DropdownItem>();
            item.text = m_ItemText;
            item.image = m_ItemImage;
            item.toggle = itemToggle;
            item.rectTransform = itemToggle.transform as RectTransform;
            validTemplate = true;
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            Show();
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            Show();
        }

        public virtual void OnCancel(BaseEventData eventData)
        {
            Hide();
        }

        public void Show()
        {
            if (!IsActive() || !IsInteractable() || m_Dropdown != null)
                return;
            if (!validTemplate)
            {
                SetupTemplate();
                if (!validTemplate)
                    return;
            }
            var canvas = GetComponentInParent<Canvas>();
            var rootCanvas = canvas != null ? canvas.rootCanvas : null;

            m_Template.gameObject.SetActive(true);
            m_Dropdown = CreateDropdownList(m_Template.gameObject);
            m_Dropdown.name = "Dropdown List";
            m_Dropdown.SetActive(true);
            m_Dropdown.transform.SetParent(m_Template.transform.parent, false);

            var itemTemplate = m_Dropdown.GetComponentInChildren<DropdownItem>();
            itemTemplate.gameObject.SetActive(true);
            m_Items.Clear();
            for (int i = 0; i < options.Count; ++i)
            {
                var item = AddItem(options[i], itemTemplate);
                if (item.toggle == null)
                    continue;
                item.toggle.isOn = value == i;
                var toggle = item.toggle;
                toggle.onValueChanged.AddListener(x => OnSelectItem(toggle));
            }
            itemTemplate.gameObject.SetActive(false);
            m_Template.gameObject.SetActive(false);
            m_Blocker = CreateBlocker(rootCanvas);
        }

        // A clone's text and image are found by their path under the item, since the template's references name the template's objects.
        private DropdownItem AddItem(OptionData data, DropdownItem itemTemplate)
        {
            var item = CreateItem(itemTemplate);
            item.transform.SetParent(itemTemplate.transform.parent, false);
            item.gameObject.SetActive(true);
            item.gameObject.name = "Item " + m_Items.Count + (data.text != null ? ": " + data.text : "");
            item.toggle = item.GetComponent<Toggle>();
            item.rectTransform = item.transform as RectTransform;
            item.text = Counterpart(itemTemplate.text, itemTemplate.transform, item.transform);
            item.image = Counterpart(itemTemplate.image, itemTemplate.transform, item.transform);
            if (item.toggle != null)
                item.toggle.isOn = false;
            if (item.text != null)
                item.text.text = data.text;
            if (item.image != null)
            {
                item.image.sprite = data.image;
                item.image.enabled = item.image.sprite != null;
            }
            m_Items.Add(item);
            return item;
        }

        private static T Counterpart<T>(T inTemplate, Transform templateRoot, Transform cloneRoot) where T : Component
        {
            if (inTemplate == null)
                return null;
            string path = null;
            for (var t = inTemplate.transform; t != templateRoot; t = t.parent)
            {
                if (t == null)
                    return null;
                path = path == null ? t.name : t.name + "/" + path;
            }
            var found = path == null ? cloneRoot : cloneRoot.Find(path);
            return found != null ? found.GetComponent<T>() : null;
        }

        protected virtual GameObject CreateBlocker(Canvas rootCanvas)
        {
            var blocker = new GameObject("Blocker");
            var blockerRect = blocker.AddComponent<RectTransform>();
            if (rootCanvas != null)
                blockerRect.SetParent(rootCanvas.transform, false);
            blockerRect.anchorMin = Vector2.zero;
            blockerRect.anchorMax = Vector2.one;
            blockerRect.sizeDelta = Vector2.zero;
            var blockerCanvas = blocker.AddComponent<Canvas>();
            blockerCanvas.overrideSorting = true;
            var dropdownCanvas = m_Dropdown != null ? m_Dropdown.GetComponent<Canvas>() : null;
            blockerCanvas.sortingOrder = dropdownCanvas != null ? dropdownCanvas.sortingOrder - 1 : 0;
            blocker.AddComponent<GraphicRaycaster>();
            var blockerImage = blocker.AddComponent<Image>();
            blockerImage.color = Color.clear;
            var blockerButton = blocker.AddComponent<Button>();
            blockerButton.onClick.AddListener(Hide);
            return blocker;
        }

        protected virtual void DestroyBlocker(GameObject blocker)
        {
            Destroy(blocker);
        }

        protected virtual GameObject CreateDropdownList(GameObject template)
        {
            return Instantiate(template);
        }

        protected virtual void DestroyDropdownList(GameObject dropdownList)
        {
            Destroy(dropdownList);
        }

        protected virtual DropdownItem CreateItem(DropdownItem itemTemplate)
        {
            return Instantiate(itemTemplate);
        }

        protected virtual void DestroyItem(DropdownItem item) { }

        // The list closes at once; Unity fades it out first.
        public void Hide()
        {
            ImmediateDestroyDropdownList();
            if (m_Blocker != null)
                DestroyBlocker(m_Blocker);
            m_Blocker = null;
            Select();
        }

        private void ImmediateDestroyDropdownList()
        {
            foreach (var item in m_Items)
            {
                if (item != null)
                    DestroyItem(item);
            }
            m_Items.Clear();
            if (m_Dropdown != null)
                DestroyDropdownList(m_Dropdown);
            m_Dropdown = null;
        }

        private void OnSelectItem(Toggle toggle)
        {
            if (!toggle.isOn)
                toggle.isOn = true;
            int selectedIndex = m_Items.FindIndex(item => item.toggle == toggle);
            if (selectedIndex < 0)
                return;
            value = selectedIndex;
            Hide();
        }
    }
}
