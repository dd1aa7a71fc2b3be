using UnityEngine;

namespace PriviZo.Form
{
    /// <summary>
    /// 表格资源包里的预制体，FormModule 初始化时读取
    /// </summary>
    public static class FormConfig
    {
        //从按钮创建时表格相对解析位置上移的距离
        public const float EDIT_Height_SETTING = 100;

        public static GameObject TablePrefab;
        public static GameObject VertLine;
        public static GameObject HoriLine;
    }
}
