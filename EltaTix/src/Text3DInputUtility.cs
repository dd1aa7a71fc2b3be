using System;
using System.Collections.Generic;
using Autofac;
using PriviZo.DataProvider.BaseData;
using PriviZo.FlyingText3D;
using PriviZo.FlyingText3D.ItemText;
using PriviZo.Form;
using SylaTec;
using UnityEngine;

namespace EltaTix
{
    /// <summary>
    /// Owns the one 3D text input that is being edited. ShowInput puts an input on a text item and
    /// activates it; the listeners added here hear the enter, end, caret, selection and value
    /// changes of whichever input is active.
    /// </summary>
    public class Text3DInputUtility
    {
        private static Text3DInputUtility instance = null;

        public static Text3DInputUtility Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new Text3DInputUtility();
                }
                return instance;
            }
        }

        private event Action _onEnterEdit;
        private event Action _onEditEnd;
        private event Action<int> _onCaretPositionChange;
        private event Action<int, int> _onSelectChange;
        private event Action<Transform, string> _onValueChange;
        private readonly HashSet<FlyingText3DInput> _boundInputs = new HashSet<FlyingText3DInput>();

        private Text3DInputUtility()
        {
            DependencyInjection.Container.Resolve<ItemSelection>().onSelectedItemsChanged += OnSelectedItemsChanged;
        }

        /// <summary>
        /// A text's input ends when the text leaves the selection (a click on empty stage, another
        /// item chosen); a table cell's input belongs to its table, and ends when the table does.
        /// </summary>
        private void OnSelectedItemsChanged(List<BaseInstance> items)
        {
            FormItem cell = FormDisplayManager.Instance.CurrentEditeCell;
            BaseInstance owner = input is FormText3DInput && cell != null ? cell.ItemForm : (BaseInstance)itemText;
            if (isFocus && (items == null || !items.Contains(owner)))
            {
                DeactivateInput();
            }
        }

        /// <summary>
        /// The input last shown; it stays set after editing ends.
        /// </summary>
        public FlyingText3DInput input { get; private set; }

        /// <summary>
        /// The text item the input edits.
        /// </summary>
        public ItemText itemText { get; private set; }

        public bool isFocus
        {
            get { return input != null && input.IsFocus; }
        }

        /// <summary>
        /// Puts an input of type T on the item's text object (reusing one that is there), binds it
        /// to the item's paragraphs and starts editing. Another input being edited ends first.
        /// </summary>
        public T ShowInput<T>(ItemText item) where T : FlyingText3DInput
        {
            if (isFocus && itemText != item)
            {
                DeactivateInput();
            }
            T comp = item.Root.GetComponent<T>();
            if (comp == null)
            {
                comp = item.Root.AddComponent<T>();
            }
            comp.ParagraphInfo = item.ParagraphInfo;
            comp.itemText = item;
            input = comp;
            itemText = item;
            if (_boundInputs.Add(comp))
            {
                comp.onEnterEdit.AddListener(() => _onEnterEdit?.Invoke());
                comp.onEndEdit.AddListener(text => _onEditEnd?.Invoke());
                comp.onCaretPositionChange.AddListener(position => _onCaretPositionChange?.Invoke(position));
                comp.onSelectChange.AddListener((anchor, focus) => _onSelectChange?.Invoke(anchor, focus));
                comp.onValueChange.AddListener((trans, text) => OnInputValueChange(item, comp, trans, text));
            }
            comp.ActivateInputField();
            return comp;
        }

        public void DeactivateInput()
        {
            if (input != null)
            {
                input.DeactivateInputField();
            }
        }

        /// <summary>
        /// Writes the edited text back into the item and rebuilds it, then tells the listeners.
        /// </summary>
        private void OnInputValueChange(ItemText item, FlyingText3DInput comp, Transform trans, string text)
        {
            if (!(comp is FormText3DInput))
            {
                item.itemDataText.Text = text;
                item.UpdateText(false);
                comp.ParagraphInfo = item.ParagraphInfo;
            }
            else
            {
                // The cell's paragraphs are the input's own; its text follows them, and its text
                // object is rebuilt from them before the table's listener reads its size.
                item.itemDataText.Text = text;
                item.UpdateText(false);
            }
            _onValueChange?.Invoke(trans, text);
        }

        public void AddEnterEditListener(Action listener)
        {
            _onEnterEdit += listener;
        }

        public void RemoveEnterEditListener(Action listener)
        {
            _onEnterEdit -= listener;
        }

        public void AddEditEndListener(Action listener)
        {
            _onEditEnd += listener;
        }

        public void RemoveEditEndListener(Action listener)
        {
            _onEditEnd -= listener;
        }

        public void AddCaretPositionChangeListener(Action<int> listener)
        {
            _onCaretPositionChange += listener;
        }

        public void RemoveCaretPositionChangeListener(Action<int> listener)
        {
            _onCaretPositionChange -= listener;
        }

        public void AddSelectChangeListener(Action<int, int> listener)
        {
            _onSelectChange += listener;
        }

        public void RemoveSelectChangeListener(Action<int, int> listener)
        {
            _onSelectChange -= listener;
        }

        public void AddValueChangeListener(Action<Transform, string> listener)
        {
            _onValueChange += listener;
        }

        public void RemoveValueChangeListener(Action<Transform, string> listener)
        {
            _onValueChange -= listener;
        }
    }
}
