/*
 * Static helpers that turn dates, byte counts, millisecond durations and strings into display
 * text; they share no state.
 */
using System;
using System.Text;
using UnityEngine;

namespace EltaTix
{
    public class StrHelper 
    {


        public static string GenDateStr(DateTime date)
        {
            // Difference in calendar days, with the time of day ignored: 0 today, 1 yesterday, 2
            // the day before, 3 to 6 a fixed "3 days ago". Anything else, including future dates
            // with a negative count, gives a fixed "7 days ago"; e.g. five days back gives "3天前".
            int datecount = (DateTime.Now.Date - date.Date).Days;
            if (datecount == 0)
            {
                return "今天";

            }
            else if (datecount == 1)
            {
                return "昨天";
            }
            else if (datecount == 2)
            {
                return "前天";
            }
            else if (datecount > 2 && datecount < 7)
            {
                return "3天前";
            }
            else 
            {
                return "7天前";
            } 
        }

        public static string GenSizeStr(float len)
        {
            float size = 0;
            // Tries GB, then MB, else KB, with two decimals: 1536 gives "1.50KB" and 5242880 gives
            // "5.00MB". Anything under 1024 still shows as KB, e.g. 512 gives "0.50KB".
            if ((size = len / 1024.0f / 1024.0f / 1024.0f) >= 1f)
            {
                return $"{size:F2}GB";
            }
            if ((size = len / 1024.0f / 1024.0f) >= 1f)
            {
                return $"{size:F2}MB";
            }
            size = len / 1024.0f;
            return $"{size:F2}KB";
        }

        /// <summary>
        /// 时间戳转 x天x小时x分
        /// </summary>
        /// <param name="millisecond"></param>
        /// <returns></returns>
        public static string GenTimeStr(long millisecond)
        {
            // Zero parts are left out: 90061000 ms gives "1天1小时1分1秒", 60000 gives "1分", and
            // anything under a second gives an empty string.
            var ts = TimeSpan.FromMilliseconds(millisecond);
            var sb = new StringBuilder();
            if (ts.Days > 0)
            {
                sb.Append(ts.Days).Append("天");
            }

            if (ts.Hours > 0)
            {
                sb.Append(ts.Hours).Append("小时");
            }

            if (ts.Minutes > 0)
            {
                sb.Append(ts.Minutes).Append("分");
            }

            if (ts.Seconds > 0)
            {
                sb.Append(ts.Seconds).Append("秒");
            }

            return sb.ToString();
        }

        /// <summary>
        /// 时间戳 时分秒
        /// </summary>
        /// <param name="millisecond"></param>
        /// <returns></returns>
        public static string GenTimeStr2(long millisecond)
        {
            var ts = TimeSpan.FromMilliseconds(millisecond);
            // Uses only the hours part of the span, so whole days are dropped: 90061000 ms gives
            // "01:01:01".
            return $"{ts.Hours:D2}:{ts.Minutes:D2}:{ts.Seconds:D2}";
        }

        /// <summary>
        /// 字符串截断
        /// </summary>
        /// <param name="str">字符串</param>
        /// <param name="limit">长度</param>
        /// <returns></returns>
        public static string CutString(string str,int limit)
        {
            if (string.IsNullOrEmpty(str))
            {
                return string.Empty;
            }

            // "abcdef" with limit 3 gives "abc.."; a limit at or over the length returns the
            // string unchanged.
            if(limit < str.Length)
            {
                var leftStr = str.Substring(0, limit);
                return leftStr + "..";
            }
            return str;
        }

        /// <summary>
        /// 生成Unicode转义编码的字符串
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string StringToUnicode(string str)
        {
            string enStr = string.Empty;
            if (!string.IsNullOrEmpty(str))
            {
                for (int i = 0; i < str.Length; i++)
                {
                    enStr += "\\u" + ((int)str[i]).ToString("x4").ToUpper();
                }
            }
            return enStr;
        }

    }

    
}
