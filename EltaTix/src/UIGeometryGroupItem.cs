/*
 * Shows one group of shapes as a name header above a grid of items. Init fills the fields the
 * other members read: it finds the child parts by name, sets the header from the group's name used
 * as a language key, starts the height loop and subscribes to language changes, which OnDestroy
 * removes. While the item is enabled, a coroutine copies the grid's preferred height into the item
 * area's minimum height, so the layout follows items being added or removed.
 */
using LordeMex;
using SylaTec;
using PriviZo.ShapeComponent;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace EltaTix
{
    class UIGeometryGroupItem : MonoBehaviour
    {
        private ShapeGroup _groupData;
        private string _groupNameKey;
        private RectTransform _namePartRect;
        private RectTransform _groupItemPartRect;
        public Text _groupName = null;
        private LayoutElement _itemGroupLayout = null;
        private GridLayoutGroup gridGroup = null;
        private Coroutine _adaptCoroutine = null;


        /// <summary>
        /// 初始化分组
        /// </summary>
        /// <param name="info"></param>
        public void Init(ShapeGroup info)
        {
            _namePartRect = transform.FindDeepChildComponent<RectTransform>("GroupName");
            _groupItemPartRect = transform.FindDeepChildComponent<RectTransform>("ItemGroup");

            gridGroup = _groupItemPartRect.GetComponent<GridLayoutGroup>();
            _itemGroupLayout = _groupItemPartRect.GetComponent<LayoutElement>();

            _groupData = info;
            // With null data the header text and its key are left untouched.
            if (_groupData != null)
            {
                _groupName = transform.FindDeepChildComponent<Text>("GroupNameText");
                _groupNameKey = info.name;
                _groupName.text = MultiLanguage.MultiLanguageManager.Instance.GetStringByID(_groupNameKey);
            }

            _adaptCoroutine = StartCoroutine(AdaptGroupMinHeight());
            MultiLanguage.MultiLanguageManager.Instance.OnLanguageChanged += Instance_OnLanguageChanged;
        }

        /// <summary>
        /// 多语言切换
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Instance_OnLanguageChanged(object sender, EventArgs e)
        {
            if (_groupName != null)
            {
                _groupName.text = MultiLanguage.MultiLanguageManager.Instance.GetStringByID(_groupNameKey);
            }
        }


        /// <summary>
        /// 销毁回调
        /// </summary>
        private void OnDestroy()
        {
            MultiLanguage.MultiLanguageManager.Instance.OnLanguageChanged -= Instance_OnLanguageChanged;
        }

        private void OnEnable()
        {
            _adaptCoroutine = StartCoroutine(AdaptGroupMinHeight());
        }

        private void OnDisable()
        {
            // Stops the loop started most recently; OnEnable starts a new one when the object is
            // enabled again.
            if(_adaptCoroutine != null)
            {
                StopCoroutine(_adaptCoroutine);
            }
        }

        /// <summary>
        /// 获取几何图形组数据
        /// </summary>
        public ShapeGroup GetGroupData()
        {
            return _groupData;
        }

        /// <summary>
        /// 自适应高度
        /// </summary>
        /// <returns></returns>
        IEnumerator AdaptGroupMinHeight()
        {
            while (true)
            {
                // Yielding a plain number waits one frame in Unity, so the minimum height is
                // refreshed every frame until the coroutine is stopped.
                yield return 3;
                _itemGroupLayout.minHeight = gridGroup.preferredHeight;
            }
        }

        /// <summary>
        /// 分组高度
        /// </summary>
        /// <returns></returns>
        public float GetGroupSizeDelta() 
        {
            // Full group height is grid content plus header plus a 3-unit gap, for example 200 +
            // 30 + 3 = 233.
            return gridGroup.preferredHeight + _namePartRect.sizeDelta.y + 3;
        }
    }
}
