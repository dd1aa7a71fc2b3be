/*
 * Word-art picker dialog: builds one item per entry in WordArtConfig.wordArtConfigs. It reports
 * hover previews, cancelled previews and a chosen style through onWordArtChange. After opening it,
 * the caller positions the panel and highlights the current type with SetWordArtPanel. _isPreview
 * records an unresolved preview, so closing while one is showing sends State.Cancel with null
 * info. Clicking an item sends State.Set and closes the dialog.
 */
using LordeMex;
using SylaTec;
using PriviZo.FlyingText3D;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

namespace EltaTix
{
    [UIResInfo(ResPath = "ThirdPlugins/3DPPTEditor/dlgwordart.ab")]
    public class DlgWordArt : DlgModelBase, IModal
    {
        /// <summary>
        /// Listeners receive the state and the config entry. The entry is null when closing the
        /// dialog cancels a preview.
        /// </summary>
        public class WordArtEvent : UnityEvent<State, WordArtJsonInfo> { }
        public enum State
        {
            Preview,
            Set,
            Cancel,
            CancelAndClosePanel
        }
        /// <summary>
        /// True between a preview and the next click or cancel; OnExit checks it to send a final
        /// Cancel.
        /// </summary>
        private bool _isPreview = false;
        private RectTransform _rootRT;
        private GameObject _itemPrefab;
        private List<WordArtItem> _wordArtItems = new List<WordArtItem>();

        private WordArtEvent _onWordArtChange = new WordArtEvent();
        public WordArtEvent onWordArtChange
        {
            get { return _onWordArtChange; }
            set { _onWordArtChange = value; }
        }

        protected override void OnEnter()
        {
            base.OnEnter();
            //注册模态窗口
            this.IsAutoClose = true;
            _isPreview = false;

            _rootRT = transform.FindDeepChildComponent<RectTransform>("Container");
            // The prefab is a hidden template; its parent "Group" receives the clones.
            _itemPrefab = _rootRT.Find("Group/WordArtPrefab").gameObject;

            CreateItems();
            RegisterModal();
        }
        protected override void OnExit()
        {
            base.OnExit();
            if( _isPreview)
            {
                onWordArtChange.Invoke(State.Cancel, null);
                _isPreview = false;
            }

            UnregisterModal();
        }

        /// <summary>
        /// 弹窗定位：通过主界面进行设置
        /// </summary>
        /// <param name="anchorPosition"></param>
        /// <param name="selectType"></param>
        public void SetWordArtPanel(Vector2 anchorPosition,WordArtType selectType)
        {
            _rootRT.anchoredPosition = anchorPosition;
            for(int i = 0; i < _wordArtItems.Count; i++)
            {
                // Only items whose type equals selectType are highlighted; every other item is
                // unhighlighted.
                _wordArtItems[i].HighLightItem(selectType == this._wordArtItems[i].wordArtType);
            }
        }

        private void CreateItems()
        {
            // The template stays inactive while each clone is activated.
            _itemPrefab.gameObject.SetActive(false);
            List<WordArtJsonInfo> configs = WordArtConfig.wordArtConfigs;
            for (int i = 0; i < configs.Count; i++)
            {
                GameObject go = UnityEngine.Object.Instantiate(_itemPrefab);
                // Passing false keeps the prefab's local layout values rather than its world
                // position.
                go.transform.SetParent(this._itemPrefab.transform.parent, false);
                go.SetActive(true);

                WordArtItem item = go.AddComponent<WordArtItem>();
                item.SetItem(configs[i]);

                // Each listener is removed before it is added, so a handler is not attached twice
                // to the same event.
                item.onClick.RemoveListener(this.OnClickWordArt);
                item.onClick.AddListener(this.OnClickWordArt);
                item.onPreview.RemoveListener(this.OnPreviewWordArt);
                item.onPreview.AddListener(this.OnPreviewWordArt);
                item.onCancelPreview.RemoveListener(this.OnCancelPreviewWordArt);
                item.onCancelPreview.AddListener(this.OnCancelPreviewWordArt);

                this._wordArtItems.Add(item);
            }
        }

        private void OnClickWordArt(WordArtJsonInfo wordArtInfo)
        {
            // Cleared before invoking and closing, so OnExit does not follow the Set with a
            // Cancel.
            _isPreview = false;
            onWordArtChange.Invoke(State.Set, wordArtInfo);
            UIManager.Instance.Close(this);
        }

        private void OnPreviewWordArt(WordArtJsonInfo wordArtInfo)
        {
            _isPreview = true;
            onWordArtChange.Invoke(State.Preview, wordArtInfo);
        }

        private void OnCancelPreviewWordArt(WordArtJsonInfo wordArtInfo)
        {
            _isPreview = false;
            onWordArtChange.Invoke(State.Cancel, wordArtInfo);
        }

        #region  IModal接口：模态窗口
        public void RegisterModal()
        {
            ModalProxy.Instance.RegisterModal(this);
        }
        public void UnregisterModal()
        {
            ModalProxy.Instance.UnregisterModal(this);
        }
        #endregion
    }

}
