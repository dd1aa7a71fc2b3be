using System;
using System.Collections.Generic;
using System.IO;
using Autofac;
using PriviZo.DataProvider.BaseData;
using PRIRAVEXCommon;
using SylaTec;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Autofac.DependencyInjection;

namespace EltaTix
{
    /// <summary>
    /// 菜单条基类：首次启用时初始化，启用期间跟随选中对象变化
    /// </summary>
    public class MenuBarBase : DlgBase
    {
        /// <summary>
        /// Set by DlgMain; switches the main menu to the bar of the given type and returns it.
        /// </summary>
        public Func<Type, MenuBarBase> onSwitchToMenu;

        private bool _isInitialised = false;

        protected override void OnEnable()
        {
            base.OnEnable();
            if (!_isInitialised)
            {
                _isInitialised = true;
                OnInitialise();
            }
            Container.Resolve<ItemSelection>().onSelectedItemsChanged += OnSelectedItemsChange;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            Container.Resolve<ItemSelection>().onSelectedItemsChanged -= OnSelectedItemsChange;
        }

        /// <summary>
        /// Runs once, on the first enable, before RefreshPanel can be called.
        /// </summary>
        protected virtual void OnInitialise()
        {
        }

        protected virtual void RefreshPanel()
        {
        }

        /// <summary>
        /// Follows the selection while enabled: the panel is refreshed for the new selection.
        /// </summary>
        protected virtual void OnSelectedItemsChange(List<BaseInstance> items)
        {
            RefreshPanel();
        }

        protected virtual void InteractableAll(bool interactable)
        {
        }

        protected void Interactable(Selectable selectable, bool interactable)
        {
            if (selectable != null)
            {
                selectable.interactable = interactable;
            }
        }

        protected T SwitchToMenuBar<T>() where T : MenuBarBase
        {
            return onSwitchToMenu != null ? onSwitchToMenu(typeof(T)) as T : null;
        }

        /// <summary>
        /// Finds the named button under this bar and adds the click handler; null when missing.
        /// </summary>
        protected Button BindButton(string name, UnityAction onClick)
        {
            Button button = transform.FindDeepChildComponent<Button>(name);
            if (button != null)
            {
                button.onClick.AddListener(onClick);
            }
            return button;
        }

        protected Toggle BindToggle(string name, UnityAction<bool> onValueChanged)
        {
            Toggle toggle = transform.FindDeepChildComponent<Toggle>(name);
            if (toggle != null)
            {
                toggle.onValueChanged.AddListener(onValueChanged);
            }
            return toggle;
        }

        /// <summary>
        /// Clones the prefab named like the bundle file; null when the bundle or prefab is missing.
        /// </summary>
        protected GameObject LoadABGameObject(string path)
        {
            GameObject prefab = LoadAssetsByAssetBundle.Instance.LoadAssetAndAutoUnload<GameObject>(path, Path.GetFileNameWithoutExtension(path));
            return prefab != null ? Instantiate(prefab) : null;
        }
    }
}
