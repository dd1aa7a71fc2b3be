namespace PriviZo.Update
{
    /// <summary>
    /// 更新统计事件：类型 1..7 与事件时间
    /// </summary>
    public class UpdateStatisticsData
    {
        public int nEventType;
        public long ullEventTime;
    }
}
