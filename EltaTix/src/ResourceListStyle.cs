using UnityEngine;

namespace EltaTix
{
    /// <summary>
    /// 资源列表样式
    /// </summary>
    public class ResourceListStyle
    {
        /// <summary>
        /// 二级列表：每行个数与间距
        /// </summary>
        public class Lv2Style
        {
            public int ColumnCount;
            public Vector2 Spacing;
        }
    }
}
