/*
 * Holds the state of a text item that can show either its authored text or the current date or
 * time. That state is the text settings handed to the text component, a saved copy of the authored
 * text, the clock parts, and the chosen display format.
 */
using PriviZo.FlyingText3D.ItemText;
using PriviZo.DataProvider.BaseData;

namespace HeadFoot
{
    public class ItemDataHeadFoot : BaseData
    {

        /// <summary>
        /// ItemHeadFoot builds its text component from this object, then rewrites its Text and
        /// clears its ParagraphInfo whenever the shown content changes.
        /// </summary>
        public ItemDataText textData = new ItemDataText();
        /// <summary>
        /// Copy of textData.Text taken in Create before any rewrite; it is both the text
        /// ShowPPTInitSetTime restores and the sample from which GetTimeByType infers the format.
        /// </summary>
        public string inputTime;
        public PPTSetTime pptInitSetTime;
        /// <summary>
        /// Filled from DateTime.Now by ShowCurrentTime; because this struct sits in a field, its
        /// members are assigned in place.
        /// </summary>
        public PPTSetTime pptNowTime;
        /// <summary>
        /// Set by GetTimeByType from inputTime; None makes TimeConvertToString return an empty
        /// string.
        /// </summary>
        public ItemTimeType shwoType = ItemTimeType.None;

        public enum ItemTimeType
        {
            None,
            /// <summary>
            /// x/x/x
            /// </summary>
            Year_Month_Day,
            /// <summary>
            /// 中文写法：x年x月x日
            /// </summary>
            Year_Month_Day_Ch,
            /// <summary>
            /// 中文写法：x年x月x日星期x
            /// </summary>
            Year_Month_Day_DayOfWeek_Ch,
            /// <summary>
            /// 中文写法：x年x月
            /// </summary>
            Year_Month_Ch,
            /// <summary>
            /// X年X月X日H时M分
            /// </summary>
            Year_Month_Day_Hour_Miniute,
            /// <summary>
            /// 中文写法：X年X月X日星期X H时M分
            /// </summary>
            Year_Month_Day_DayOfWeek_Hour_Miniute_Ch,
            /// <summary>
            /// H:M
            /// </summary>
            Hour_Miniute,
            /// <summary>
            /// H:M:S
            /// </summary>
            Hour_Miniute_Second,
            /// <summary>
            /// 中文写法：下午H时M分
            /// </summary>
            Hour_Miniute_Ch,
            /// <summary>
            /// 中文写法：下午H时M分S秒
            /// </summary>
            Hour_Miniute_Second_Miniute,
            /// <summary>
            /// X.X.X
            /// </summary>
            Year_Month_Day_Simple
        }

        public struct PPTSetTime
        {
            public int nYear;
            public int nMonth;
            public int nDay;
            /// <summary>
            /// Holds a Chinese day character from GetDayofWeek, not a number, and is written after
            /// 星期.
            /// </summary>
            public string nWeekDay;
            public int nHour;
            public int nMiniute;
            public int nSecond;
        }
    }
}
