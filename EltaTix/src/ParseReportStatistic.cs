/*
 * Sends parse-report usage events to StatisticManager: each method fires one fixed event name, and
 * some also pass a label or a name. The methods keep no state, so they can be called in any order
 * and any number of times.
 */
using PriviZo.Statistic;

namespace EltaTix
{
    internal static class ParseReportStatistic
    {
        /// <summary>
        /// A true flag records an automatic close, false a manual one.
        /// </summary>
        public static void CloseReportTip(bool autoClose)
        {
            StatisticManager.Instance.StatisticEvent("3dppt_ParseReport_CloseTip", autoClose ? "Automatic" : "Manual");
        }

        public static void ShowDetailReport()
        {
            StatisticManager.Instance.StatisticEvent("3dppt_ParseReport_ShowDetail");
        }

        public static void ShowFontList()
        {
            StatisticManager.Instance.StatisticEvent("3dppt_ParseReport_ShowFontList");
        }

        /// <summary>
        /// The font name is passed unchanged as the event's parameter.
        /// </summary>
        public static void SelectFont(string fontName)
        {
            StatisticManager.Instance.StatisticEvent("3dppt_ParseReport_SelectFont", fontName);
        }

        public static void ShowAnimList()
        {
            StatisticManager.Instance.StatisticEvent("3dppt_ParseReport_ShowAnimList");
        }

        /// <summary>
        /// The animation name is passed unchanged as the event's parameter.
        /// </summary>
        public static void SelectAnim(string animName)
        {
            StatisticManager.Instance.StatisticEvent("3dppt_ParseReport_SelectAnim", animName);
        }

        public static void ShowMoreReport()
        {
            StatisticManager.Instance.StatisticEvent("3dppt_ParseReport_ShowMore");
        }

        public static void Sure()
        {
            StatisticManager.Instance.StatisticEvent("3dppt_ParseReport_Sure");
        }

        /// <summary>
        /// A true flag records Close, false records Cancel.
        /// </summary>
        public static void CloseReportDetail(bool close)
        {
            StatisticManager.Instance.StatisticEvent("3dppt_ParseReport_CloseReport", close ? "Close" : "Cancel");
        }

        public static void UploadFile()
        {
            StatisticManager.Instance.StatisticEvent("3dppt_ParseReport_UploadPPT");
        }
    }
}
