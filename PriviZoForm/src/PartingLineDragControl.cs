using UnityEngine;

namespace PriviZo.Form
{
    /// <summary>
    /// 拖动分割线时显示的移动线（表格预制体的 MovePartingLine 上）
    /// </summary>
    public class PartingLineDragControl : MonoBehaviour
    {
    }
}
