namespace PriviZo.PPTParse
{
    /// <summary>
    /// A chart, drawn from its binary drawing.
    /// </summary>
    public class LOSlideChartData : LOSlideItemData, IBinaryInfo
    {
        public StyleChartProperties chartProperties = new StyleChartProperties();
        public string BinaryData { get; set; }
    }
}
