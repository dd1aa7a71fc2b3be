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
        public static string FormLayerName = "Default";
        //单元格文字的默认字号与字体（非西文字符）
        public static float DefaultFontSize = 18;
        public static string DefaultFont = "";
        //把表格资源的相对路径换成可读的路径；为空则不换
        public static System.Func<string, string> OnConvertPath;
    }
}
