/*
 * A shape button. Init takes the data as a Shape, loads its icon sprite by uiResName from a shape
 * icon asset bundle under the streaming assets folder, and wires the button to raise onClick with
 * this item and its shape. Selection is shown by toggling a Highlight child instead of the base
 * class's button visuals.
 */
using PriviZo.ShapeComponent;
using UnityEngine;
using UnityEngine.UI;

namespace EltaTix
{
    class UIGeometryItem : UIShapeItemBase
    {
        private Shape _itemData = null;
        public Image _icon = null;

        private GameObject _highlightObj;

        public Shape ItemData { get => _itemData; set => _itemData = value; }

        //选择几何排版事件
        public class SelectShapeEvent : UnityEngine.Events.UnityEvent<UIGeometryItem, Shape> { };
        private SelectShapeEvent _onClick = new SelectShapeEvent();
        public SelectShapeEvent onClick { get => _onClick; set => _onClick = value; }

        /// <summary>
        /// 元素初始化
        /// </summary>
        /// <param name="data"></param>
        public override void Init(NSVGImporter.Data.ShapeItemDataBase data)
        {
            base.Init(data);
            // Data that is not a Shape becomes null here, which skips the icon and the click
            // wiring below.
            _itemData = data as Shape;
            if (_btn == null)
            {
                _btn = this.GetComponent<Button>();
            }
            ShapeImage = this.GetComponent<Image>();
            if (_icon == null)
            {
                _icon = this.transform.Find("icon").GetComponent<Image>();
            }
            // A child named Highlight is required, since its gameObject is read without a null
            // check.
            _highlightObj = transform.Find("Highlight").gameObject;

            if (_itemData != null)
            {
                // 加载素材icon
                _icon.sprite = LordeMex.LoadAssetsByAssetBundle.Instance.LoadAssetAndAutoUnload<Sprite>(System.IO.Path.Combine(UnityEngine.Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/shapeicon.ab"), _itemData.uiResName);

                // 初始化素材的统计标识
                InitStatisticTag();
                if (_btn != null)
                {
                    // The base Init already added its own listener to this same button, so one
                    // click raises both the base OnClick and this onClick.
                    _btn.onClick.AddListener(OnClickItem);
                }
            }

        }
        public void OnClickItem()
        {
            if (onClick != null)
                onClick.Invoke(this, _itemData);
        }



        /// <summary>
        /// 初始化素材的统计Tag
        /// </summary>
        void InitStatisticTag()
        {

        }


        public override void MarkItemSelected()
        {
            _isMarked = true;
            if (_highlightObj != null)
            {
                // The activeSelf checks skip SetActive when the state already matches.
                if (!_highlightObj.activeSelf)
                {
                    _highlightObj.SetActive(true);
                }
            }
        }

        public override void SetItemNormal()
        {
            _isMarked = false;
            if (_highlightObj != null)
            {
                if (_highlightObj.activeSelf)
                {
                    _highlightObj.SetActive(false);
                }
            }
        }
    }
}
