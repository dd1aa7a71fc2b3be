namespace PriviZo.Form
{
    /// <summary>
    /// 表格的默认设置，插件初始化时赋值
    /// </summary>
    public static class FormSetting
    {
        public static float FormWidth = 600;
        public static float CellHeight = 32;
        public static float MinCellWidth = 40;
        public static string FormTag = "";
        public static string TagGraph = "";
        public static string Text3DTag = "";
        public static string TextTag = "";
        public static string FormTextLayerName = "Form";
    }
}
