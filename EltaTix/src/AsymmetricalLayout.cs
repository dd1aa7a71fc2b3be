/*
 * Lays out text items left to right in rows inside this RectTransform. It wraps to a new row when
 * the next item would cross the right padding, and publishes the resulting height through the
 * required LayoutElement so a parent layout can size it. Awake sets default spacing and padding,
 * then Reset captures the width and puts the placement cursor at the top-left padding corner. Each
 * AddItem places one item at the cursor and advances it, and ClearAll destroys the items and
 * rewinds the cursor. Items must be added in display order, because placement depends only on the
 * running cursor.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
namespace EltaTix
{
    /// <summary>
    /// 宽度不固定的瀑布流
    /// </summary>
    [RequireComponent(typeof(LayoutElement))]
    public class AsymmetricalLayout : UIBehaviour
    {
        /// <summary>
        /// 物体之间的 X，Y间距
        /// </summary>
        public Vector2 Spacing { get; set; }

        public Action<float> onHeightChanged;

        //视野边距
        public float PaddingLeft { get; set; } 
        public float PaddingRight { get; set; }
        public float PaddingTop { get; set; }
        public float PaddingBottom { get; set; }


        //组件 RectTransform
        RectTransform _rt;
        RectTransform[] _children;

        /// <summary>
        /// Width is read once in Reset and rounded to whole units. _offsetX/_offsetY form the
        /// cursor: the top-left corner for the next item, with rows going downward as more negative
        /// Y values.
        /// </summary>
        float _totalWidth = 0;
        float _totalHeight = 0;
        float _offsetX = 0;
        float _offsetY = 0;

        private void Awake()
        {
            Spacing = new Vector2(10,0);
            PaddingLeft = 10;
            PaddingRight = 10;
            PaddingTop = 10;
            PaddingBottom = 10;
            // Reset runs after the padding defaults so the cursor starts at (PaddingLeft,
            // -PaddingTop); padding changed later only takes effect at the next ClearAll.
            Reset();

            
           
        }
        void Reset()
        {

            _rt = GetComponent<RectTransform>();
            _totalWidth =Mathf.RoundToInt(_rt.sizeDelta.x);
            _totalHeight = 0;
            _offsetX =  PaddingLeft;
            _offsetY = - PaddingTop;

            Debug.LogFormat("Layout Width:{0}", _totalWidth);
        }
        
        /// <summary>
        /// 添加条目
        /// 要在Awake阶段调用，： 因为需要在内部设置 anchoredPosition， Render阶段设置不会立即改变，有DrityFlag 标记需要重绘
        ///  参见：https://answers.unity.com/questions/899688/how-forcerebuildlayout-really-works.html
        ///  https://answers.unity.com/questions/997063/ui-transform-position-updates-one-frame-late-after.html?sort=oldest
        ///  
        /// </summary>
        /// <param name="item"></param>
        public void AddItem( RectTransform item)
        {
            item.offsetMin = new Vector2(0, 1);
            item.offsetMax = new Vector2(0, 1);
            item.localScale = Vector3.one;
            Text txt = item.GetComponent<Text>();
            // Width comes from the Text's preferred width, so every item needs a Text component;
            // height is fixed at 20.
            item.sizeDelta = new Vector2(txt.preferredWidth, 20);
            // True only while the height is still below one item, i.e. for the first item after a
            // reset: the height becomes one row plus top and bottom padding, e.g. 20 + 10 + 10 =
            // 40.
            if (_totalHeight < item.sizeDelta.y)
            {
                _totalHeight = item.sizeDelta.y + PaddingTop + PaddingBottom;
                GetComponent<LayoutElement>().preferredHeight = _totalHeight;
            }

            // Wrap test: with width 300, right padding 10 and the cursor at 250, an item wider
            // than 40 starts a new row at PaddingLeft and grows the height by one row plus
            // Spacing.y.
            if (item.sizeDelta.x > _totalWidth - _offsetX - PaddingRight)
            {
                _offsetX = PaddingLeft;
                _offsetY -= item.sizeDelta.y + Spacing.y;
               
                _totalHeight += item.sizeDelta.y + Spacing.y;
                GetComponent<LayoutElement>().preferredHeight = _totalHeight;
            }
            //填充child.transform 到父节点
            item.transform.SetParent(transform, false);
            //设置位置
            
            item.anchoredPosition = new Vector2(_offsetX, _offsetY);
            // Advance the cursor past this item plus Spacing.x; the next item's wrap test measures
            // from here.
            _offsetX += item.sizeDelta.x + Spacing.x;
        }

        /// <summary>
        /// 清理全部的
        /// </summary>
        public void ClearAll()
        {
            Debug.Log("AsymmetricalLayout ClearAll");
            if (transform.childCount > 0)
            {
                for (int i = transform.childCount - 1; i > -1; i--)
                {
                    
                    // Children named "temp" are kept and all others destroyed, walking the child
                    // list from the end.
                    if(transform.GetChild(i).gameObject.name == "temp")
                        continue;
                    GameObject.Destroy(transform.GetChild(i).gameObject);
                }
            }

            // Rewinds the cursor and zeroes the height, but LayoutElement.preferredHeight keeps
            // its old value until the next AddItem sets it.
            Reset();
        }

        private void OnDestroy()
        {
            Debug.Log("---------AsymmetricalLayout OnDestory---------");
        }
    }

}
