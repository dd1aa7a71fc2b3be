/*
 * Converts lengths between centimetres, points, millimetres and pixels for layout values. The
 * centimetre and point conversions use one fixed ratio, so their results do not depend on the
 * display. Only the private millimetre conversion asks the screen for its size through GDI.
 */
using System;
using System.Runtime.InteropServices;

namespace SylaTec.LO
{
    public class ParagraphUnitConverter
    {
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        static extern IntPtr GetDC(IntPtr ptr); //这是个屏幕设备描述表单的句柄

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr ReleaseDC(IntPtr hWnd, IntPtr hDc);//这是物理显示设备的句柄

        [DllImport("gdi32.dll")]
        public static extern int GetDeviceCaps(IntPtr hdc, int nIndex);//取得物理显示设备的显示能力

        [DllImport("user32.dll")]
        internal static extern bool SetProcessDPIAware();

        //毫米单位转为像素 支持小数
        //比如 val= 1.5 1.5毫米 有些包含小数点坐标点之类的
        private static float MillimetersToPixelsWidth(double val)
        {
            // A zero window handle gets the whole screen's device context, which is released as
            // soon as both capabilities have been read.
            IntPtr ScreenDC = GetDC(IntPtr.Zero);//取得屏幕设备描述表单
            int PhysicalWidth = GetDeviceCaps(ScreenDC, 4);//横向物理尺寸 
            int HorizontalRes = GetDeviceCaps(ScreenDC, 8);//横向分辨率
            ReleaseDC(IntPtr.Zero, ScreenDC);
            // Pixels per millimetre times the value: 1920 pixels over 480 mm gives 4, so 1.5 mm
            // becomes 6 pixels.
            return (float)(HorizontalRes / (double)PhysicalWidth * val);
        }

        //厘米转为像素
        private static readonly float CentiPixelConvertRatio = 28.346f;
        /// <summary>
        /// 厘米转为像素
        /// 28.346 = 1080/38.1  1080为系统渲染宽度， 38.1为ppt的宽度 
        /// 读取的数据原来的xml文件单位 厘米（cm）
        /// </summary>
        public static float CentimeterToPixel(float val)
        {
            // For example 38.1 cm × 28.346 ≈ 1080 pixels, the render width named above.
            return val * CentiPixelConvertRatio;
        }

        /// <summary>
        /// 像素转化为厘米
        /// 28.346 = 1080/38.1  1080为系统渲染宽度， 38.1为ppt的宽度 
        /// </summary>
        public static float PixelToCentimeter(float val)
        {
            //有些为-1情况 就不做转化了  
            if (val < 0) return -1;
            return val / CentiPixelConvertRatio;
        }

        //磅转为像素 （1磅 = 0.03527厘米）
        //https://zh.wikipedia.org/wiki/磅_%28单位%29
        public static float PoundToPixel(float val)
        {
            // For 10 points: 10 × 0.03527 = 0.3527 cm, × 28.346 ≈ 9.99763, rounded to four
            // decimals as 9.9976.
            return (float)Math.Round(CentimeterToPixel(val * 0.03527f), 4);
        }


        public static float PixelToPound(float val)
        {
            // Zero and negative inputs come back as given, so -5 stays -5, whereas
            // PixelToCentimeter maps any negative to -1.
            if (val <= 0)
            {
                return val;
            }

            // Inverse of PoundToPixel, without its rounding: 9.9976 / 28.346 / 0.03527 is about
            // 10.
            return PixelToCentimeter(val) / 0.03527f;
        }
    }
}
