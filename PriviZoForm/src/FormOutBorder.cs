using UnityEngine;
using UnityEngine.UI;

namespace PriviZo.Form
{
    /// <summary>
    /// 表格外框：表格四周的四条边，选中表格时显示；碰撞体比表格大出 FormBoder
    /// </summary>
    public class FormOutBorder : MonoBehaviour
    {
        //外框的宽度
        private const float BorderWidth = 10;
        private static readonly string[] BorderNames = { "Top", "Bottom", "Left", "Right" };

        private RectTransform _borderRoot;
        private readonly RectTransform[] _borders = new RectTransform[4];

        public ItemFormComp Form { get; set; }
        public bool HasColliderInitiated { get; set; }

        public Vector2 FormBoder
        {
            get { return new Vector2(BorderWidth * 2, BorderWidth * 2); }
        }

        public void InitOutBoder()
        {
            _borderRoot = new GameObject("OutBorder").AddComponent<RectTransform>();
            _borderRoot.SetParent(transform, false);
            // The border lies a little in front of the table's own collider, which it would tie with.
            _borderRoot.anchoredPosition3D = new Vector3(0, 0, -0.01f);
            for (int i = 0; i < _borders.Length; i++)
            {
                GameObject go = new GameObject(BorderNames[i]);
                _borders[i] = go.AddComponent<RectTransform>();
                _borders[i].SetParent(_borderRoot, false);
                go.AddComponent<Image>();
                go.AddComponent<OutBorderListener>().Form = Form;
            }
            ShowOutBoder(false);
        }

        /// <summary>
        /// 按表格当前尺寸摆放四条边（以表格中心为原点）
        /// </summary>
        public void UpdateOutBoder()
        {
            if (_borderRoot == null)
            {
                return;
            }
            Vector2 size = ((RectTransform)transform).sizeDelta;
            float width = size.x + BorderWidth * 2;
            float height = size.y + BorderWidth * 2;
            Place(_borders[0], new Vector2(0, (size.y + BorderWidth) / 2), new Vector2(width, BorderWidth));
            Place(_borders[1], new Vector2(0, -(size.y + BorderWidth) / 2), new Vector2(width, BorderWidth));
            Place(_borders[2], new Vector2(-(size.x + BorderWidth) / 2, 0), new Vector2(BorderWidth, height));
            Place(_borders[3], new Vector2((size.x + BorderWidth) / 2, 0), new Vector2(BorderWidth, height));
        }

        public void ShowOutBoder(bool isShow)
        {
            if (_borderRoot != null)
            {
                _borderRoot.gameObject.SetActive(isShow);
            }
        }

        /// <summary>
        /// 表格背对相机时外框绕Y轴转180度
        /// </summary>
        public void InvertY(float angle)
        {
            if (_borderRoot != null)
            {
                _borderRoot.localEulerAngles = new Vector3(0, angle, 0);
            }
        }

        private static void Place(RectTransform border, Vector2 position, Vector2 size)
        {
            border.anchoredPosition = position;
            border.sizeDelta = size;
        }
    }
}
