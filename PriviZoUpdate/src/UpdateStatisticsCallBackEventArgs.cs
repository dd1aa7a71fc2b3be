using System;

namespace PriviZo.Update
{
    public class UpdateStatisticsCallBackEventArgs : EventArgs
    {
        public UpdateStatisticsData StatisticsData { get; set; }
    }
}
