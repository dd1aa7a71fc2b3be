/*
 * Turns a page's width and height into a scale ratio; SceneComponent passes it to the scene track
 * controller through GetPPTRatio.
 */
using GalroRo;
using SylaTec;
using PriviZo.PPTFile;
using PriviZo.PPTPage;
using System;

namespace ValsaRo
{
    class MobileEditorUtility
    {
        /// <summary>
        /// Returns 1 when the page, its data or its width is missing. isWorld picks the
        /// version-adjusted calcRate; otherwise the camera aspect relative to 16:9 scales
        /// originPPTRate. Example, version 0: width 960 and height 540 give originPPTRate about 1.0
        /// and heightUnits 9, so the else branch gives calcRate about 1.0 * 1920/960 = 2.0.
        /// </summary>
        internal static float GetRatioInPPTX2Screen(FileInstance file, int pageIndex, bool isWorld, int version)
        {
            PageInstance page = file?.GetPage(pageIndex);
            float x = 0;
            float y = 0;
            if (page != null && page.Data != null)
            {
                x = page.Data.Width;
                y = page.Data.Height;
            }
            float ratio = 1f;
            if (x == 0)
            {
                return ratio;
            }

            float originPPTRate = 33.87f / (x / 28.346f);
            float calcRate = originPPTRate;
            // heightUnits is the height in units of width/16, so a 16:9 page gives heightUnits 9
            // and a 4:3 page gives 12.
            float dpi = x / 16;
            float heightUnits = y / dpi;
            if (version == 0)
            {
                if (heightUnits > 9)
                {
                    calcRate = 19.05f / (y / 28.346f);
                    calcRate *= 1080.0f / y;
                }
                else
                {
                    calcRate *= 1920.0f / x;
                }
            }
            else if (version == 1)
            {
                // Version 1 switches to the height-based rate only above 10 units and applies no
                // pixel factor; any other version keeps originPPTRate.
                if (heightUnits > 10)
                {
                    calcRate = 19.05f / (y / 28.346f);
                }
            }

            // A 1920x1080 camera gives 1.78 / 1.7777778, about 1.0013, because the aspect is
            // rounded to two decimals first.
            float rate1 = (float)Math.Round(CameraManager.MainCamera.pixelWidth / (float)CameraManager.MainCamera.pixelHeight, 2) / 1.7777778f;

            ratio = isWorld ? calcRate : rate1 * originPPTRate;

            return ratio;
        }

    }
}
