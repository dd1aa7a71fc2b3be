/*
 * Builds a Unity object that shows a text item and switches that text between its authored content
 * and the current date or time. Create positions the root from the data, saves the authored text
 * in inputTime, creates the text component and shows the authored text. ShowCurrentTime reads the
 * clock, infers a format from inputTime and writes the formatted time into the shared text data;
 * ShowPPTInitSetTime puts inputTime back. Each text change goes through Update, which redraws the
 * text and resizes the root's box collider to match the text's.
 */
using PriviZo.FlyingText3D.ItemText;
using PriviZo.DataProvider.BaseData;
using System;
using System.Text.RegularExpressions;
using UnityEngine;

namespace HeadFoot
{
    public class ItemHeadFoot : BaseInstance
    {
        /// <summary>
        /// 文本组件
        /// </summary>
        private ItemText _itemText;

        public ItemHeadFoot()
        {
            Data = new ItemDataHeadFoot();
        }
        /// <summary>
        /// The given object is kept by reference, so later writes to its text and time fields
        /// change the caller's object too.
        /// </summary>
        public ItemHeadFoot(ItemDataHeadFoot data)
        {
            Data = data;
        }

        public ItemDataHeadFoot ItemDataHFoot => Data as ItemDataHeadFoot;

        public ItemText itemText { get => _itemText; }

        public override void Create(GameObject parent)
        {
            Root = new GameObject("ItemHeadFoot");
            base.Create(parent);
            Root.transform.localPosition = ItemDataHFoot.LocalPosition;
            Root.transform.localRotation = Quaternion.Euler(ItemDataHFoot.LocalRotation);
            Root.transform.localScale = ItemDataHFoot.LocalScale;
            // Saved before the text is ever replaced, so the authored text survives switches to
            // the clock and back.
            ItemDataHFoot.inputTime = ItemDataHFoot.textData.Text;
            _itemText = new ItemText(ItemDataHFoot.textData);
            _itemText.Create(Root);
            // Needs the text component's collider, so it runs only after the text has been
            // created.
            CopyTextCollider();
            ShowPPTInitSetTime();
        }

        public void Update()
        {
            // The null-conditional lets Update run before Create; CopyTextCollider checks for null
            // on its own.
            _itemText?.UpdateText(false);
            CopyTextCollider();
        }

        /// <summary>
        /// Makes the root's BoxCollider match the text's center and size, adding one on first use;
        /// if the text has no BoxCollider the root keeps its earlier size.
        /// </summary>
        private void CopyTextCollider()
        {
            //改变body大小
            if (itemText !=null && itemText.Root != null)
            {
                var text = itemText.Root.GetComponent<BoxCollider>();
                if (text != null)
                {
                    var body = Root.GetComponent<BoxCollider>();
                    if (body == null)
                    {
                        body = Root.AddComponent<BoxCollider>();
                    }
                    body.center = text.center;
                    body.size = text.size ;
                }
            }
        }

        /// <summary>
        /// 显示当前通过文本设置的时间
        /// </summary>
        public void ShowCurrentTime()
        {
            // All parts come from one DateTime value, so they belong to the same instant.
            DateTime dtNoW = DateTime.Now;
            ItemDataHFoot.pptNowTime.nYear = dtNoW.Year;
            ItemDataHFoot.pptNowTime.nMonth = dtNoW.Month;
            ItemDataHFoot.pptNowTime.nDay = dtNoW.Day;
            // DayOfWeek counts from Sunday as 0, the numbering GetDayofWeek expects.
            ItemDataHFoot.pptNowTime.nWeekDay = GetDayofWeek((int)dtNoW.DayOfWeek);
            ItemDataHFoot.pptNowTime.nHour = dtNoW.Hour;
            ItemDataHFoot.pptNowTime.nMiniute = dtNoW.Minute;
            ItemDataHFoot.pptNowTime.nSecond = dtNoW.Second;
            if (ItemDataHFoot != null)
            {
                // The format comes from inputTime, not from the current text, so repeated calls
                // keep the authored format after the text has been replaced by a formatted time.
                ItemDataHFoot.shwoType = GetTimeByType(ItemDataHFoot.inputTime);
            }
            // Paragraph data built for the previous text is dropped before the new string is set.
            ItemDataHFoot.textData.ParagraphInfo.Clear();
            ItemDataHFoot.textData.Text = TimeConvertToString(ItemDataHFoot.pptNowTime);
            Update();
        }

        /// <summary>
        /// 显示初始设置的时间
        /// </summary>
        public void ShowPPTInitSetTime()
        {
            ItemDataHFoot.textData.ParagraphInfo.Clear();
            // Uses the same order as ShowCurrentTime: clear the paragraph data, set the text, then
            // redraw and refit the collider.
            ItemDataHFoot.textData.Text = ItemDataHFoot.inputTime;
            Update();
        }

        /// <summary>
        /// 时间转成文本
        /// </summary>
        /// <param name="SetTime"></param>
        /// <returns></returns>
        private string TimeConvertToString(ItemDataHeadFoot.PPTSetTime SetTime)
        {
            string SetTimes = "";
            // Reads shwoType rather than a parameter, so shwoType must be set first; None leaves
            // the empty string.
            switch (ItemDataHFoot.shwoType)
            {
                case ItemDataHeadFoot.ItemTimeType.Year_Month_Day:
                    SetTimes = $"{SetTime.nYear}/{SetTime.nMonth}/{SetTime.nDay}"; break;
                case ItemDataHeadFoot.ItemTimeType.Year_Month_Day_Ch:
                    SetTimes = $"{SetTime.nYear}年{SetTime.nMonth}月{SetTime.nDay}日"; break;
                case ItemDataHeadFoot.ItemTimeType.Year_Month_Day_DayOfWeek_Ch:
                    SetTimes = $"{SetTime.nYear}年{SetTime.nMonth}月{SetTime.nDay}日星期{SetTime.nWeekDay}"; break;
                case ItemDataHeadFoot.ItemTimeType.Year_Month_Ch:
                    SetTimes = $"{SetTime.nYear}年{SetTime.nMonth}月"; break;
                case ItemDataHeadFoot.ItemTimeType.Year_Month_Day_Hour_Miniute:
                    SetTimes = $"{SetTime.nYear}年{SetTime.nMonth}月{SetTime.nDay}日{SetTime.nHour}时{SetTime.nMiniute}分"; break;
                case ItemDataHeadFoot.ItemTimeType.Year_Month_Day_DayOfWeek_Hour_Miniute_Ch:
                    SetTimes = $"{SetTime.nYear}年{SetTime.nMonth}月{SetTime.nDay}日星期{SetTime.nWeekDay}{SetTime.nHour}时{SetTime.nMiniute}分"; break;
                case ItemDataHeadFoot.ItemTimeType.Hour_Miniute:
                    // Parts are not zero-padded: 9 hours and 5 minutes gives 9:5.
                    SetTimes = $"{SetTime.nHour}:{SetTime.nMiniute}"; break;
                case ItemDataHeadFoot.ItemTimeType.Hour_Miniute_Second:
                    SetTimes = $"{SetTime.nHour}:{SetTime.nMiniute}:{SetTime.nSecond}"; break;
                case ItemDataHeadFoot.ItemTimeType.Hour_Miniute_Ch:
                    // Converts a 24-hour value to 12-hour with a morning or afternoon prefix: hour
                    // 0 gives (0+11)%12+1 = 12 with 上午, hour 13 gives 24%12+1 = 1 with 下午, and
                    // hour 12 gives 12 with 下午.
                    SetTimes = $"{(SetTime.nHour < 12 ? "上午" : "下午")}{(SetTime.nHour + 11) % 12 + 1}时{SetTime.nMiniute}分"; break;
                case ItemDataHeadFoot.ItemTimeType.Hour_Miniute_Second_Miniute:
                    SetTimes = $"{(SetTime.nHour < 12 ? "上午" : "下午")}{(SetTime.nHour + 11) % 12 + 1}时{SetTime.nMiniute}分{SetTime.nSecond}秒"; break;
                case ItemDataHeadFoot.ItemTimeType.Year_Month_Day_Simple :
                    SetTimes = $"{SetTime.nYear}.{SetTime.nMonth}.{SetTime.nDay}"; break;
            }
            return SetTimes;
        }

        /// <summary>
        /// 获取星期几
        /// </summary>
        /// <param name="dayWeek"></param>
        /// <returns></returns>
        private string GetDayofWeek(int dayWeek)
        {
            // Values outside 0 to 6 fall back to 一, the same result as 1.
            string nWeekday = "一";
            switch (dayWeek)
            {
                case 0: nWeekday = "日"; break;
                case 1: nWeekday = "一"; break;
                case 2: nWeekday = "二"; break;
                case 3: nWeekday = "三"; break;
                case 4: nWeekday = "四"; break;
                case 5: nWeekday = "五"; break;
                case 6: nWeekday = "六"; break;
                default: nWeekday = "一"; break;
            }
            return nWeekday;
        }

        /// <summary>
        /// 根据内容获取时间类型
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        private ItemDataHeadFoot.ItemTimeType GetTimeByType(string content)
        {
            // Every branch below overwrites this starting value.
            ItemDataHeadFoot.ItemTimeType teType = ItemDataHeadFoot.ItemTimeType.Hour_Miniute_Ch;
            if (content.Contains("/"))
            {
                teType = ItemDataHeadFoot.ItemTimeType.Year_Month_Day;
            }
            else if (content.Contains("星期"))
            {
                teType = content.Contains("时") ? ItemDataHeadFoot.ItemTimeType.Year_Month_Day_DayOfWeek_Hour_Miniute_Ch : ItemDataHeadFoot.ItemTimeType.Year_Month_Day_DayOfWeek_Ch;
            }
            else if (IsTimeWithSec(content) || IsTimeWithoutSec(content))
            {
                teType = IsTimeWithSec(content) ? ItemDataHeadFoot.ItemTimeType.Hour_Miniute_Second : ItemDataHeadFoot.ItemTimeType.Hour_Miniute;
            }
            else if (content.Contains("午"))
            {
                teType = content.Contains("秒") ? ItemDataHeadFoot.ItemTimeType.Hour_Miniute_Second_Miniute : ItemDataHeadFoot.ItemTimeType.Hour_Miniute_Ch ;
            }
            else if (content.Contains("分"))
            {
                teType = ItemDataHeadFoot.ItemTimeType.Year_Month_Day_Hour_Miniute;
            }
            else if (content.Contains("年"))
            {
                teType = content.Contains("日") ? ItemDataHeadFoot.ItemTimeType.Year_Month_Day_Ch : ItemDataHeadFoot.ItemTimeType.Year_Month_Ch;
            }
            else
            {
                teType = ItemDataHeadFoot.ItemTimeType.Year_Month_Day_Simple;
            }
            return teType;
        }

        /// <summary>
        /// 是否为时间 ：含秒
        /// </summary>
        public static bool IsTimeWithSec(string StrSource)
        {
            // Hours accept 0 to 23, with an optional leading digit for 0 to 19; minutes and
            // seconds accept 0 to 59 with one or two digits; ^ and $ require the whole string to
            // match.
            return Regex.IsMatch(StrSource, @"^((20|21|22|23|[0-1]?\d):[0-5]?\d:[0-5]?\d)$");
        }

        /// <summary>
        /// 是否为时间 ：不含秒
        /// </summary>
        public static bool IsTimeWithoutSec(string StrSource)
        {
            // Same pattern without the seconds group, so an H:M:S string fails here.
            return Regex.IsMatch(StrSource, @"^((20|21|22|23|[0-1]?\d):[0-5]?\d)$");

        }

    }
}
