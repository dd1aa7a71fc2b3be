using UnityEngine;



namespace PriviZo.ThreeDChart
{
    /// <summary>
    /// 颜色
    /// </summary>
    public class ChartColor   //常用的颜色列表
    {
        /// <summary>
        /// 颜色名称
        /// </summary>
        public string colorName;
        /// <summary>
        /// 颜色类型
        /// </summary>
        public int colorType;
        /// <summary>
        /// 颜色代码
        /// </summary>
        public string colorData;//颜色代码 如'F1F1F1'表示颜色 '#000000FF'代表纹理
        /// <summary>
        /// 纹理
        /// </summary>
        public Texture2D texture2D;
    }

    /// <summary>
    /// 图表模版
    /// </summary>
    public class ChartTemplate //图表模板列表
    {
        /// <summary>
        /// 图表模版名称 如"BlueMatteMarble1"
        /// </summary>
        public string chartName;  //图表模板名称 如"BlueMatteMarble1"
        /// <summary>
        /// 图表id
        /// </summary>
        public int chartId;
        /// <summary>
        /// 图表类型
        /// </summary>
        public ChartType chartType;
        /// <summary>
        /// 缩略图路径
        /// </summary>
        public string thumbPath;
        /// <summary>
        /// 预览地址
        /// </summary>
        public string previewPath;
        /// <summary>
        /// 绕x/y/z轴旋转
        /// </summary>
        public float rotateX, rotateY, rotateZ;
        /// <summary>
        /// 饼图   色板，默认颜色
        ///     图表 与数据列数量相等的材质列表，每个对应一个数据列，按从左到右 从前到后的顺序
        ///     如5个数据列： classic_charcoal	classic_copper	classic_golden	classic_pink	classic_purple
        /// </summary>
        public string[] chartMaterial;
        /// <summary>
        /// 图表数据
        /// </summary>
        public string[,] chartData;
        public ChartTemplate() { }
        /// <summary>
        /// chartData and chartMaterial are stored by reference, not copied.
        /// </summary>
        public ChartTemplate(ChartType chartType, string[,] chartData, string[] chartMaterial, int chartId = 1)
        {
            this.chartType = chartType;
            this.chartId = chartId;
            this.chartData = chartData;
            this.chartMaterial = chartMaterial;
        }
    }
    /// <summary>
    /// 图表材质属性
    /// </summary>
    public class ChartMaterialInfo
    {
        /// <summary>
        /// 类型 0色板 1纯色 2纹理
        /// </summary>
        public ChartMaterialType materialType;
        /// <summary>
        /// 颜色1
        /// </summary>
        public Color32 color1;
        /// <summary>
        /// 颜色2
        /// </summary>
        public Color32 color2;
        /// <summary>
        /// 纹理
        /// </summary>
        public string texture;
    }
}
