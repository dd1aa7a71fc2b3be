using PriviZo.DataProvider.DataConvert;

namespace PriviZo.ThreeDChart
{
    /// <summary>
    /// A drag of a column is one undo step: its start keeps a copy of the chart's data and its end
    /// hands the copy and the new data to ChartEvents.OnRecord.
    /// </summary>
    public abstract class ChartBase
    {
        private ChartInfo _dragStartInfo;

        protected void RecordDragStart(DataColumn dataColumn)
        {
            _dragStartInfo = DataConvertUtility.ConvertToInstance(dataColumn.chartInfo) as ChartInfo;
        }

        protected void RecordDragEnd(DataColumn dataColumn)
        {
            if (_dragStartInfo != null && SingletonBase<ChartEvents>.Instance.OnRecord != null)
            {
                SingletonBase<ChartEvents>.Instance.OnRecord(_dragStartInfo, DataConvertUtility.ConvertToInstance(dataColumn.chartInfo) as ChartInfo);
            }
            _dragStartInfo = null;
        }
    }
}
