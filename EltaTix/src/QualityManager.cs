/*
 * Picks a Unity quality level from the graphics vendor and device name. Non-Intel vendors, and
 * Intel names containing "iris" or lacking "hd", get V_High. Intel "hd" names are graded by one
 * digit read from the name.
 */
using System;
using UnityEngine;

namespace EltaTix
{
    internal class QualityManager
    {
        public static void SetQualityByHardware()
        {
            if (SystemInfo.graphicsDeviceVendor.ToLower() == "intel")
            {
                string deviceName = SystemInfo.graphicsDeviceName.ToLower();

                if (deviceName.Contains("iris"))
                {
                    SetSystemQuality((int)QualityLevel.V_High);
                }
                else if (deviceName.Contains("hd"))
                {
                    // The digit is the fourth character from the end. For "xx hd 3000" (length
                    // 10), Substring(6, 1) gives "3", so the level is Middle, while "xx hd 4000"
                    // gives High; a non-digit there falls to Middle.
                    if (int.TryParse(deviceName.Substring(deviceName.Length - 4, 1), out var _result))
                    {
                        //大于等于4则画质高于款纯HD画质定在高
                        if (_result >= 4)
                        {
                            SetSystemQuality((int)QualityLevel.High);
                        }
                        //小于则定在中
                        else if (_result < 4)
                        {
                            SetSystemQuality((int)QualityLevel.Middle);
                        }
                        else
                        {
                            SetSystemQuality((int)QualityLevel.Middle);
                        }
                    }
                    else
                    {
                        SetSystemQuality((int)QualityLevel.Middle);//找不到有效显卡信息默认Middle
                    }
                }
                else
                {
                    SetSystemQuality((int)QualityLevel.V_High);
                }
            }
            else
            {
                //外置显卡 固定访问 可显示全部效果
                SetSystemQuality((int)QualityLevel.V_High);
            }
        }
        private static void SetSystemQuality(int qualityIndex)
        { 
            // The second argument makes Unity apply expensive changes such as anti-aliasing at
            // once.
            QualitySettings.SetQualityLevel(qualityIndex, true);
        }
    }
}
