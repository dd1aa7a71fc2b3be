namespace PriviZo.PPTParse
{
    /// <summary>
    /// A chart's style flags as the slide gives them (empty when not set).
    /// </summary>
    public class StyleChartProperties
    {
        public string ChartStacked;
        public string ChartPercentage;
        public string ChartDeep;
        public string ChartThreeDimensional;
        public string ChartVertical;
        public string ChartSymbolType;
    }
}
